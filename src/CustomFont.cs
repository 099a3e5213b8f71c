/*
 * Parses a text font layout of key=value pairs into Character records whose positions and sizes
 * are fractions of the font texture, and looks characters up by code. ParseLayout splits the whole
 * text so that each key is followed by its value. A "char" token opens a new record and "chnl"
 * appends it, so scaleW and scaleH must be read before any char entry for the divisions to use
 * them. Afterwards the character named by unsupportedCharAs becomes the fallback that
 * FindCharacter returns for unknown codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Character {
    public int id;
    public string ch;
    public float x;
    public float y;
    public float w;
    public float h;
    public float u;
    public float v;
    public float offset_x;
    public float offset_y;
    public float xadvance;
} 

[ExecuteInEditMode]
public class CustomFont : MonoBehaviour {
	public TextAsset Layout;
	public Material material;

	private float texture_width;
	private float texture_height;
    public List<Character> chars = new List<Character>();

	public float spaceSize = 0.1f;
	public string unsupportedCharAs = "?";
	public Character unknownCharacter;

	



	[ContextMenu("Parse Layout")]
	private void ParseLayout () {
		string layout_data = this.Layout.text;
        // Splitting on '=' puts each value right after its key; "\r\n" pairs leave empty tokens
        // that match no key.
        char[] separator_chars = new char[]{ ' ', '=', '\n', '\r' };
        var split = layout_data.Split(separator_chars);

        this.chars.Clear();
		int i = 0;
        Character c = null;

        for (; i < split.Length; i++) {
            if (split[i] == "char") {
                c = new Character();
            }

            if (split[i] == "scaleW") {
                // Stored as a float so the later int/float divisions give fractions rather than
                // integer quotients.
                this.texture_width = (int.Parse(split[i + 1]));
            }
            if (split[i] == "scaleH") {
                this.texture_height = (int.Parse(split[i + 1]));
            }
            
            if (c != null) {
                if (split[i] == "id") {
                    c.id = int.Parse(split[i + 1]);
                    c.ch = string.Empty;
                    c.ch += (char)c.id;
                }
                if (split[i] == "x") {
                    c.x = (int.Parse(split[i + 1]) / this.texture_width);
                }
                if (split[i] == "y") {
                    // V is flipped to count from the bottom: y 64 on a 256-pixel texture gives
                    // 0.75.
                    c.y = 1f-(int.Parse(split[i + 1]) / this.texture_height);
                }
                if (split[i] == "width") {
                    c.u = (int.Parse(split[i + 1]) / this.texture_width);
                    c.w = (int.Parse(split[i + 1]) / this.texture_width) * 1f;
                }
                if (split[i] == "height") {
                    c.v = (int.Parse(split[i + 1]) / this.texture_height);
                    c.h = (int.Parse(split[i + 1]) / this.texture_height) * 1f;
                }
                if (split[i] == "xoffset") {
					// Space (code 32) uses spaceSize as its x offset instead of the file's value.
					if (c.id==32) {
						c.offset_x = this.spaceSize;
					}
					else {
						c.offset_x = (int.Parse(split[i + 1]) / this.texture_width);
					}
                }
                if (split[i] == "yoffset") {
                    c.offset_y = (int.Parse(split[i + 1]) / this.texture_height) * 1f;
                }
                if (split[i] == "xadvance") {
                    c.xadvance = (int.Parse(split[i + 1]) / this.texture_width);
                }
                if (split[i] == "chnl") {
                    this.chars.Add(c);
                }
            }
        }

		if (this.unsupportedCharAs.Length>0) {
			int charID = unsupportedCharAs[0];
			foreach (Character a in this.chars) {
				if (a.id==charID) {
					this.unknownCharacter = a;
				}
				if (a.id==32) {
					a.offset_x = this.spaceSize;
				}
			}
		}
	}

	public Character FindCharacter (int _val) {
		Character c = this.unknownCharacter;
		for (int i=0; i<this.chars.Count; i++) {
			if (this.chars[i].id==_val) {
				// The first match wins; with no match the fallback unknownCharacter is returned.
				c = this.chars[i];
				break;
			}
		}
		return c;
	}

}
