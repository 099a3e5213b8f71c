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
