/// <summary>
/// Dynamic object kinds from Default 0 through PropSolid 5, with Default as the value of unset
/// fields.
/// </summary>
public enum DynamicObjectType
{
	Default,
	Can,
	Ball,
	Destructible,
	Toxic,
	PropSolid
}
