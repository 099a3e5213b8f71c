/// <summary>
/// Throw kinds from Normal 0 through Fail 4, with Normal as the value of unset fields.
/// </summary>
public enum ThrowType
{
	Normal,
	Timeout,
	Down,
	Stop,
	Fail
}
