/// <summary>
/// Level success stages in declared order, from None 0 through Finish 4.
/// </summary>
public enum LevelSuccessState
{
	None,
	LevelScore,
	BallsBonus,
	TimeBonus,
	Finish
}
