using System.Globalization;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BootReachesTheMainMenu()
	{
		TestData.Start();
		Assert.Equal(GameSettings.menuSceneName, Application.loadedLevelName);
		Assert.Equal(MenuType.Main, MenuManager.instance.currentMenu.menuType);
		Assert.True(MenuManager.instance.IsInputEnabled());
	}

	// A start without the expansion file waits for its download; a failed load of the file then opens the menu all the same.
	[Fact]
	public void BootReachesTheMainMenuAfterTheDownloadedFileFailsToLoad()
	{
		var host = new Host(TestData.NewFolder());
		string obb = Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), GooglePlayDownloader.MainOBBFileName());
		File.Delete(obb);
		host.Run("wait 1");
		// The downloader has laid the file and still holds it when the game loads it.
		using (new FileStream(obb, FileMode.Create, FileAccess.Write, FileShare.None)) host.Run("wait 1");
		host.Run("wait 3");
		Assert.Equal(GameSettings.menuSceneName, Application.loadedLevelName);
	}

	[Fact]
	public void WorldButtonOpensItsLevelSelector()
	{
		TestData.Start("tap Play", "wait 2", "tap World1", "wait 2");
		Assert.Equal(MenuType.SelectLevel, MenuManager.instance.currentMenu.menuType);
		Assert.Equal(0, GameSettings.instance.selectedWorld);
		Assert.False(GameObject.Find("Level1").GetComponent<MenuButton>().locked);
		Assert.True(GameObject.Find("Level2").GetComponent<MenuButton>().locked);
	}

	[Fact]
	public void LockedWorldRefuses()
	{
		TestData.Start("tap Play", "wait 2", "tap Dot2", "wait 2", "tap World2", "wait 2");
		Assert.Equal(MenuType.SelectWorld, MenuManager.instance.currentMenu.menuType);
		Assert.True(GameObject.Find("Padlock2").activeInHierarchy);
		Assert.Contains("Required2: 40", Host.Show());
	}

	static MenuWorld Plate1 => Engine.AllGameObjects.First(g => g.name == "Plate1").GetComponent<MenuWorld>();

	static float CameraX => GameObject.Find("GuiCamera").transform.position.x;

	// A swipe to the left moves the world pager on to world 2, after its position was reset too.
	[Fact]
	public void TheWorldPagerSlidesAfterItsPositionIsReset()
	{
		var host = TestData.Start("tap Play", "wait 2");
		GameObject.Find("WorldSelector").GetComponent<MenuSlider>().ResetPosition();
		host.Run("drag WorldSelector -300 0 0.3", "wait 3");
		Assert.Equal(10, CameraX, 1);
	}

	// The world selector seen from a camera offset to the side: a swipe still moves one world on.
	[Fact]
	public void TheWorldPagerSlidesFromAnOffsetCamera()
	{
		var host = TestData.Start();
		Engine.AllGameObjects.First(g => g.name == "WorldSelector").GetComponent<MenuObject>().offset = new Vector3(-6, 0, 0);
		host.Run("tap Play", "wait 2", "drag WorldSelector -300 0 0.3", "wait 3");
		Assert.Equal(4, CameraX, 1);
	}

	// The menu light takes the selected world's intensity.
	[Fact]
	public void TheMenuLightTakesTheWorldsIntensity()
	{
		var host = TestData.Start();
		Plate1.lightIntensity = 2;
		host.Run("tap Play", "wait 2");
		Assert.Equal(2, MenuLight.instance.light.intensity, 1);
	}

	// A world whose endless mode is open but that has no endless padlock still shows its stars and scores.
	[Fact]
	public void AnOpenEndlessWorldWithoutPadlockShowsItsStats()
	{
		var host = TestData.Start();
		GameSettings.instance.DebugUnlockEndless();
		Plate1.padlockEndless = null;
		host.Run("tap Play", "wait 2");
		Assert.Contains("Stars1: 0/60", Host.Show());
	}

	// A button that fires on release wherever the press began: on the Stats page, pressed on a label, released
	// on Back.
	[Fact]
	public void AReleasedSpecialButtonFiresWhereverThePressBegan()
	{
		var host = TestData.Start("tap Info", "wait 2");
		MenuManager.instance.currentMenu.backButton.handleTouch = HandleTouch.ReleasedSpecial;
		Vector2 from = Host.ScreenPoint("StarsLabel").Value, to = Host.ScreenPoint("Back").Value;
		host.Run(string.Format(CultureInfo.InvariantCulture, "drag StarsLabel {0} {1} 0.25", to.x - from.x, to.y - from.y), "wait 2");
		Assert.Equal(MenuType.Main, MenuManager.instance.currentMenu.menuType);
	}
}
