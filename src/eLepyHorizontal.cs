/// <summary>
/// Three members, NieLep 0, Lewo 1 and Prawo 2, with NieLep as the default value.
/// </summary>
public enum eLepyHorizontal
{
	NieLep,
	Lewo,
	Prawo
}
