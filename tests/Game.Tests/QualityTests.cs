using Player;
using UnityEngine;
using Xunit;

public class QualityTests
{
	// Low picked in the console's Quality grid before a level: no shadows, no lightmap merge, no light
	// animation (its curve, from Resources, held at its end), no background particles, its plates shown,
	// the vertex-lit path and Low's background shader level. High picked in the level turns the shadows on
	// at once; the menu built after Low shows no halo.
	[Fact]
	public void QualitySwitchReachesTheWorldAndTheRebuiltMenu()
	{
		try
		{
			var host = TestData.Start("tap Console", "tap Display", "tap Low", "tap Back", "tap Back");
			host.Run(TestData.ToLevel(1));
			Assert.False(ShadowProjector.main.camera.enabled);
			Assert.False(ShadowProjector.main.mergeLightmap.camera.enabled);
			Assert.False(LightManager.instance.enabled);
			Assert.Equal(0.5f, LightManager.instance.GetLightmapLerp()); // the light animation's end, held
			Assert.False(GameObject.Find("BKG").transform.Find("BkgParticles").gameObject.activeSelf);
			Assert.NotNull(GameObject.Find("BkgPlate(Clone)"));
			Assert.Equal(RenderingPath.VertexLit, Camera.main.renderingPath);
			Assert.Equal(200, LightManager.instance.backgroudMaterials[0].shader.maximumLOD);

			host.Run("tap Console", "tap Display", "tap High");
			Assert.True(ShadowProjector.main.camera.enabled);
			Assert.Equal(RenderingPath.Forward, Camera.main.renderingPath);

			host.Run("tap Low", "tap Back", "tap Back", "tap Pause", "wait 1", "tap PauseQuit", "wait 6");
			Assert.Equal("Menu", Application.loadedLevelName);
			Assert.False(MenuLight.instance.halo.activeSelf);
		}
		finally { QualityManager.SelectQuality(CustomQualityLevel.High); }
	}
}
