/// <summary>
/// Same three names and values as AudioClipPlayType, but a separate type, so converting between
/// them needs an explicit cast.
/// </summary>
public enum AudioPlayType
{
	Default,
	OneShot,
	ClipAtPoint
}
