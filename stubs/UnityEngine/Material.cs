// Stand-in for the Unity engine: Material (a bag of named properties) and Shader (named placeholders).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Shader.Find gives a shader for any name, one per name, where Unity returns null for a shader
	/// it cannot find.
	/// </summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public int maximumLOD { get; set; } = int.MaxValue;
		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}

		public static void SetGlobalColor(string propertyName, Color color) { }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			props = new Dictionary<string, object>(source.props);
			name = source.name;
		}

		internal static Material Blank() => new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(1, 1) };

		T Get<T>(string name, T fallback) => props.TryGetValue(name, out object v) ? (T)v : fallback;

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		/// <summary>
		/// _Color and _MainTex count as present whatever the shader, unlike Unity.
		/// </summary>
		public bool HasProperty(string propertyName) => propertyName == "_Color" || propertyName == "_MainTex" || props.ContainsKey(propertyName);
		public Color GetColor(string propertyName) => Get(propertyName, Color.white);
		public void SetColor(string propertyName, Color color) => props[propertyName] = color;
		public void SetFloat(string propertyName, float value) => props[propertyName] = value;
		public void SetMatrix(string propertyName, Matrix4x4 matrix) => props[propertyName] = matrix;
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName, null);
		public void SetTexture(string propertyName, Texture texture) => props[propertyName] = texture;
		public Vector2 GetTextureOffset(string propertyName) => Get(propertyName + " offset", Vector2.zero);
		public void SetTextureOffset(string propertyName, Vector2 offset) => props[propertyName + " offset"] = offset;
		public Vector2 GetTextureScale(string propertyName) => Get(propertyName + " scale", Vector2.one);
		public void SetTextureScale(string propertyName, Vector2 scale) => props[propertyName + " scale"] = scale;
		/// <summary>
		/// Always true; no pass is set up.
		/// </summary>
		public bool SetPass(int pass) => true;
	}
}
