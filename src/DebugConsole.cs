/*
 * An in-game debug overlay drawn with Unity's immediate-mode GUI that survives scene loads. OnGUI
 * draws two corner readouts, then calls a ConsoleScreen_ method picked by name from activeScreen.
 * Each screen draws its controls, applies any change at once to game singletons, statics or player
 * prefs, and navigates by assigning activeScreen. Layout positions are fractions of the screen
 * size captured in Start, enlarged on dense small screens, and the widget helpers turn them into
 * pixel rects through Anchor. Update only counts frames for the FPS readout, and
 * UpdatedProbesDebug builds or clears a grid of light-probe test spheres when the Details screen
 * changes its settings.
 */
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
	public bool showFPS;
	public bool showTimer;
	
	bool showConsole = false;
	bool hide = false;
	/// <summary>
	/// OnGUI turns this value's enum name into a method name, so every value that can be assigned
	/// here needs a matching ConsoleScreen_ method on this object.
	/// </summary>
	DebugConsoleScreen activeScreen;
	/// <summary>
	/// Screen size in pixels, read once in Start; every widget helper multiplies fractional layout
	/// by these, so a later resolution change does not move the controls.
	/// </summary>
	float width;
	float height;
	float aspect;
	/// <summary>
	/// Multiplies every widget size, margin and row step; it stays 1 except on dense small screens
	/// (see Start).
	/// </summary>
	float scale = 1.0f;
	/// <summary>
	/// Gap from the screen edges, as fractions of width and height.
	/// </summary>
	Vector2 margin;
	/// <summary>
	/// Column step (x) and row step (y) between widgets, as fractions of width and height.
	/// </summary>
	Vector2 offset;
	Rect rect;
	/// <summary>
	/// Seconds and frames gathered since the last FPS sample; fps holds the last rounded result.
	/// </summary>
	float fpsTimer = 0.0f;
	float currentFrames = 0.0f;
	int fps = 0;
	/// <summary>
	/// Cached so the main camera can be switched back on after the Camera screen disables it,
	/// because Camera.main only finds enabled cameras.
	/// </summary>
	Camera mainCamera;

	/// <summary>
	/// World-space centre and full extent of the probe sphere grid built by UpdatedProbesDebug.
	/// </summary>
	public Vector3 probesMatrixPosition;
	public Vector3 probesMatrixSize;

	/// <summary>
	/// After Start, -1 means the default world and 0 to 15 select the scenes W01 to W16 (see
	/// ReloadWorld).
	/// </summary>
	public static int forceWorldIdx = 0;

	public static string forcePrimaryLightSet = "";
	public static string forceSecondaryLightSet = "";

	/// <summary>
	/// After Start, -1 means default; otherwise an index into LightManager.instance.lightSets,
	/// which RefreshLights passes on.
	/// </summary>
	static public int forceLightSetup = 0;

	[HideInInspector]
	public BloomRenderMethod bloomMethod;

	[HideInInspector]
	public bool useParticlesLayer;

	/// <summary>
	/// Spheres per grid axis; it starts at 0, which gives a matrix length of 0, so no spheres exist
	/// until the Details slider changes it.
	/// </summary>
	int probesDensity = 0;

	ProbesDisplayType probesDisplayType;

	/// <summary>
	/// Spheres currently spawned for the probe display, in the fill order used by
	/// UpdatedProbesDebug; null when none exist.
	/// </summary>
	GameObject[] probesMatrix;

	public static DebugConsole instance;

	void Start()
	{
		showConsole = false;
		hide = false;
		bloomMethod = BloomRenderMethod.Full;
		useParticlesLayer = true;

		// Keeps the console, and the probe spheres parented under it, alive through the scene
		// loads that ReloadWorld starts.
		Object.DontDestroyOnLoad(this);

		activeScreen = DebugConsoleScreen.Off;

		width = Screen.width;
		height = Screen.height;
		aspect = width / height;

		// Overrides the field initialisers of 0 so the Gameplay screen starts on its "default"
		// choice.
		forceWorldIdx = -1;
		forceLightSetup = -1;

		// For example, at 300 dpi and 800 pixels wide, scale becomes 1.5, so every widget and step
		// is 50% larger; a screen of 1024 pixels or wider keeps scale 1.
		if(Screen.dpi > 200.0f && width < 1024.0f)
		{
			scale = Screen.dpi / 200.0f;
		}

		// Example: with scale 1.5 on an 800x480 screen the y margin is 0.03, and dividing by the
		// aspect of about 1.67 gives an x margin of 0.018, which is 14.4 pixels in both
		// directions.
		margin = Vector2.one * 0.02f * scale;
		// The x margin is divided by the aspect ratio so that, as a fraction of the width, it
		// covers the same pixel distance as the y margin.
		margin.x = margin.y / aspect;

		offset = new Vector2(0.12f, 0.05f) * scale;
		
		rect = new Rect(margin.x, margin.y, 0.1f * scale, 0.5f * scale);

		// Assigned last, after all layout fields hold their values.
		instance = this;
	}

	/// <summary>
	/// While Show FPS is on, counts the frames of each second and keeps their number in fps.
	/// </summary>
	void Update()
	{
		if(showFPS)
		{
			currentFrames += 1.0f;
			fpsTimer += Time.deltaTime;
			if(fpsTimer >= 1.0f)
			{
				// For example, 61 frames over 1.01 seconds gives 60.4, stored as 60; dividing by
				// the real elapsed time, not by one second, corrects for the frame that overshoots
				// the mark.
				fps = Mathf.RoundToInt(currentFrames / fpsTimer);
				currentFrames = 0.0f;
				fpsTimer = 0.0f;
			}
		}
	}

	/// <summary>
	/// Draws the active screen, then in the top right corner the FPS and the level's time while
	/// they are switched on.
	/// </summary>
	void OnGUI()
	{
		// Dispatches by name, so screens are switched only by assigning activeScreen.
		SendMessage("ConsoleScreen_" + activeScreen);

		// Anchor point at the top-right corner inside the margins; the UpperRight anchor makes
		// each label's right edge end here.
		Vector2 pos = new Vector2(1.0f - margin.x, margin.y);
		if(showFPS)
		{
			Label(pos, "FPS: " + fps.ToString(), TextAnchor.UpperRight);
		}

		// The row step is taken even when FPS is hidden, so the timer always sits on the second
		// row.
		pos.y += offset.y;
		// The timer appears only while a singleplayer game status object exists.
		if(showTimer && GameStatusSingleplayer.instance)
		{
			Label(pos, "Time: " + GameStatusSingleplayer.instance.GameTime().ToString("0.0"), TextAnchor.UpperRight);
		}
	}

	void ConsoleScreen_Off()
	{
		// Centred horizontally and placed a little below the top margin, so it shows on top of the
		// game while the console is closed.
		Vector2 pos = new Vector2(0.5f, margin.y + 0.1f);
		
		if(ButtonSmall(pos, "Console", TextAnchor.UpperCenter))
		{
			activeScreen = DebugConsoleScreen.Main;
			// Opening the console turns off menu input; the Back button on the Main screen turns
			// it on again.
			if(MenuManager.instance)
			{
				MenuManager.instance.EnableInput(false);
			}
		}
	}

	void ConsoleScreen_Main()
	{
		// Full-screen backdrop drawn first so the controls are drawn over it.
		GUI.Box(new Rect(0, 0, width, height), string.Empty);

		Vector2 pos = margin;

		if(ButtonMedium(pos, "SAVE", TextAnchor.UpperLeft))
		{
			activeScreen = DebugConsoleScreen.Save;
		}

		pos.y += offset.y;

		if(ButtonMedium(pos, "Display", TextAnchor.UpperLeft))
		{
			activeScreen = DebugConsoleScreen.Details;
		}

		pos.y += offset.y;

		if(ButtonMedium(pos, "Gameplay", TextAnchor.UpperLeft))
		{
			activeScreen = DebugConsoleScreen.Gameplay;
		}

		pos.y += offset.y;

		if(ButtonMedium(pos, "Camera", TextAnchor.UpperLeft))
		{
			activeScreen = DebugConsoleScreen.Camera;
		}

		pos.y += offset.y;
		
		if(ButtonMedium(pos, "Demo", TextAnchor.UpperLeft))
		{
			activeScreen = DebugConsoleScreen.Demo;
		}

		pos.y += offset.y;

		if(ButtonMedium(pos, "Cloud", TextAnchor.UpperLeft))
		{
			activeScreen = DebugConsoleScreen.Cloud;
		}

		pos.y += offset.y;
		// The button's caption is the currently selected language; clicking it calls
		// SwitchLanguage on the same manager.
		if(ButtonMedium(pos,
			LocalizationManager.singleton.SelectedLanguage.ToString(), TextAnchor.UpperLeft))
		{
			LocalizationManager.singleton.SwitchLanguage();
		}

		// A double step leaves an empty row before the toggle.
		pos.y += 2.0f * offset.y;
	
		// The static is written on every OnGUI call, taking the value the toggle returns.
		Ball.powershotOldMethod = Toggle(pos, "P-shot old", Ball.powershotOldMethod, TextAnchor.UpperLeft);
		
		// Back is anchored by its lower-left corner at the bottom margin.
		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Off;
			if(MenuManager.instance)
			{
				MenuManager.instance.EnableInput(true);
			}
		}		
	}

	void ConsoleScreen_Save()
	{
		GUI.Box(new Rect(0, 0, width, height), string.Empty);

		Vector2 pos = margin;

		if(ButtonMedium(pos, "Unlock All", TextAnchor.UpperLeft))
		{
			MenuManager.instance.UnlockAll();
		}
		// Medium buttons are 0.2 wide, so two column steps (0.24 at scale 1) are needed to place
		// the next one beside them.
		pos.x += offset.x * 2;

		if(ButtonMedium(pos, "Unlock Endless", TextAnchor.UpperLeft))
		{
			// Besides the two game-settings calls, this sets the "UnlockEndless" pref directly to
			// 1.
			GameSettings.instance.DebugUnlockEndless();
			GameSettings.instance.Debug60Stars(0);

			PlayerPrefs.SetInt("UnlockEndless", 1);
		}

		pos.x = margin.x;

		pos.y += offset.y;		

		Label(pos, "Unlock", TextAnchor.UpperLeft);
	
		// Each row below follows one pattern: a local index set to a "none" value, one button per
		// world that overwrites it, then a single apply step after the row. GUI.Button reports
		// only the click, so at most one world is applied per event.
		int unlockWorldIdx = 0;

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 1", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 1;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 2", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 2;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 3", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 3;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 4", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 4;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 5", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 5;
		}

		pos.x = margin.x;
		pos.y += offset.y;

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 6", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 6;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 7", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 7;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 8", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 8;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 9", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 9;
		}

		// The index is written both to the saved pref and to the live settings, so the change
		// takes effect without reloading.
		if(unlockWorldIdx > 0)
		{
			PlayerPrefs.SetInt("UnlockWorld", unlockWorldIdx);
			GameSettings.instance.unlockedWorld = unlockWorldIdx;
		}
		
		pos.x = margin.x;
		pos.y += offset.y;

		Label(pos, "Unlock Levels", TextAnchor.UpperLeft);

		unlockWorldIdx = 0;
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 1", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 1;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 2", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 2;
		}

		if(unlockWorldIdx > 0)
		{
			// Button numbers count from 1, so World 1 maps to worldSettings[0].
			GameSettings.instance.worldSettings[unlockWorldIdx - 1].unlockedLevel = 20;
		}

		pos.x = margin.x;
		pos.y += offset.y;
		Label(pos, "Fill Stars", TextAnchor.UpperLeft);

		unlockWorldIdx = 0;
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 1", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 1;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 2", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 2;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 3", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 3;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 4", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 4;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 5", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 5;
		}

		pos.x = margin.x;
		pos.y += offset.y;

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 6", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 6;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 7", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 7;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 8", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 8;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 9", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 9;
		}

		if(unlockWorldIdx > 0)
		{
			// Debug59Stars takes the zero-based index, so World 3 passes 2.
			GameSettings.instance.Debug59Stars(unlockWorldIdx - 1);
		}

		pos.x = margin.x;
		pos.y += offset.y;
		Label(pos, "Unlock World", TextAnchor.UpperLeft);

		// -1 is the "none" value here because World 0 is a valid choice in this row and the next.
		unlockWorldIdx = -1;
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 0", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 0;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 1", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 1;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 2", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 2;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 3", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 3;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 4", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 4;
		}

		pos.x += offset.x;
		if(ButtonSmall(pos, "World 5", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 5;
		}
		
		pos.x = margin.x;
		pos.y += offset.y;
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 6", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 6;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 7", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 7;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 8", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 8;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 9", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 9;
		}
		
		if(unlockWorldIdx >= 0)
		{
		 	// Unlike the first "Unlock" row, this writes through PlayerPrefsWrapper and does not
		 	// touch GameSettings.instance.unlockedWorld.
		 	PlayerPrefsWrapper.SetInt("UnlockWorld", unlockWorldIdx);
		}

		pos.x = margin.x;
		pos.y += offset.y;
		Label(pos, "Unlock Endless", TextAnchor.UpperLeft);
		
		unlockWorldIdx = -1;
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 0", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 0;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 1", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 1;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 2", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 2;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 3", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 3;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 4", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 4;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 5", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 5;
		}
		
		pos.x = margin.x;
		pos.y += offset.y;
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 6", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 6;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 7", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 7;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 8", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 8;
		}
		
		pos.x += offset.x;
		if(ButtonSmall(pos, "World 9", TextAnchor.UpperLeft))
		{
			unlockWorldIdx = 9;
		}
		
		if(unlockWorldIdx >= 0)
		{
		 	PlayerPrefsWrapper.SetInt("UnlockEndless", unlockWorldIdx);
		}

		pos.x = margin.x;
		pos.y += offset.y;
		if(ButtonMedium(pos, "Reset Achievements", TextAnchor.UpperLeft))
		{
			Achievements.instance.ResetAchievements();
		}

		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Main;
		}

		// Reset SAVE sits two rows above Back, at the bottom left.
		pos.y -= 2.0f * offset.y;
		if(ButtonMedium(pos, "Reset SAVE!", TextAnchor.LowerLeft))
		{
			GameSettings.instance.ResetSave();
		}
	}

	void ConsoleScreen_Camera()
	{
		GUI.Box(new Rect(0, 0, width, height), string.Empty);
		
		Vector2 pos = margin;
		int toggle = 0;

		// Refreshes the cache only while some main camera is enabled, so a camera disabled here
		// can still be reached to turn it back on.
		if(Camera.main)
		{
			mainCamera = Camera.main;
		}

		if(mainCamera)
		{
			// The toggle uses index 1 of the OptionOnOff names for enabled and index 0 for
			// disabled; the enabled state is read, shown and written back on each OnGUI call.
			toggle = mainCamera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "Main", toggle, TextAnchor.UpperLeft);
			mainCamera.enabled = (toggle != 0);
		}

		// The row step comes after each if block, so a missing object leaves a blank row and the
		// rows below keep their places.
		pos.y += offset.y;		
		
		if(ShadowProjector.main)
		{
			toggle = ShadowProjector.main.camera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "Shadow", toggle, TextAnchor.UpperLeft);
			ShadowProjector.main.camera.enabled = (toggle != 0);
		}
		
		pos.y += offset.y;

		if(BloomRenderer.instance)
		{
			toggle = BloomRenderer.instance.camera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "Bloom", toggle, TextAnchor.UpperLeft);
			BloomRenderer.instance.camera.enabled = (toggle != 0);
		}
		
		pos.y += offset.y;

		// Both the menu manager and its GUI camera are checked before reading the camera's enabled
		// flag.
		if(MenuManager.instance && MenuManager.instance.guiCamera.camera)
		{
			toggle = MenuManager.instance.guiCamera.camera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "GUI", toggle, TextAnchor.UpperLeft);
			MenuManager.instance.guiCamera.camera.enabled = (toggle != 0);
		}
		
		pos.y += offset.y;
		
		// Each link in the chain to the merge camera is checked before it is used.
		if(ShadowProjector.main && ShadowProjector.main.mergeLightmap && ShadowProjector.main.mergeLightmap.camera)
		{
			toggle = ShadowProjector.main.mergeLightmap.camera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "Merge", toggle, TextAnchor.UpperLeft);
			ShadowProjector.main.mergeLightmap.camera.enabled = (toggle != 0);
		}
		
		pos.y += offset.y;
		
		if(RenderLayers.instance)
		{
			toggle = RenderLayers.instance.camera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "Postpro", toggle, TextAnchor.UpperLeft);
			RenderLayers.instance.camera.enabled = (toggle != 0);
		}
		
		pos.y += offset.y;
		
		// The background camera is checked on its own, because RenderLayers can exist without one.
		if(RenderLayers.instance && RenderLayers.instance.backgroundCamera)
		{
			toggle = RenderLayers.instance.backgroundCamera.enabled ? 1 : 0;
			toggle = SelectionGrid(pos, System.Enum.GetNames(typeof(OptionOnOff)), "Bkg", toggle, TextAnchor.UpperLeft);
			RenderLayers.instance.backgroundCamera.enabled = (toggle != 0);
		}
		
		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Main;
		}		
	}

	void ConsoleScreen_Physics()
	{

	}

	void ConsoleScreen_Details()
	{
		GUI.Box(new Rect(0, 0, width, height), string.Empty);

		Vector2 pos = margin;
		
		// The grid shows the current quality level; SelectQuality is called only when the choice
		// differs, not on every GUI call.
		CustomQualityLevel toggle = (CustomQualityLevel)SelectionGrid(pos, System.Enum.GetNames(typeof(CustomQualityLevel)), "Quality", (int)QualityManager.currentQualityLevel, TextAnchor.UpperLeft);
		if(toggle != QualityManager.currentQualityLevel)
		{
			QualityManager.SelectQuality(toggle);
		}

		if(BloomRenderer.instance)
		{
			pos.y += offset.y;
			// The grid starts from the renderer's live method, and the result is written back on
			// every call, so bloomMethod mirrors the renderer.
			bloomMethod = (BloomRenderMethod)SelectionGrid(pos, System.Enum.GetNames(typeof(BloomRenderMethod)), "Bloom", (int)BloomRenderer.instance.method, TextAnchor.UpperLeft);
			BloomRenderer.instance.method = bloomMethod;
			// Choosing Off also turns off the bloom camera. Choosing another method does not turn
			// it back on; that is done on the Camera screen.
			if(bloomMethod == BloomRenderMethod.Off)
			{
				BloomRenderer.instance.camera.enabled = false;
			}
		}

		if(ShadowProjector.main)
		{
			pos.y += offset.y;
			// The soft shadow method is read from and written to the projector directly, with no
			// separate field.
			ShadowProjector.main.method = (ShadowProjectorMethod)SelectionGrid(pos, System.Enum.GetNames(typeof(ShadowProjectorMethod)), "Soft\nShadows", (int)ShadowProjector.main.method, TextAnchor.UpperLeft);
		}

		pos.y += offset.y;
		// The slider value is rounded to an integer between 0 and 250 and pushed to
		// Shader.globalMaximumLOD on each call, so the stored level and the global shader setting
		// stay in step.
		QualityManager.shaderMaximumLOD = Mathf.RoundToInt(Slider(pos, "Shader\nLOD", QualityManager.shaderMaximumLOD, 0, 250, TextAnchor.UpperLeft));
		Shader.globalMaximumLOD = QualityManager.shaderMaximumLOD;

		pos.y += offset.y;
		// Rounded to a whole number between 0 and 10.
		QualitySettings.masterTextureLimit = Mathf.RoundToInt(Slider(pos, "Texture\nLOD", QualitySettings.masterTextureLimit, 0, 10, TextAnchor.UpperLeft));

		pos.y += offset.y;
		
		showFPS = Toggle(pos, "Show FPS", showFPS, TextAnchor.UpperLeft);
		// Clearing the counters while FPS is off makes the next sample start from zero, with no
		// stale time.
		if(!showFPS)
		{
			currentFrames = 0.0f;
			fpsTimer = 0.0f;
		}

		pos.y += offset.y;		
		showTimer = Toggle(pos, "Level Timer", showTimer, TextAnchor.UpperLeft);
		
		pos.y += offset.y;				
		ProbesDisplayType prevDisplayType = probesDisplayType;
		// The probe grid is rebuilt only when the display type or density changes, never on every
		// GUI call.
		probesDisplayType = (ProbesDisplayType)SelectionGrid(pos, System.Enum.GetNames(typeof(ProbesDisplayType)), "Probes\nDisplay", (int)probesDisplayType, TextAnchor.UpperLeft);
		if(prevDisplayType != probesDisplayType)
		{
			UpdatedProbesDebug();
		}
		
		pos.y += offset.y;		
		int prevProbesDensity = probesDensity;
		// Density is offered from 4 to 8 spheres per axis and rounded to an integer.
		probesDensity = Mathf.RoundToInt(Slider(pos, "Probes\nDensity", probesDensity, 4.0f, 8.0f, TextAnchor.UpperLeft));
		if(prevProbesDensity != probesDensity)
		{
			UpdatedProbesDebug();
		}

		pos.x = margin.x;
		pos.y += offset.y;
		Label(pos, "dpi: " + GameSettings.dpi.ToString() + " / " + Screen.dpi.ToString(), TextAnchor.UpperLeft);

		pos.y += offset.y;
		Label(pos, "Screen.width: " + Screen.width.ToString(), TextAnchor.UpperLeft);

		pos.y += offset.y;
		Label(pos, "Screen.height: " + Screen.height.ToString(), TextAnchor.UpperLeft);

		pos.y += offset.y;
		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Main;
		}
	}

	void ConsoleScreen_Demo()
	{
		GUI.Box(new Rect(0, 0, width, height), string.Empty);
		
		Vector2 pos = margin;

		// These rows show the state and set nothing: only a purchase gives the full version, and with
		// it no ads.
		Toggle(pos, "Full Version", GameSettings.fullVersion, TextAnchor.UpperLeft);

		if(ReklamyManaga.instance)
		{
			pos.y += offset.y;
			Toggle(pos, "Ads Enabled", !ReklamyManaga.instance.adsDisabled, TextAnchor.UpperLeft);

			pos.y += offset.y;
			Label(pos, "Ads Received: " + ReklamyManaga.instance.adsReceived.ToString(), TextAnchor.UpperLeft);

			pos.y += offset.y;
			Label(pos, "Ads Disabled: " + ReklamyManaga.instance.adsDisabled.ToString(), TextAnchor.UpperLeft);

			pos.y += offset.y;
			Label(pos, "Ads Allowed: " + ReklamyManaga.instance.AdsAllowed().ToString(), TextAnchor.UpperLeft);
			pos.y += offset.y;

			// The banner height is used as a fraction of the screen height; for example, 0.1 on a
			// 1136-pixel screen gives 113.6, shown as 114.
			int bannerW = Screen.width;
			int bannerH = Mathf.RoundToInt(Screen.height * ReklamyManaga.instance.GetBannerHeight());
			Label(pos, "Banner Size: " + bannerW.ToString() + "x" + bannerH.ToString(), TextAnchor.UpperLeft);
		}

		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Main;
		}
	}

	void ConsoleScreen_Cloud()
	{
		GUI.Box(new Rect(0, 0, width, height), string.Empty);

		Vector2 pos = margin;
		
		Label(pos, "Cloud Enabled: " + GameSettings.useICloud, TextAnchor.UpperLeft);

		pos.y += offset.y;
		// Score and star rows appear only while a singleplayer game status object exists.
		if(GameStatusSingleplayer.instance)
		{
			Label(pos, "Level Score", TextAnchor.UpperLeft);
			
			int unlockScore = -1;

			pos.x += offset.x;
			if(ButtonSmall(pos, "0", TextAnchor.UpperLeft))
			{
				unlockScore = 0;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "10", TextAnchor.UpperLeft))
			{
				unlockScore = 10;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "50", TextAnchor.UpperLeft))
			{
				unlockScore = 50;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "400", TextAnchor.UpperLeft))
			{
				unlockScore = 400;
			}

			pos.x += offset.x;
			if(ButtonSmall(pos, "1000", TextAnchor.UpperLeft))
			{
				unlockScore = 1000;
			}
			
			// Score and star rows use -1 as "none" because 0 is a valid value.
			if(unlockScore >= 0)
			{
				GameSettings.instance.DebugSetLevelScore(unlockScore);
			}
			
			pos.x = margin.x;
			pos.y += offset.y;
			Label(pos, "Level Stars", TextAnchor.UpperLeft);

			int unlockStars = -1;
			pos.x += offset.x;
			if(ButtonSmall(pos, "0", TextAnchor.UpperLeft))
			{
				unlockStars = 0;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "1", TextAnchor.UpperLeft))
			{
				unlockStars = 1;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "2", TextAnchor.UpperLeft))
			{
				unlockStars = 2;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "3", TextAnchor.UpperLeft))
			{
				unlockStars = 3;
			}
			
			if(unlockStars >= 0)
			{
				GameSettings.instance.DebugSetLevelStars(unlockStars);
			}

			pos.x = margin.x;
			pos.y += offset.y;
		}
		
		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Main;
		}
	}

	/// <summary>
	/// Brings the sphere grid into line with probesDisplayType and probesDensity: it destroys all
	/// spheres when no grid is wanted, and rebuilds the grid only when the needed count differs
	/// from the current array's length.
	/// </summary>
	void UpdatedProbesDebug()
	{
		// A density of 1 would divide by zero in the spacing below, so it is raised to 2.
		if(probesDensity == 1)
		{
			probesDensity = 2;
		}

		int matrixLength = 0;
		switch(probesDisplayType)
		{
		case ProbesDisplayType.SinglePlane:
			// A single plane has density squared spheres and a volume has density cubed; for
			// density 4 that is 16 or 64, and any other display type leaves 0.
			matrixLength = probesDensity * probesDensity;
			break;
		case ProbesDisplayType.Volume:
			matrixLength = probesDensity * probesDensity * probesDensity;
			break;
		}

		// A length of 0 means the grid is off: every live sphere is destroyed and the array is
		// dropped.
		if(matrixLength == 0)
		{
			if(probesMatrix != null)
			{
				foreach(GameObject item in probesMatrix)
				{
					if(item)
					{
						Destroy(item);
					}
				}
			}
			probesMatrix = null;
		}
		
		if(matrixLength > 0)
		{
			// When the length is unchanged, as on repeated calls with the same settings, the
			// existing spheres are kept.
			if(probesMatrix == null ||
			   probesMatrix.Length != matrixLength)
			{
				if(probesMatrix != null)
				{
					foreach(GameObject item in probesMatrix)
					{
						if(item)
						{
							Destroy(item);
						}
					}
				}

				probesMatrix = new GameObject[matrixLength];

				int count = 0;
				// Spacing is the extent divided by density minus one, so the first and last
				// spheres land on opposite faces; for density 5 and an extent of 10 on x, the
				// spacing is 2.5 and x runs from centre - 5 to centre + 5.
				Vector3 offset = probesMatrixSize * (1.0f / (probesDensity - 1));
				Vector3 startPosition = probesMatrixSize;
				Vector3 mp = probesMatrixPosition;
				int loops = probesDensity;
				// The plane uses one z layer and replaces the z extent with a fixed constant
				// before centring, which shifts the plane's z from probesMatrixPosition.
				if(probesDisplayType == ProbesDisplayType.SinglePlane)
				{
					startPosition.z = -11.52f;
					mp = mp - startPosition * 0.5f;
					loops = 1;
				}
				else
				{
					mp = mp - startPosition * 0.5f;
				}

				// One material is created per rebuild and shared by every sphere in it.
				Material mat = new Material(Shader.Find("Mobile/Diffuse"));

				for(int z = 0; z < loops; ++z)
				{
					for(int i = 0; i < probesDensity; ++i)
					{
						for(int j = 0; j < probesDensity; ++j)
						{
							GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
							// j steps along x, i along y and z along z, and count fills the array
							// in that order.
							sphere.transform.position = mp + Vector3.Scale(new Vector3((float)j, (float)i, (float)z), offset);
							sphere.transform.localScale = Vector3.one * 0.5f;
							sphere.renderer.sharedMaterial = mat;
							// With light probes on, the spheres are lit by the scene's probes,
							// which is what this grid displays.
							sphere.renderer.useLightProbes = true;
							// Parenting keeps the spheres alive with the console across scene
							// loads.
							sphere.transform.parent = this.transform;
							probesMatrix[count++] = sphere;
						}
					}
				}
			}
		}
	}

	void ConsoleScreen_Gameplay()
	{
		GUI.Box(new Rect(0, 0, width, height), string.Empty);

		Vector2 pos = margin;

		// The ball level buttons set a zero-based level, so "Balls Lvl 1" stores 0.
		if(GameSettings.instance)
		{
			if(ButtonSmall(pos, "Balls Lvl 1", TextAnchor.UpperLeft))
			{
				GameSettings.instance.ballsLevel = 0;
			}
			
			pos.x += offset.x;
			if(ButtonSmall(pos, "Balls Lvl 2", TextAnchor.UpperLeft))
			{
				GameSettings.instance.ballsLevel = 1;
			}

			pos.x += offset.x;
			if(ButtonSmall(pos, "Balls Lvl 3", TextAnchor.UpperLeft))
			{
				GameSettings.instance.ballsLevel = 2;
			}

			pos.x += offset.x;
			if(ButtonSmall(pos, "Balls Lvl 4", TextAnchor.UpperLeft))
			{
				GameSettings.instance.ballsLevel = 3;
			}

			pos.x += offset.x;
			if(ButtonSmall(pos, "Balls Lvl 5", TextAnchor.UpperLeft))
			{
				GameSettings.instance.ballsLevel = 4;
			}

			pos.x = margin.x;
			pos.y += offset.y;
		}

		// The static margin is written on every call, with a range of 0 to 1.5.
		Ball.powerShotMargin = Slider(pos, "Powershot\nMargin", Ball.powerShotMargin, 0.0f, 1.5f, TextAnchor.UpperLeft);
		pos.y += offset.y;

		// A second row step leaves a blank row before the world selector.
		pos.y += offset.y;
		Label(pos, "World", TextAnchor.UpperLeft);

		pos.x += offset.x;
		// The short-circuit skips drawing "<<" at -1 (default), and ">>" disappears at 15, so the
		// index stays between -1 and 15. Each step reloads a scene at once.
		if(forceWorldIdx > -1 && ButtonSmall(pos, "<<", TextAnchor.UpperLeft))
		{
			forceWorldIdx--;
			ReloadWorld();
		}
		
		pos.x += offset.x * 3;
		if(forceWorldIdx < 15 && ButtonSmall(pos, ">>", TextAnchor.UpperLeft))
		{
			forceWorldIdx++;
			ReloadWorld();
		}

		// Arrows sit at 1 and 4 column steps; stepping back 1.5 puts the label at 2.5 steps,
		// between them.
		pos.x -= offset.x * 1.5f;
		string worldIdxStr = "default";
		if(forceWorldIdx >= 0)
		{
			// The index is shown from 1 with two digits, so 0 reads "W01" and 15 reads "W16".
			worldIdxStr = string.Format("W{0:d2}", forceWorldIdx + 1);
		}
		Label(pos, worldIdxStr, TextAnchor.UpperLeft);

		if(LightManager.instance)
		{
			pos.x = margin.x;
			pos.y += offset.y;

			Label(pos, "Light Anim", TextAnchor.UpperLeft);
			
			pos.x += offset.x;
			if(forceLightSetup > -1 && ButtonSmall(pos, "<<", TextAnchor.UpperLeft))
			{
				forceLightSetup--;
				RefreshLights();
			}
			
			pos.x += offset.x * 3;
			// The upper bound follows the light manager's list length, so the last valid index is
			// Length - 1.
			if(forceLightSetup < LightManager.instance.lightSets.Length - 1 && ButtonSmall(pos, ">>", TextAnchor.UpperLeft))
			{
				forceLightSetup++;
				RefreshLights();
			}
			
			pos.x -= offset.x * 1.5f;
			string lightSetupStr = "default";
			if(forceLightSetup >= 0)
			{
				lightSetupStr = forceLightSetup.ToString();
			}

			Label(pos, lightSetupStr, TextAnchor.UpperLeft);
		}

		pos.x = margin.x;
		pos.y += offset.y;	
		Label(pos, "FxdDeltaT: " + Time.fixedDeltaTime.ToString(), TextAnchor.UpperLeft);		

		pos.y += offset.y;	
		// The two classic-level toggles share a row, two column steps apart.
		GameSettings.instance.randomClassicLevels = Toggle(pos, "Random Classic", GameSettings.instance.randomClassicLevels, TextAnchor.UpperLeft);
		pos.x += offset.x * 2;
		GameSettings.instance.customClassicLevels = Toggle(pos, "Custom Classic", GameSettings.instance.customClassicLevels, TextAnchor.UpperLeft);
		pos.x = margin.x;
		pos.y += offset.y;	

		pos = margin;
		pos.y = 1.0f - margin.y;
		
		if(ButtonSmall(pos, "Back", TextAnchor.LowerLeft))
		{
			activeScreen = DebugConsoleScreen.Main;
		}
	}

	/// <summary>
	/// Loads the forced world's scene when that scene can be loaded; at -1 it loads the world
	/// GameSettings has selected.
	/// </summary>
	void ReloadWorld()
	{
		if(forceWorldIdx >= 0)
		{
			string name = string.Format("W{0:d2}", forceWorldIdx + 1);
			// If the scene named from the index cannot be loaded, nothing happens, though
			// forceWorldIdx has already changed.
			if(Application.CanStreamedLevelBeLoaded(name))
			{				
				Application.LoadLevel(name);
			}
		}
		else
		{
			Application.LoadLevel(GameSettings.instance.GetSelectedWorldName());
		}
	}

	/// <summary>
	/// Passes the forced setup index and both static light set names to the light manager in one
	/// call.
	/// </summary>
	void RefreshLights()
	{
		LightManager.instance.SetLightSetup(forceLightSetup, forcePrimaryLightSet, forceSecondaryLightSet);
	}
		
	/// <summary>
	/// Small buttons are 10% by 3% of the screen before scaling; the position is the anchor point,
	/// and Anchor turns it into the top-left corner in pixels.
	/// </summary>
	bool ButtonSmall(Vector2 position, string label, TextAnchor anchor)
	{
		Vector2 size = new Vector2(0.1f, 0.03f) * scale;
		
		Vector2 pos = Anchor(position, size, anchor);

		Rect rect = new Rect(pos.x * width, pos.y * height, size.x * width, size.y * height);

		if(GUI.Button(rect, label))
		{
			return true;
		}

		return false;
	}

	bool ButtonMedium(Vector2 position, string label, TextAnchor anchor)
	{
		Vector2 size = new Vector2(0.2f, 0.04f) * scale;
		
		Vector2 pos = Anchor(position, size, anchor);
		
		Rect rect = new Rect(pos.x * width, pos.y * height, size.x * width, size.y * height);
		
		if(GUI.Button(rect, label))
		{
			return true;
		}
		
		return false;
	}

	bool Toggle(Vector2 position, string label, bool value, TextAnchor anchor)
	{
		Vector2 size = new Vector2(0.2f, 0.04f) * scale;
		
		Vector2 pos = Anchor(position, size, anchor);

		Rect rect = new Rect(pos.x * width, pos.y * height, size.x * width, size.y * height);

		// A space is added before the caption so the text does not touch the checkbox.
		return GUI.Toggle(rect, value, " " + label);
	}

	void Label(Vector2 position, string label, TextAnchor anchor)
	{
		Vector2 size = new Vector2(0.2f, 0.04f) * scale;
		
		Vector2 pos = Anchor(position, size, anchor);
		
		Rect rect = new Rect(pos.x * width, pos.y * height, size.x * width, size.y * height);

		GUI.Label(rect, label);
	}

	/// <summary>
	/// The caption is drawn at the given position and the grid starts 0.1 of the width to its
	/// right, all options in one row.
	/// </summary>
	int SelectionGrid(Vector2 position, string[] options, string label, int selected, TextAnchor anchor)
	{
		Vector2 size = new Vector2(0.4f, 0.04f) * scale;
		
		Vector2 pos = Anchor(position, size, anchor);

		Label(position, label, anchor);

		// This shift is not multiplied by scale, so on scaled screens wide captions can reach the
		// grid.
		pos.x += 0.1f;
		
		Rect rect = new Rect(pos.x * width, pos.y * height, size.x * width, size.y * height);
		
		return GUI.SelectionGrid(rect, selected, options, options.Length);
	}

	/// <summary>
	/// Like SelectionGrid, it draws the caption at the left and the slider 0.1 to the right, then
	/// the current value just past the slider's right end.
	/// </summary>
	float Slider(Vector2 position, string label, float val, float valLeft, float valRight, TextAnchor anchor)
	{
		Vector2 size = new Vector2(0.4f, 0.04f) * scale;
		
		Vector2 pos = Anchor(position, size, anchor);
		
		Label(position, label, anchor);
		
		pos.x += 0.1f;
		
		Rect rect = new Rect(pos.x * width, pos.y * height, size.x * width, size.y * height);

		pos.x += size.x;
		// This shows the value passed in, which is the value before any drag in this call.
		Label(pos, val.ToString(), anchor);

		return GUI.HorizontalSlider(rect, val, valLeft, valRight);
	}

	/// <summary>
	/// Turns an anchor point into a top-left corner: it shifts left by the full or half width for
	/// right or centre anchors, and up by the full or half height for lower or middle ones. For
	/// example, UpperRight at (0.98, 0.02) with size (0.2, 0.04) gives (0.78, 0.02).
	/// </summary>
	Vector2 Anchor(Vector2 pos, Vector2 size, TextAnchor anchor)
	{
		switch(anchor)
		{
		case TextAnchor.LowerLeft:
			pos.y -= size.y;
			break;
		case TextAnchor.LowerCenter:
			pos.x -= size.x * 0.5f;
			pos.y -= size.y;
			break;
		case TextAnchor.LowerRight:
			pos.x -= size.x;
			pos.y -= size.y;
			break;
		case TextAnchor.MiddleLeft:
			pos.y -= size.y * 0.5f;
			break;
		case TextAnchor.MiddleCenter:
			pos.x -= size.x * 0.5f;
			pos.y -= size.y * 0.5f;
			break;
		case TextAnchor.MiddleRight:
			pos.x -= size.x;
			pos.y -= size.y * 0.5f;
			break;
		case TextAnchor.UpperLeft:
			break;
		case TextAnchor.UpperCenter:
			pos.x -= size.x * 0.5f;
			break;
		case TextAnchor.UpperRight:
			pos.x -= size.x;
			break;
		}
		
		return pos;
	}
}
