/// <summary>
/// Text case choices None 0, Upper 1 and Lower 2, with None as the default.
/// </summary>
public enum LocalizationTextCase
{
	None,
	Upper,
	Lower
}
