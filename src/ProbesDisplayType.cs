/// <summary>
/// Probe display modes Off 0, SinglePlane 1 and Volume 2, with Off as the default.
/// </summary>
public enum ProbesDisplayType
{
	Off,
	SinglePlane,
	Volume
}
