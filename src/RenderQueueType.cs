/// <summary>
/// Members carry explicit rising values, so an int cast gives the number itself: AlphaTest becomes
/// 2450. The default value 0 matches no member.
/// </summary>
public enum RenderQueueType
{
	Background = 1000,
	Geometry = 2000,
	AlphaTest = 2450,
	Transparent = 3000,
	Overlay = 4000
}
