// Stand-in for the Unity engine: layer masks and the project's layer names
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
			"Background", "Dynamic", "Static_simplified", "Static_full", "GUI", "Plates", "Chain", "Balls", "Barrier" };
		public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
	}
}
