/// <summary>
/// Two light layer blend choices, Add 0 and Multiply 1, with Add as the default.
/// </summary>
public enum LightLayerMode
{
	Add,
	Multiply
}
