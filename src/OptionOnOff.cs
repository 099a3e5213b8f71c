/// <summary>
/// Two-value option where Off is 0 and On is 1, so casting 1 yields On.
/// </summary>
public enum OptionOnOff
{
	Off,
	On
}
