/// <summary>
/// Shadow projector methods from Off 0 to Old 3, with Off as the default value.
/// </summary>
public enum ShadowProjectorMethod
{
	Off,
	Full,
	Fast,
	Old
}
