/*
 * Copies a texture's pixels once and looks up colours, clamping out-of-range coordinates to the
 * nearest edge pixel.
 */
using UnityEngine;

public class BitmapData
{
	private Color[] pixels;
	public int height;
	public int width;
	
	public BitmapData(Texture2D texture)
	{
		this.height = texture.height;
		this.width = texture.width;
		this.pixels = texture.GetPixels();
	}
	
	public Color getPixelColor(int x, int y)
	{
		if(x >= this.width) { x = this.width - 1; }
		if(y >= this.height) { y = this.height - 1; }
		
		if(x < 0) { x = 0; }
		if(y < 0) { y = 0; }
		
		// Row-major lookup: on width 4, (5,-1) clamps to (3,0), index 3.
		return this.pixels[y * this.width + x];
	}
}
