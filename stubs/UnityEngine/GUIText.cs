// Stand-in for the Unity engine: GUIText (holds its text; the player's `show` prints it).
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}
}
