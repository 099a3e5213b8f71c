/// <summary>
/// Three members, NieLep 0, Gora 1 and Dol 2, with NieLep as the default value.
/// </summary>
public enum eLepyVertical
{
	NieLep,
	Gora,
	Dol
}
