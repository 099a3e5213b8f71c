using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The menu scene's smaller parts, used as a player does: the news board, the coming-soon plate, the toy
// cans, the swipes, the camera's tilt, zoom and shake.
public class MenuPartsTests
{
	// An object by name, active or not.
	static GameObject Obj(string name) => Engine.AllGameObjects.First(g => g.name == name);

	static string Menu => MenuManager.instance.currentMenu.name;

	// No news folder: the board stays hidden. Version 1: the first start only stores it and shows the
	// picture, whose tap opens the link. Version 2: the Stats button's icon shows until the Stats page opens.
	[Fact]
	public void NewsVersionIsStoredFirstAndANewerOneShowsTheIconUntilTheStatsPage()
	{
		string data = TestData.NewFolder(), news = Path.Combine(data, "news");
		var output = new System.Text.StringBuilder();
		Engine.Output = s => output.AppendLine(s);
		var host = TestData.StartIn(data);
		GameObject board = Obj("NewsBoard");
		Assert.False(board.renderer.enabled);
		Assert.False(board.collider.enabled);
		host.Stop();

		Directory.CreateDirectory(news);
		File.WriteAllText(Path.Combine(news, "version.txt"), "1");
		File.WriteAllText(Path.Combine(news, "link.txt"), "https://news.example/page");
		File.WriteAllBytes(Path.Combine(news, "picture.png"), new Texture2D(64, 32).EncodeToPNG());
		host = TestData.StartIn(data);
		board = Obj("NewsBoard");
		Assert.True(board.renderer.enabled);
		Assert.Equal(64, board.renderer.material.mainTexture.width);
		Assert.False(Obj("NewsIcon").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("NewsVersion"));
		host.Run("tap Info", "wait 2", "tap NewsBoard");
		Assert.Contains("[app] open URL https://news.example/page", output.ToString());
		host.Stop();

		File.WriteAllText(Path.Combine(news, "version.txt"), "2");
		host = TestData.StartIn(data);
		Assert.True(Obj("NewsIcon").activeInHierarchy);
		Assert.Equal(1, PlayerPrefs.GetInt("NewsVersion"));
		host.Run("tap Info", "wait 2");
		Assert.False(Obj("NewsIcon").activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("NewsVersion"));
	}

	// Back on the world selector with the coming-soon world selected, its plate shows the coming-soon view.
	[Fact]
	public void TheComingSoonPlateShowsItsViewWhileItsWorldIsSelected()
	{
		var host = TestData.Start("tap Play", "wait 2", "tap Dot9", "wait 3", "tap Home", "wait 2", "tap Play", "wait 2");
		Assert.Equal(8, GameSettings.instance.selectedWorld);
		Assert.True(Obj("ComingSoon9").activeSelf);
		Assert.False(Obj("World9").activeSelf);
		host.Run("tap Dot1", "wait 3", "tap Home", "wait 2", "tap Play", "wait 2");
		Assert.False(Obj("ComingSoon9").activeSelf);
		Assert.True(Obj("World9").activeSelf);
	}

	// A tapped toy can flies off with its sound and falls out; opening Options again puts it back on its shelf.
	[Fact]
	public void AKnockedToyCanIsPutBackByTheScroll()
	{
		var host = TestData.Start("tap Options", "wait 2");
		GameObject can = GameObject.Find("ToyCan2"), credits = GameObject.Find("Credits");
		Vector3 start = can.transform.position;
		host.Run("tap ToyCan2", "wait 0.1");
		Assert.Null(can.transform.parent);
		Assert.True(can.audio.isPlaying);
		host.Run("wait 2");
		Assert.False(can.activeSelf);
		host.Run("tap Back", "wait 2", "tap Options", "wait 0.1");
		Assert.True(can.activeSelf);
		Assert.Equal(credits.transform, can.transform.parent);
		Assert.True(Vector3.Distance(start, can.transform.position) < 0.5f);
	}

	// On the Stats page a swipe to the left does nothing; one to the right presses Back.
	[Fact]
	public void ASwipeOnAPagePressesTheButtonOfItsDirection()
	{
		var host = TestData.Start("tap Info", "wait 2", "drag InfoMenu -200 0 0.3", "wait 2");
		Assert.Equal("InfoMenu", Menu);
		host.Run("drag InfoMenu 200 0 0.3", "wait 2");
		Assert.Equal("MainMenu", Menu);
	}

	// The device's tilt turns the camera, a pinch brings it nearer, a world's padlock explosion shakes it.
	[Fact]
	public void TheCameraTiltsZoomsAndShakes()
	{
		var host = TestData.Start("tilt -0.3 0.2 -0.8", "wait 1");
		Transform cam = Camera.main.transform;
		Vector3 angles = cam.rotation.eulerAngles;
		Assert.Equal(360 - 2.6f, angles.x, 1);
		Assert.Equal(6, angles.y, 1);
		host.Run("tilt 0 0 -1", "wait 1", "pinch -200 0.5", "wait 1");
		Assert.True(Vector3.Distance(cam.forward, Vector3.forward) < 0.01f);
		Assert.Equal(-1 / 1.625f, cam.localPosition.z, 2);

		host.Run("tap Console", "tap SAVE", "tap World 2", "tap Back", "tap Back", "tap Play", "wait 1");
		Assert.True(Vector3.Distance(cam.localPosition, new Vector3(0, 0, -1 / 1.625f)) > 0.05f);
		host.Run("wait 3");
		Assert.True(Vector3.Distance(cam.localPosition, new Vector3(0, 0, -1 / 1.625f)) < 0.01f);
	}

	// A camera jump (a zero-time move) runs its own callback, not that of the move it cuts short.
	[Fact]
	public void ACameraJumpRunsItsOwnCallback()
	{
		TestData.Start();
		var animator = Object.FindObjectOfType<CameraAnimator>();
		string called = "";
		animator.MoveCamera(new Vector3(0, 0, -5), Vector3.zero, Vector3.zero, null, null, 0.4f, 0, () => called += "move");
		animator.MoveCamera(new Vector3(0, -30, -5), Vector3.zero, Vector3.zero, callback: () => called += "jump");
		Assert.Equal("jump", called);
	}

	// A fade's callback runs once: a flash after the fade does not run it again.
	[Fact]
	public void AFlashAfterAFadeDoesNotRunTheFadesCallbackAgain()
	{
		var host = TestData.Start();
		int ends = 0;
		MenuManager.instance.cameraFX.FadeIn(() => ends++);
		host.Run("wait 1");
		Assert.Equal(1, ends);
		MenuManager.instance.cameraFX.Flash(Color.black, 0.4f);
		host.Run("wait 1");
		Assert.Equal(1, ends);
	}

	// After a padlock's explosion has dimmed and lit the menu again, the music fades out with the screen
	// when a level is picked.
	[Fact]
	public void TheMusicFadesWithTheScreenAfterAPadlocksExplosion()
	{
		TestData.Start("tap Console", "tap SAVE", "tap World 2", "tap Back", "tap Back", "tap Play", "wait 2.5",
			"tap World2", "wait 2", "tap Level1", "wait 0.4");
		float shade = GameObject.Find("Fade").renderer.material.color.a;
		Assert.True(shade > 0.2f);
		Assert.Equal(1 - shade, MenuManager.instance.audio.volume, 3);
	}
}
