// Stand-in for the Unity engine: Font (blank placeholder), CharacterInfo, TextMesh (holds its text; the
// player's `show` prints it), TextAnchor, FontStyle.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold }

	public struct CharacterInfo
	{
		public int index;
	}

	public class Font : Object
	{
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
		public Material material { get; set; } = Material.Blank();
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; } = 1;
		public FontStyle fontStyle { get; set; }
		public bool richText { get; set; } = true;
	}
}
