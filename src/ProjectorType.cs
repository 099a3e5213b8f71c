/// <summary>
/// Two projector kinds, Shadow 0 and Lightmap 1, so Shadow is the value of unset fields.
/// </summary>
public enum ProjectorType
{
	Shadow,
	Lightmap
}
