using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The sound, projector, plane and flare parts, each put in a started game as a scene holds it.
public class EffectsTests
{
	readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

	public EffectsTests() { Engine.Output = s => output.AppendLine(s); }

	static AudioSource Source() => new GameObject("Sfx").AddComponent<AudioSource>();
	static CustomAudioClip Clip(float delay = 0) => new CustomAudioClip { audioClips = new[] { new AudioClip() }, startDelayMin = delay, startDelayMax = delay };
	static int OneShots => Engine.AllGameObjects.Count(g => g.name == "One shot audio");

	// A clip with a start delay plays on its source once the delay has passed.
	[Fact]
	public void ADelayedClipPlaysAfterItsDelay()
	{
		var host = TestData.Start(TestData.ToLevel(1));
		AudioSource source = Source();
		Clip(0.5f).PlayRandom(source);
		Assert.False(source.isPlaying);
		host.Run("wait 1");
		Assert.True(source.isPlaying);
	}

	// A clip plays once, on its source, and one with no source yet does nothing.
	[Fact]
	public void AClipPlaysOnlyOnItsSource()
	{
		TestData.Start();
		Clip().Play();
		AudioSource source = Source();
		int before = OneShots;
		Clip().PlayRandom(source);
		Assert.True(source.isPlaying);
		Assert.Equal(before, OneShots);
	}

	// An orthographic projector maps the corner of its view (size 4, aspect 2, at 10 units) to the
	// texture's corner.
	[Fact]
	public void AnOrthographicProjectorMapsItsViewToTheTexture()
	{
		TestData.Start();
		var go = new GameObject("Projector");
		go.SetActive(false);
		var p = go.AddComponent<CustomProjector>();
		p.orthographic = true; p.orthographicSize = 4; p.aspectRatio = 2; p.nearClipPlane = 1; p.farClipPlane = 30;
		go.SetActive(true);
		Vector3 uv = p.projectionMatrix.MultiplyPoint(new Vector3(4, 2, 10));
		Assert.Equal(1, uv.x, 3);
		Assert.Equal(1, uv.y, 3);
	}

	// A static receiver in the menu, lit by the main camera's projector, with no shadow projector there.
	CustomProjectorReceiver Receiver(bool ignoreShadows, bool visible)
	{
		Camera.main.gameObject.AddComponent<CustomProjector>();
		var go = new GameObject("Receiver");
		go.SetActive(false);
		go.AddComponent<MeshRenderer>().enabled = visible;
		var r = go.AddComponent<CustomProjectorReceiver>();
		r.ignoreShadows = ignoreShadows;
		go.SetActive(true);
		return r;
	}

	// One off the screen in its first frame gets its projection once it shows.
	[Fact]
	public void AStaticReceiverFirstSeenLaterGetsItsProjection()
	{
		var host = TestData.Start();
		CustomProjectorReceiver r = Receiver(false, false);
		host.Run("wait 0.1");
		r.renderer.enabled = true;
		host.Run("wait 0.1");
		Assert.True(r.renderer.material.HasProperty("_Proj"));
		Assert.False(r.enabled);
	}

	// One that ignores shadows starts with its own shader where no shadow projector is.
	[Fact]
	public void AReceiverIgnoringShadowsStartsWithoutAShadowProjector()
	{
		var host = TestData.Start();
		CustomProjectorReceiver r = Receiver(true, true);
		host.Run("wait 0.1");
		Assert.DoesNotContain("Exception", output.ToString());
		Assert.True(r.renderer.material.HasProperty("_Proj"));
	}

	// An animated plane without UVs waves its vertices (x stretched 1.6 to 2.4 times) in a level.
	[Fact]
	public void AnAnimatedPlaneWithoutUVsWaves()
	{
		var host = TestData.Start(TestData.ToLevel(1));
		var go = new GameObject("Wave");
		go.SetActive(false);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		var plane = go.AddComponent<CustomPlane>();
		plane.columns = plane.rows = 1; plane.length = 2; plane.animSpeed = 1;
		go.SetActive(true);
		host.Run("wait 0.5");
		Assert.InRange(plane.mesh.vertices[3].x, 1.6f, 2.4f);
	}

	// A flare before a can, on the cans' layer, is seen: the can behind it does not hide it.
	[Fact]
	public void AFlareIsHiddenOnlyByWhatIsBeforeIt()
	{
		var host = TestData.Start(TestData.ToLevel(1));
		var go = new GameObject("Flare");
		go.transform.position = GameObject.Find("Can2").transform.position + new Vector3(0, 0, -3);
		go.AddComponent<CustomFlare>().layerMask = 1 << LayerMask.NameToLayer("Dynamic");
		host.Run("wait 1");
		Assert.True(go.transform.localScale.x > 1);
	}
}
