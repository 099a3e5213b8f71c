/*
 * Stores an int through SecurePrefs, starts again on the same data folder, and checks that it
 * reads back but is not held under its plain PlayerPrefs key.
 */
using Player;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void SecurePrefsValueSurvivesTheNextStart()
	{
		string data = TestData.NewFolder();
		var host = new Host(data);
		SecurePrefs.SetInt("W1_L01_score", 1234);
		host.Stop();

		// A second host on the same folder plays the game's next start.
		new Host(data);
		Assert.Equal(1234, SecurePrefs.GetInt("W1_L01_score", 0));
		Assert.False(PlayerPrefs.HasKey("W1_L01_score"));
	}
}
