/// <summary>
/// Ten debug console screens, from Off 0 through Cloud 9, with Off as the default value.
/// </summary>
public enum DebugConsoleScreen
{
	Off,
	Main,
	Save,
	Gameplay,
	Logs,
	Camera,
	Details,
	Physics,
	Demo,
	Cloud
}
