/// <summary>
/// Finish states from None 0 to Finish 3, with None as the value of any unset field.
/// </summary>
public enum ClassicFinishedState
{
	None,
	EndlessScore,
	BestScore,
	Finish
}
