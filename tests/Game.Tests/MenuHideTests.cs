using Player;
using UnityEngine;
using Xunit;

public class MenuHideTests
{
	[Fact]
	public void MenuHideTurnsItsObjectOffAtStart()
	{
		new Host(TestData.NewFolder());
		GameObject panel = null;
		Engine.Build(() => { panel = new GameObject("Panel"); panel.AddComponent<MenuHide>(); });
		Assert.True(panel.activeSelf);
		Engine.Frame();
		Assert.False(panel.activeSelf);
	}
}
