// Stand-in for the JPEG encoder the game ships as a plugin: encodes a Texture2D's pixels to real JPEG bytes
// through the StbImageWriteSharp package.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	readonly Texture2D texture;
	readonly int quality;
	byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		this.texture = texture;
		this.quality = (int)quality;
	}

	public void doEncoding()
	{
		int w = texture.width, h = texture.height;
		Color[] px = texture.GetPixels();
		byte[] rgb = new byte[w * h * 3];
		// Unity's pixel rows run bottom to top; JPEG's top to bottom.
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++) {
				Color c = px[(h - 1 - y) * w + x];
				int i = (y * w + x) * 3;
				rgb[i] = (byte)(Mathf.Clamp01(c.r) * 255f + 0.5f);
				rgb[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255f + 0.5f);
				rgb[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255f + 0.5f);
			}
		using (MemoryStream ms = new MemoryStream()) {
			new ImageWriter().WriteJpg(rgb, w, h, ColorComponents.RedGreenBlue, ms, quality);
			bytes = ms.ToArray();
		}
		Engine.Print("[jpeg] encoded " + w + "x" + h + " to " + bytes.Length + " bytes");
	}

	public byte[] GetBytes() { return bytes; }
}
