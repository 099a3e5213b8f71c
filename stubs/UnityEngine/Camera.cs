// Stand-in for the Unity engine: Camera (perspective projection in Unity's screen space, origin bottom-left)
// and the render step: OnPreRender, OnRenderImage, OnPostRender on camera behaviours, then the OnGUI pass.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting }

	public class Camera : Behaviour
	{
		static readonly List<Camera> live = new List<Camera>();
		float fixedAspect = -1;

		public float fieldOfView { get; set; } = 60;
		public float fov { get => fieldOfView; set => fieldOfView = value; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public float pixelWidth => targetTexture ? targetTexture.width : Screen.width;
		public float pixelHeight => targetTexture ? targetTexture.height : Screen.height;
		public float aspect { get => fixedAspect > 0 ? fixedAspect : pixelWidth / pixelHeight; set => fixedAspect = value; }
		public void ResetAspect() => fixedAspect = -1;

		static IEnumerable<Camera> Enabled => live.Where(c => c && c.enabled && c.gameObject.activeInHierarchy);
		public static Camera main => Enabled.FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera mainCamera => main;
		public static Camera[] allCameras => Enabled.ToArray();

		protected internal override void OnEngineActivate(bool active)
		{
			base.OnEngineActivate(active);
			live.Remove(this);
			if (active) live.Add(this);
		}

		protected internal override void OnEngineDestroy()
		{
			base.OnEngineDestroy();
			live.Remove(this);
		}

		float TanHalf => (float)System.Math.Tan(fieldOfView * 0.5 * Mathf.Deg2Rad);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalf;
			return new Vector3((c.x / (c.z * t * aspect) + 1) * 0.5f * pixelWidth, (c.y / (c.z * t) + 1) * 0.5f * pixelHeight, c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float t = TanHalf, z = position.z;
			Vector3 c = new Vector3((position.x / pixelWidth * 2 - 1) * t * aspect * z, (position.y / pixelHeight * 2 - 1) * t * z, z);
			return transform.position + transform.rotation * c;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(o, (o - transform.position).normalized);
		}

		public void Render()
		{
			MonoBehaviour[] bs = gameObject.GetComponents<MonoBehaviour>();
			Send(bs, "OnPreRender");
			RenderTexture src = RenderTexture.GetTemporary((int)pixelWidth, (int)pixelHeight, 24);
			foreach (MonoBehaviour b in bs) {
				MethodInfo m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null || !b || !b.enabled) continue;
				try { m.Invoke(b, new object[] { src, targetTexture }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			RenderTexture.ReleaseTemporary(src);
			Send(bs, "OnPostRender");
		}

		static void Send(MonoBehaviour[] bs, string method)
		{
			foreach (MonoBehaviour b in bs)
				if (b && b.enabled) Engine.Call(b, method);
		}

		internal static void RenderFrame()
		{
			foreach (Camera c in Enabled.OrderBy(c => c.depth).ToArray())
				if (c && c.enabled && c.gameObject.activeInHierarchy) c.Render();
			GUI.BeginPass();
			Engine.SendToAll("OnGUI");
			GUI.EndPass();
		}
	}
}
