/// <summary>
/// Interpolation choices for platform animation, Linear 0 and Cosine 1, with Linear as the default.
/// </summary>
public enum PlatformAnimSmooth
{
	Linear,
	Cosine
}
