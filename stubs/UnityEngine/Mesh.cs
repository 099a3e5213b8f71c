// Stand-in for the Unity engine: Mesh (plain arrays; bounds follow the vertices) and MeshFilter.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }

		public void SetTriangles(int[] triangles, int submesh) => this.triangles = triangles;
		public void Optimize() { }

		public void Clear()
		{
			verts = new Vector3[0];
			triangles = new int[0];
			uv = uv2 = new Vector2[0];
			normals = new Vector3[0];
			colors = new Color[0];
			tangents = new Vector4[0];
			bounds = default;
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default; return; }
			Vector3 lo = verts[0], hi = verts[0];
			foreach (Vector3 p in verts) {
				lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
				hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Gives the shared mesh itself, creating one when there is none, unlike Unity, which hands
		/// each filter its own copy of the shared mesh.
		/// </summary>
		public Mesh mesh { get => sharedMesh ? sharedMesh : (sharedMesh = new Mesh()); set => sharedMesh = value; }
	}
}
