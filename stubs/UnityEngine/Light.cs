// Stand-in for the Unity engine: Light, light probes, lightmap/render/quality settings (plain state).
namespace UnityEngine
{
	/// <summary>
	/// Every property only stores its value, with none of Unity's lighting effect.
	/// </summary>
	public enum ColorSpace { Gamma, Linear }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
	}

	public class LightProbes : Object
	{
		public float[] coefficients { get; set; } = new float[0];
	}

	public class LightProbeGroup : Component { }

	public static class LightmapSettings
	{
		public static LightProbes lightProbes { get; set; } = new LightProbes();
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	public static class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
	}
}
