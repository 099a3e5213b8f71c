// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture, RenderBuffer and their enums. Sizes and
// flags only; pixels are blank and nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum RenderTextureFormat { ARGB32, Depth, RGB565 = 4, ARGB4444, Default = 7 }
	public struct RenderBuffer { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public float mipMapBias { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// GetPixels returns width times height zeroed colours and ReadPixels copies nothing, where
		/// Unity reads real pixels.
		/// </summary>
		public Color[] GetPixels() => new Color[width * height];
		public void ReadPixels(Rect source, int destX, int destY) { }

		// Not a full PNG: the signature and the IHDR size, enough for LoadImage to read back.
		public byte[] EncodeToPNG()
		{
			byte[] b = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 0, 0, 0, 0, 0 };
			for (int i = 0; i < 4; i++) { b[19 - i] = (byte)(width >> 8 * i); b[23 - i] = (byte)(height >> 8 * i); }
			return b;
		}

		/// <summary>
		/// Only the size in the first 24 bytes is read; Unity decodes the whole image.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		[NonSerialized] bool created;
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public RenderBuffer colorBuffer => default;
		public RenderBuffer depthBuffer => default;
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}

		/// <summary>
		/// Create only sets a flag and allocates nothing, unlike Unity, which makes the texture on
		/// the GPU.
		/// </summary>
		public bool Create() => created = true;
		public bool IsCreated() => created;
		public void Release() => created = false;

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			RenderTexture t = pool.Find(r => r && r.width == width && r.height == height && r.depth == depthBuffer && r.format == format);
			if (t == null) return new RenderTexture(width, height, depthBuffer, format);
			pool.Remove(t);
			return t;
		}

		public static void ReleaseTemporary(RenderTexture temp) => pool.Add(temp);
	}
}
