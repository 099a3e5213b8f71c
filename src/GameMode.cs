/// <summary>
/// Game modes Normal 0, Classic 1 and Endless 2, with Normal as the value of unset fields.
/// </summary>
public enum GameMode
{
	Normal,
	Classic,
	Endless
}
