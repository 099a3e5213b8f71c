/*
 * Each test starts the game through TestData, sets level unlock and cans directly on GameSettings,
 * then plays with Host commands and checks menu names, pause and blur flags, ball counts and saved
 * settings. The pause test chains resume, restart and quit in one run, so each step starts from
 * the state the previous one left.
 */
using Player;
using UnityEngine;
using Xunit;

// In a level, as a player: pause (resume, restart, quit), the tutorial screen and arrow, the shop.
public class InLevelTests
{
	Host host;
	GameStatusSingleplayer Game => GameStatusSingleplayer.instance;
	string Menu => MenuManager.instance.currentMenu.name;
	bool Blurred => CameraControl.instance.blurShow;

	void StartLevel(int level, int cans = 0)
	{
		// Unlocked level and cans go on GameSettings before ToLevel navigates, so the level and
		// the shop start with them.
		host = TestData.Start();
		GameSettings.instance.worldSettings[0].unlockedLevel = level;
		GameSettings.instance.cansTotal = cans;
		host.Run(TestData.ToLevel(level));
	}

	[Fact]
	public void PauseFreezesAndBlursResumeGoesOnRestartReloadsQuitLeaves()
	{
		StartLevel(1);
		// Pausing right after the drag catches the thrown clone in flight; its position is taken a
		// second later and must not change over two more seconds.
		host.Run("drag Ball 0 156 0.25", "tap Pause", "wait 1");
		Transform ball = GameObject.Find("Ball(Clone)").transform;
		Vector3 held = ball.position;
		host.Run("wait 2");
		Assert.Equal("PauseMenu", Menu);
		Assert.True(Game.IsPaused() && Blurred && Camera.main.cullingMask == 0);
		Assert.Equal(held, ball.position);

		host.Run("tap Resume", "wait 1");
		Assert.Equal("GuiMain", Menu);
		Assert.False(Game.IsPaused() || Blurred);
		Assert.NotEqual(0, Camera.main.cullingMask);
		Assert.True(MenuManager.instance.IsInputEnabled());
		// ScreenPoint must find the pause button and place it within the screen bounds after
		// resume.
		Vector2 pause = Host.ScreenPoint("Pause").Value;
		Assert.True(pause.x > 0 && pause.x < Screen.width && pause.y > 0 && pause.y < Screen.height, "the pause button is on screen");
		host.Run("wait 1");
		Assert.NotEqual(held, ball.position);

		// References are taken before the restart; afterwards Unity's overloaded == makes the
		// destroyed menu manager and level compare equal to null while new ones exist.
		MenuManager gui = MenuManager.instance;
		GameObject level = GameObject.Find("Level");
		host.Run("tap Pause", "wait 1", "tap PauseRestart", "wait 4");
		Assert.True(gui == null && MenuManager.instance != null && level == null && GameObject.Find("Level") != null);
		Assert.Equal("GuiMain", Menu);
		Assert.Equal(3, Game.GetBallsOnPlatform());
		Assert.Equal(3, Game.GetBalls());
		Assert.False(Game.IsPaused() || Blurred);

		host.Run("tap Pause", "wait 1", "tap PauseQuit", "wait 6");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(MenuType.SelectLevel, MenuManager.instance.currentMenu.menuType);
	}

	// A pause panel (GuiPause) with no start delay, under a parent raised by 2, keeps the place it was given.
	[Fact]
	public void APausePanelUnderARaisedParentStaysWhereItIsPlaced()
	{
		StartLevel(1);
		GameObject parent = new GameObject("PanelPivot"), panel = new GameObject("Panel");
		parent.transform.parent = GameObject.Find("GuiMain").transform;
		parent.transform.localPosition = new Vector3(0, 2, 0);
		panel.transform.parent = parent.transform;
		panel.transform.localPosition = Vector3.zero;
		panel.AddComponent<GuiPause>();
		host.Run("wait 1");
		Assert.Equal(0, panel.transform.localPosition.y, 3);
	}

