using System.IO;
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
}
