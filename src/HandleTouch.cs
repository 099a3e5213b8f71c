/// <summary>
/// Touch handle states Released 0, Pressed 1 and ReleasedSpecial 2, so a fresh value reads as
/// Released.
/// </summary>
public enum HandleTouch
{
	Released,
	Pressed,
	ReleasedSpecial
}
