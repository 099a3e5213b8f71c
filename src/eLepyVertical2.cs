/// <summary>
/// Same names and values as eLepyVertical, but a separate type, so converting between the two needs
/// an explicit cast.
/// </summary>
public enum eLepyVertical2
{
	NieLep,
	Gora,
	Dol
}
