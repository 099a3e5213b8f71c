/// <summary>
/// Scroll is zero, so an unset platform type reads as Scroll.
/// </summary>
public enum PlatformType
{
	Scroll,
	Circle,
	Lines,
	Capsule
}
