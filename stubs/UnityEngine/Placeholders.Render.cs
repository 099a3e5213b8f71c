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
}
