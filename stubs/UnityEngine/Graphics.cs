// Stand-in for the Unity engine: GL, Graphics, Gizmos (nothing is drawn) and StaticBatchingUtility.
namespace UnityEngine
{
	/// <summary>
	/// GL, Blit, the two-buffer SetRenderTarget and Gizmos do nothing here, unlike Unity; Combine
	/// only flags renderers as batched.
	/// </summary>
	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, Material mat, int pass) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
		public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
		{
			foreach (GameObject go in gos)
				if (go) foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) r.batched = true;
		}
	}
}
