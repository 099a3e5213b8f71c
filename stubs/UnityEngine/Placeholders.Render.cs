// Placeholder until the render/input stand-in lands (owner: render helper deletes this file).
namespace UnityEngine
{
	public static class Input { internal static void BeginFrame() { } }
	public class Camera : Behaviour { internal static void RenderFrame() { Engine.SendToAll("OnGUI"); } }
	public class Renderer : Component { }
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh sharedMesh; }
	public class Mesh : Object { public Bounds bounds; }
	public class Light : Behaviour { }
	public class GUIText : Behaviour { }
	public enum TextureFormat { ARGB32 }
	public class Texture2D : Object { public Texture2D(int width, int height, TextureFormat format, bool mipmap) { } public bool LoadImage(byte[] data) { return true; } }
	public class Font : Object { }
}
