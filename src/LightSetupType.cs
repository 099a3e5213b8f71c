/// <summary>
/// Light setup kinds from Default 0 to Custom 4, with Default as the value of unset fields.
/// </summary>
public enum LightSetupType
{
	Default,
	Sine,
	Strobe,
	Dark,
	Custom
}
