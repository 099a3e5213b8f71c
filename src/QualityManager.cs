/*
 * Holds five fixed quality presets and the one in use. The static constructor selects High the
 * first time the class is touched. SelectQuality copies the chosen preset's shader LOD and render
 * texture format into static fields, applies its physics step to Time.fixedDeltaTime, and then
 * raises EventQualityChanged. Fields a preset does not set keep their declared defaults.
 */
using System;
using UnityEngine;

/// <summary>
/// Graphics and physics settings of each CustomQualityLevel. selected holds the settings of the
/// current level; SelectQuality switches level, sets the physics step and tells listeners.
/// </summary>
public class QualityManager
{
	public bool renderShadows;
	public bool animateSceneLights;
	public bool backgroundParticles;
	public bool backgroundPlates;
	public bool renderMenuHalo;
	public bool renderMenuParticles;
	public bool summaryParticles;
	/// <summary>
	/// Applied to Time.fixedDeltaTime on selection: 0.02 s is 50 physics steps a second, and
	/// VeryLow's 0.025 is 40.
	/// </summary>
	public float fixedDeltaTime = 0.02f;
	// physics step while a fast ball is in flight
	public float detailedFixedDeltaTime = 0.01f;
	public RenderingPath renderingPath = RenderingPath.Forward;
	public int shaderLOD;
	public RenderTextureFormat renderTextureFormat = RenderTextureFormat.Default;

	// indexed by CustomQualityLevel, VeryLow to VeryHigh
	public static readonly QualityManager[] levels = new QualityManager[] {
		new QualityManager { fixedDeltaTime = 0.025f, detailedFixedDeltaTime = 0.0125f,
			renderingPath = RenderingPath.VertexLit, shaderLOD = 100, renderTextureFormat = RenderTextureFormat.RGB565 },
		new QualityManager { backgroundPlates = true,
			renderingPath = RenderingPath.VertexLit, shaderLOD = 200, renderTextureFormat = RenderTextureFormat.RGB565 },
		new QualityManager { backgroundPlates = true, animateSceneLights = true,
			summaryParticles = true, renderMenuHalo = true, shaderLOD = 300 },
		new QualityManager { backgroundPlates = true, animateSceneLights = true,
			summaryParticles = true, renderMenuHalo = true, renderShadows = true, backgroundParticles = true, shaderLOD = 400 },
		new QualityManager { backgroundPlates = true, animateSceneLights = true,
			summaryParticles = true, renderMenuHalo = true, renderShadows = true, backgroundParticles = true,
			renderMenuParticles = true, shaderLOD = 600 },
	};

	/// <summary>
	/// Refers to the same object as its entry in levels, so it always holds one of the five
	/// presets.
	/// </summary>
	public static QualityManager selected;
	public static CustomQualityLevel currentQualityLevel;
	public static int shaderMaximumLOD;
	public static RenderTextureFormat renderTextureDefaultFormat;
	public static event Action EventQualityChanged;

	static QualityManager()
	{
		// Runs before any static member is first used, and it also sets Time.fixedDeltaTime at
		// that point.
		SelectQuality(CustomQualityLevel.High);
	}

	public static void SelectQuality(CustomQualityLevel level)
	{
		// The level's integer value must be 0 to 4, or indexing throws.
		selected = levels[(int)level];
		currentQualityLevel = level;
		shaderMaximumLOD = selected.shaderLOD;
		renderTextureDefaultFormat = selected.renderTextureFormat;
		// Only the normal step is applied here; detailedFixedDeltaTime stays on selected.
		Time.fixedDeltaTime = selected.fixedDeltaTime;

		if(EventQualityChanged != null)
		{
			EventQualityChanged();
		}
	}
}
