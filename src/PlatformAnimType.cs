/// <summary>
/// Platform animation modes Loop 0, Once 1, PingPong 2 and OnceDestroy 3, with Loop as the default.
/// </summary>
public enum PlatformAnimType
{
	Loop,
	Once,
	PingPong,
	OnceDestroy
}