	[Fact]
	public void ALevelWithATutorialShowsItFirstAndClosingItBringsTheBalls()
	{
		// Level 6 opens on the tutorial, paused and blurred, with no balls on the platform until
		// the tutorial is closed.
		StartLevel(6);
		Assert.Equal("TutorialMenu", Menu);
		Assert.True(Game.IsPaused() && Blurred);
		Assert.Equal(0, Game.GetBallsOnPlatform());
		host.Run("tap TutorialClose", "wait 2");
		Assert.Equal("GuiMain", Menu);
		Assert.False(Game.IsPaused() || Blurred);
		Assert.Equal(3, Game.GetBallsOnPlatform());
		Assert.Null(Object.FindObjectOfType(typeof(TutorialArrow)));
	}

	[Fact]
	public void TheFirstLevelShowsTheThrowArrowUntilACanIsHit()
	{
		StartLevel(1);
		Assert.Equal("GuiMain", Menu);
		host.Run("wait 3");
		// The arrow shows after three seconds on level 1 and is gone four seconds after a can is
		// hit.
		Assert.NotNull(Object.FindObjectOfType(typeof(TutorialArrow)));
		host.Throw("Can2");
		host.Run("wait 4");
		Assert.Null(Object.FindObjectOfType(typeof(TutorialArrow)));
	}

	[Fact]
	public void TheShopRefusesWhatTheCansDoNotPayFor()
	{
		// With 49 cans every purchase is refused: SkipLevel keeps the shop open, and the upgrade
		// and powerup leave cans, ball level and selected level unchanged.
		StartLevel(1, 49);
		host.Run("tap Shop", "wait 1", "tap SkipLevel", "wait 3");
		Assert.Equal("ShopMenu", Menu);
		host.Run("tap ShopClose", "wait 2");
		Assert.Equal("GuiMain", Menu);
		Assert.False(Game.IsPaused() || Blurred);
		host.Run("tap Shop", "wait 1", "tap Powerup", "wait 2");
		Assert.Null(GameObject.Find("PowerBall(Clone)"));
		host.Run("tap Shop", "wait 1", "tap UpgradeBall", "wait 2");
		Assert.Equal("GuiMain", Menu);
		Assert.False(Game.IsPaused() || Blurred);
		Assert.Equal(49, GameSettings.instance.cansTotal);
		Assert.Equal(0, GameSettings.instance.ballsLevel);
		Assert.Equal(0, GameSettings.instance.selectedLevel);
	}

	[Fact]
	public void TheShopUpgradesTheBallsSellsAPowerupAndSkipsTheLevel()
	{
		// The asserts trace the prices from 650 cans: the upgrade leaves 150, the skip 100 and the
		// powerup 0; the power ball then knocks all three cans, adding 3.
		StartLevel(1, 650);
		Object[] old = Object.FindObjectsOfType(typeof(Ball));
		host.Run("tap Shop", "wait 1", "tap UpgradeBall", "wait 2");
		Assert.Equal("GuiMain", Menu);
		Assert.Equal(150, GameSettings.instance.cansTotal);
		Assert.Equal(1, GameSettings.instance.ballsLevel);
		Assert.Equal(3, Game.GetBallsOnPlatform());
		// Upgrading replaces the balls: none of the level 1 balls existed before the purchase.
		foreach (Ball b in Object.FindObjectsOfType(typeof(Ball)))
			Assert.True(b.level == 1 && System.Array.IndexOf(old, b) < 0);

		host.Run("tap Shop", "wait 1", "tap SkipLevel", "wait 6");
		Assert.Equal(100, GameSettings.instance.cansTotal);
		Assert.Equal(1, GameSettings.instance.selectedLevel);
		Assert.Contains("scenes: W01, GUI, W01_02", Host.Show());
		Assert.Equal(3, Game.GetBallsOnPlatform());

		host.Run("tap Shop", "wait 1", "tap Powerup", "wait 2");
		Assert.Equal(0, GameSettings.instance.cansTotal);
		Assert.Equal(3, Game.GetBallsOnPlatform());
		host.Throw("Can2", "PowerBall");
		foreach (string can in new[] { "Can1", "Can2", "Can3" })
			Assert.Null(GameObject.Find(can));
		Assert.Equal(3, GameSettings.instance.cansTotal);
	}
}
