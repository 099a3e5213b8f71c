/// <summary>
/// Two editor platform values, iOS 0 and Android 1, so iOS is the default.
/// </summary>
public enum EditorPlatform
{
	iOS,
	Android
}
