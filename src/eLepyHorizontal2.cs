/// <summary>
/// Same names and values as eLepyHorizontal, yet a distinct type that needs an explicit cast to
/// convert.
/// </summary>
public enum eLepyHorizontal2
{
	NieLep,
	Lewo,
	Prawo
}
