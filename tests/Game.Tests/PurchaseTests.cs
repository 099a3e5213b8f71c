using UnityEngine;
using Xunit;

// The purchase rule: billing answers unpaid, so buying leaves the full version locked; once the test's own call
// makes billing answer paid, the same purchase unlocks it.
public class PurchaseTests
{
	[Fact]
	public void OnlyAPaidPurchaseUnlocksTheFullVersion()
	{
		Engine.Reset(TestData.NewFolder());
		GameSettings.fullVersion = false;
		MenuManager menu = null;
		Engine.Build(() => {
			new GameObject("Loader").AddComponent<Loader>();
			new GameObject("Billing").AddComponent<IDGoogleIABEventListener>();
			GameObject m = new GameObject("Menu");
			m.SetActive(false);
			menu = m.AddComponent<MenuManager>();
		});
		Engine.Frame();
		Assert.True(IDGoogleIABEventListener.billingSupported);

		menu.PurchaseFullVersion();
		Assert.False(GameSettings.fullVersion);

		GoogleIAB.paid = true;
		try {
			menu.PurchaseFullVersion();
			Assert.True(GameSettings.fullVersion);
		} finally {
			GoogleIAB.paid = false;
			GameSettings.fullVersion = false;
		}
	}
}
