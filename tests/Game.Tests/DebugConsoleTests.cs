/*
 * Drives the debug console with host tap and wait commands and reads the state back. Unlocking
 * everything from it reaches the world selector without Required2 shown. Picking quality levels
 * changes the physics step, the shader LOD and the menu light's effects.
 */
using Player;
using UnityEngine;
using Xunit;

public class DebugConsoleTests
{
	[Fact]
	public void ConsoleOpensAndUnlocksAll()
	{
		var host = TestData.Start("tap Console");
		Assert.Contains("[Button] SAVE", Host.Show());
		Assert.False(MenuManager.instance.IsInputEnabled());
		foreach (string c in new[] { "tap SAVE", "tap Unlock All", "tap Back", "tap Back", "tap Play", "wait 2" }) host.Command(c);
		Assert.Equal(MenuType.SelectWorld, MenuManager.instance.currentMenu.menuType);
		Assert.DoesNotContain("Required2", Host.Show());
	}

	[Fact]
	public void QualityLevelAppliesAndMenuLightFollows()
	{
		// Quality is set through the static QualityManager, so the finally puts High back for the
		// tests that follow.
		try
		{
			var host = TestData.Start("tap Console", "tap Display", "tap VeryHigh");
			Assert.True(MenuLight.instance.particleFx[0].activeSelf);
			host.Command("tap VeryLow");
			Assert.Equal(0.025f, Time.fixedDeltaTime);
			Assert.Equal(100, QualityManager.shaderMaximumLOD);
			Assert.False(MenuLight.instance.halo.activeSelf);
			Assert.False(MenuLight.instance.particleFx[0].activeSelf);
		}
		finally { QualityManager.SelectQuality(CustomQualityLevel.High); }
	}
}
