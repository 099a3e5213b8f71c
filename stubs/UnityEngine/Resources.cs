// Stand-in for the Unity engine: Resources and TextAsset. Data files (.txt .csv .bytes .xml .json)
// come from the Resources folder beside the program (the build copies src/Resources there); art
// that is not there (textures, fonts, audio clips) loads as a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		internal TextAsset(byte[] data) { bytes = data; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance;
			if (loaded.TryGetValue(key, out var o) && o) return o;
			o = null;
			foreach (var ext in new[] { ".txt", ".csv", ".bytes", ".xml", ".json" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (o == null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file)) o = new TextAsset(File.ReadAllBytes(file));
			}
			if (o == null && systemTypeInstance == typeof(Texture2D)) o = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			if (o == null && systemTypeInstance == typeof(Font)) o = new Font();
			if (o == null && systemTypeInstance == typeof(AudioClip)) o = new AudioClip();
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			return loaded[key] = o;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(loaded))
				if (kv.Value == assetToUnload) loaded.Remove(kv.Key);
		}
	}
}
