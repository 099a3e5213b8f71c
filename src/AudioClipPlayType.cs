/// <summary>
/// Three audio play modes, numbered Default 0, OneShot 1 and ClipAtPoint 2.
/// </summary>
public enum AudioClipPlayType
{
	Default,
	OneShot,
	ClipAtPoint
}
