// Stand-in for the Unity engine: Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, LineRenderer,
// TrailRenderer). Plain state, nothing drawn; a renderer without a material gets a blank one.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats;
		[NonSerialized] bool instanced;
		[NonSerialized] internal bool batched;

		public bool enabled { get; set; } = true;
		public bool useLightProbes { get; set; }
		public bool isPartOfStaticBatch => batched;
		/// <summary>
		/// Visible here only means enabled and active in the hierarchy; in Unity it is true only
		/// while some camera renders the object.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;

		Material[] M => mats != null && mats.Length > 0 ? mats : (mats = new[] { Material.Blank() });
		public Material[] sharedMaterials { get => (Material[])M.Clone(); set { mats = (Material[])value.Clone(); instanced = false; } }
		public Material sharedMaterial {
			get => M[0];
			set { Material[] a = (Material[])M.Clone(); a[0] = value; mats = a; instanced = false; }
		}
		public Material[] materials {
			get {
				if (!instanced) { mats = Array.ConvertAll(M, m => m ? new Material(m) : m); instanced = true; }
				return (Material[])mats.Clone();
			}
			set { sharedMaterials = value; instanced = true; }
		}
		public Material material { get => materials[0]; set { sharedMaterial = value; instanced = true; } }

		internal virtual Bounds? LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f && f.sharedMesh ? f.sharedMesh.bounds : (Bounds?)null;
		}

		public Bounds bounds {
			get {
				Bounds? lb = LocalBounds();
				if (lb == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 min = lb.Value.min, max = lb.Value.max, lo = Vector3.zero, hi = Vector3.zero;
				for (int i = 0; i < 8; i++) {
					Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
					lo = i == 0 ? p : new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
					hi = i == 0 ? p : new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; }
		public Bounds localBounds { get; set; }
		internal override Bounds? LocalBounds() => localBounds;
	}

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// These two store nothing in this stub, whereas Unity's LineRenderer keeps the colours and
		/// points it draws.
		/// </summary>
		public void SetColors(Color start, Color end) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public class TrailRenderer : Renderer
	{
		public bool autodestruct { get; set; }
		public float time { get; set; } = 5;
	}
}
