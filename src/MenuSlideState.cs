/// <summary>
/// Menu slide states None 0, Horizontal 1 and Vertical 2, with None as the value of unset fields.
/// </summary>
public enum MenuSlideState
{
	None,
	Horizontal,
	Vertical
}
