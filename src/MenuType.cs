/// <summary>
/// Seventeen menu identifiers, from Start 0 through UnlockWorlds 16; for example, casting 4 gives
/// GUIMain.
/// </summary>
public enum MenuType
{
	Start,
	Main,
	SelectWorld,
	SelectLevel,
	GUIMain,
	GUIPause,
	GUISuccess,
	GUIFailed,
	Options,
	Achievements,
	Leaderboards,
	Info,
	GUIShop,
	GUIBalls,
	GUITutorial,
	GUIUnlocked,
	UnlockWorlds
}
