/// <summary>
/// Option kinds from None 0 through GooglePlus 6, with None as the value of unset fields.
/// </summary>
public enum OptionType
{
	None,
	Sound,
	Music,
	Twitter,
	Facebook,
	iCloud,
	GooglePlus
}
