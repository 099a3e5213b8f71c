// Stand-in for the Unity engine: WWW without a network. file:// URLs and local paths read the file;
// any other URL answers with an error. Done one frame after it starts (a coroutine may yield it).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : AsyncOperation
	{
		readonly int frame = Time.frameCount;
		public byte[] bytes { get; } = new byte[0];
		public string error { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		public override bool isDone => Time.frameCount > frame;

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				t.LoadImage(bytes);
				return t;
			}
		}

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else if (!url.Contains("://")) bytes = File.ReadAllBytes(url);
				else error = "Could not resolve host: no network";
			}
			catch (Exception e) { error = e.Message; }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public void Dispose() { }
	}
}
