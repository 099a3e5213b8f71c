// The menu scene (GameSettings.menuSceneName): the camera pivot the menus move, the fade, the light,
// and the menus MenuManager switches between: main, world selector (pager, dots, world plates),
// level selector, options (with the scrolling credits) and info; the endless unlock and the broken padlock
// of the unlock sequence; the news board, the coming-soon plate, the toy cans, swipes, the camera's tilt, zoom
// and shake, the background camera. Art is blank placeholders.
using System;
using System.IO;
using UnityEngine;
using static Player.Kit;

namespace Player
{
	public static class Menu
	{
		const int Worlds = WorldScene.Worlds;
		const float Step = 10f;
		static int gui;
		static AudioClip clip;

		public static void Build()
		{
			gui = LayerMask.NameToLayer("GUI");
			clip = new AudioClip();
			var pivot = Obj("GuiCamera", null, 0, -30, -5);
			// The camera sits back from its pivot: the pinch zoom divides that distance.
			var cam = Obj("Main Camera", pivot, 0, 0, -1);
			cam.tag = "MainCamera";
			var camera = Add<Camera>(cam);
			// It tilts with the device, zooms with a pinch and shakes, fading, when a padlock explodes.
			Add<CameraPivotMove>(cam, p => p.shakeModifier = AnimationCurve.Linear(0, 0.2f, 1, 0));
			var layers = Obj("RenderLayers", cam);
			Add<Camera>(layers, c => { c.cullingMask = 0; c.depth = 1; c.clearFlags = CameraClearFlags.Depth; });
			Add<RenderLayers>(layers);
			// The background camera follows the main one with parallax.
			var bkgCam = Obj("BackgroundCamera", null, 0, 0, -10);
			Add<Camera>(bkgCam, c => { c.cullingMask = 0; c.depth = -1; });
			Add<MenuBkgCameraAnim>(bkgCam);
			Add<CameraAnimator>(pivot, a => a.anim = AnimationCurve.EaseInOut(0, 0, 1, 1));
			var bkg = Obj("Background", pivot, 0, 0, 20);
			Add<MeshRenderer>(bkg);

			var fx = Obj("CameraFX", null, 0, -30, -5);
			fx.tag = "cameraFX";
			Add<Camera>(fx, c => { c.depth = 10; c.cullingMask = 2; });
			var fade = Obj("Fade", fx, 0, 0, 1);
			fade.layer = 1;
			Add<MeshRenderer>(fade).material.color = Color.black;
			var cfx = Add<CameraFX>(fx, f =>
			{
				f.animFadeIn = new CustomAnimation { curve = AnimationCurve.Linear(0, 0, 1, 1), time = 0.5f, targetColor = new Color(0, 0, 0, 0) };
				f.animFadeOut = new CustomAnimation { curve = AnimationCurve.Linear(0, 0, 1, 1), time = 0.5f, targetColor = Color.black };
			});

			var light = Obj("MenuLight");
			Add<Light>(light, l => { l.intensity = 1; l.range = 20; l.color = Color.white; });
			// The halo and the particles that quality turns on or off (particles off at the start's High).
			GameObject halo = Obj("Halo", light), sparks = Obj("MenuParticles", light);
			sparks.SetActive(false);
			Add<MenuLight>(light, l => { l.backgroundPlane = bkg.GetComponent<MeshRenderer>(); l.halo = halo; l.particleFx = new[] { sparks }; });

			var root = Obj("Menu");
			// The menu music: MenuManager plays it when the music switch is on.
			Add<AudioSource>(root, a => { a.clip = new AudioClip(); a.loop = true; a.playOnAwake = false; });
			var mm = Add<MenuManager>(root, m => { m.guiCamera = pivot; m.cameraFX = cfx; m.pressedSfx = m.lockedSfx = m.swapScreenSfx = clip; });

			var touch = Prefab("TouchFX");
			Add<ParticleSystem>(touch);
			Add<AudioSource>(Obj("flare", touch));
			mm.touchFX = Add<TouchFX>(touch);

			var main = Page(root, "MainMenu", 0, -30, MenuType.Main);
			var worlds = Page(root, "WorldSelector", 0, 0, MenuType.SelectWorld);
			var levels = Page(root, "LevelSelector", 0, 15, MenuType.SelectLevel);
			var options = Page(root, "OptionsMenu", -20, -30, MenuType.Options);
			var info = Page(root, "InfoMenu", 20, -30, MenuType.Info);
			// targetMenu too, as a saved scene holds it: the Loader may call StartMenu before MenuManager.Start.
			mm.mainMenu = mm.currentMenu = mm.targetMenu = main;
			mm.worldSelector = worlds;
			mm.levelSelector = levels;

			// Main menu: Back (the device key) shows the quit icon, Quit then ends the game.
			Btn("Play", main.gameObject, 0, 1, ButtonType.Play, worlds, "ID_M_PLAY");
			Btn("Options", main.gameObject, 0, 0, ButtonType.Options, options, "ID_M_OPTIONS");
			var stats = Btn("Info", main.gameObject, 0, -1, ButtonType.Scores, info, "ID_M_INFO");
			// Play Games: the achievements and the leaderboards it shows; the iOS build's Game Center button in their place.
			var android = Obj("Android", main.gameObject);
			Btn("Achievements", android, 3, 0.5f, ButtonType.Achievements, null, "ID_M_ACHIEVEMENTS");
			Btn("Leaderboards", android, 3, -0.5f, ButtonType.Leaderboards, null, "ID_M_LEADERBOARDS");
			var ios = Obj("iOS", main.gameObject);
			Btn("GameCenter", ios, 3, 0, ButtonType.Achievements, null, "ID_M_ACHIEVEMENTS");
			Add<MenuPlatformSwitch>(main.gameObject, m => { m.android = android; m.ios = ios; });
			// The logo, its picture in the language chosen.
			Add<LocalizationTexture>(Obj("Logo", main.gameObject, 0, 2.2f), l => { Add<MeshRenderer>(l.gameObject); l._TextID = "ID_T_LOGO"; });
			main.backButton = Btn("Back", main.gameObject, -4, 2.2f, ButtonType.Back);
			var quit = Icon("QuitIcon", main.gameObject, 3.5f, 2.2f, 0, camera, eLepyHorizontal.Prawo);
			Btn("Quit", quit.pivot, 0, 0, ButtonType.Quit, null, "ID_M_QUIT");
			Add<BoxCollider>(main.gameObject, c => { c.center = new Vector3(0, 0, 1); c.size = new Vector3(12, 8, 0.1f); });
			Add<MenuSlider>(main.gameObject, s => { s.homeIcon = quit; s.guiCamera = pivot; });
			// Remove ads buys the full version; it goes once that is owned.
			mm.removeAdsButton = Btn("RemoveAds", main.gameObject, 3, -2, ButtonType.GetFull, null, "ID_M_NOADS").gameObject;

			// World selector: one plate a world, Step apart; the dots and the home icon go with the camera.
			var home = Icon("HomeIcon", pivot, -4.3f, 2.4f, 5, camera, eLepyHorizontal.Lewo);
			// Beside the first plate: the social links, the trailer and the news (push notifications).
			Btn("Fanpage", worlds.gameObject, -4, 1, ButtonType.Facebook, null, "ID_M_FANPAGE");
			Btn("Microblog", worlds.gameObject, -4, 0, ButtonType.Twitter, null, "ID_M_MICROBLOG");
			Btn("Trailer", worlds.gameObject, -4, -1, ButtonType.Trailer, null, "ID_M_TRAILER");
			Btn("News", worlds.gameObject, 4, -1, ButtonType.News, null, "ID_M_NEWS");
			worlds.backButton = Btn("Home", home.pivot, 0, 0, ButtonType.Back, main, "ID_M_BACK");
			// The broken padlock: its clip shakes it, then its pieces (held until then) fly apart with the flash.
			var boom = Prefab("PadlockDestroyed");
			Add<Animation>(boom).clip = new AnimationClip { events = new[] { new AnimationEvent { functionName = "StartShake" } } };
			Add<PadlockChainShake>(boom, c => { c.amplitude = Vector3.one * 0.1f; c.shakeModifier = AnimationCurve.Linear(0, 1, 1, 0); c.shakeTime = 0.5f; });
			for (int k = 0; k < 2; k++)
			{
				var piece = Obj("PadlockPiece" + (k + 1), boom, k * 0.4f - 0.2f, 0);
				Add<MeshRenderer>(piece);
				Add<BoxCollider>(piece, c => { c.size = Vector3.one * 0.3f; c.enabled = false; });
				Add<Rigidbody>(piece, r => r.isKinematic = true);
			}
			var padlockDest = Add<PadlockExplosion>(boom, p =>
			{
				p.unlockFx = p.explosionFx = Prefab("UnlockFx"); p.explosionFxPivot = boom;
				p.explosionDelay = 0.5f; p.destroyDelay = 1; p.explosionForce = 200; p.explosionRadius = 2;
			});
			var dots = new GuiDot[Worlds];
			var plates = new MenuWorld[Worlds];
			for (int i = 0; i < Worlds; i++)
			{
				var dot = Btn("Dot" + (i + 1), pivot, (i - (Worlds - 1) / 2f) * 0.5f, -2.5f, ButtonType.Dot, null, null, i + 1, 5).gameObject;
				dot.GetComponent<BoxCollider>().size = Vector3.one * 0.4f;
				dots[i] = Add<GuiDot>(dot, d => { d.icon = Add<MeshRenderer>(Obj("Icon", dot)); d.highlight = Add<MeshRenderer>(Obj("Highlight", dot)); });
				plates[i] = Plate(worlds.gameObject, i, levels, padlockDest);
				// The coming-soon world's plate shows its coming-soon view in place of its world button.
				if (i == GameSettings.instance.commingSoonWorld)
				{
					var soon = Loc("ComingSoon" + (i + 1), plates[i].gameObject, 0, 0.5f, "ID_M_SOON").gameObject;
					soon.SetActive(false);
					Add<MenuComingSoon>(plates[i].gameObject, c => { c.normalWorld = plates[i].buttons[0].gameObject; c.comingSoonWorld = soon; });
				}
			}
			Add<BoxCollider>(worlds.gameObject, c => { c.center = new Vector3(Step * (Worlds - 1) / 2, 0, 1); c.size = new Vector3(Step * (Worlds + 1), 10, 0.1f); });
			Add<MenuSlider>(worlds.gameObject, s =>
			{
				s.step = Step; s.range = Step * (Worlds - 1); s.guiCamera = pivot;
				s.dots = dots; s.worldList = plates; s.homeIcon = home; s.customSlideSfx = clip;
			});
			// The endless unlock over the world selector: its in clip holds at its end until a tap plays the out clip.
			var unlock = Obj("UnlockEndless", pivot, 0, 0, 4);
			var anim = Add<Animation>(unlock);
			foreach (string c in new[] { "UnlockEndless", "UnlockEndless_out" }) anim.AddClip(new AnimationClip { wrapMode = WrapMode.ClampForever }, c);
			Loc("UnlockEndlessLabel", unlock, 0, 0, "ID_M_024");
			Add<MenuUnlockEndless>(unlock);
			unlock.SetActive(false);
			mm.unlockEndless = unlock;
			var unlockAll = Btn("UnlockAll", worlds.gameObject, 0, -2, ButtonType.Unlock).gameObject;
			Add<MeshRenderer>(unlockAll);
			mm.unlockAll = unlockAll;

			// Level selector: the levels of the selected world, five a row.
			levels.backButton = Btn("Back", levels.gameObject, -4, 2.2f, ButtonType.Back, worlds, "ID_M_BACK");
			Btn("Scores", levels.gameObject, 4, 2.2f, ButtonType.Scores, null, "ID_M_SCORES");
			Btn("ShareWorld", levels.gameObject, 2, 2.2f, ButtonType.Share, null, "ID_M_SHARE");
			for (int i = 0; i < WorldScene.Levels; i++) Level(levels.gameObject, i);
			// A swipe up on the page goes back, as its Back button does.
			Swipe(levels, camera).activateUp = levels.backButton;

			// Options: sound, music, Google+ and cloud switches, language, reset, restore, buy; the credits scroll beside them.
			options.backButton = Btn("Back", options.gameObject, -4, 2.2f, ButtonType.Back, main, "ID_M_BACK");
			Option("Sound", options.gameObject, -2, 1.5f, OptionType.Sound);
			Option("Music", options.gameObject, -2, 0.5f, OptionType.Music);
			Option("Google", options.gameObject, 0.5f, 1.5f, OptionType.GooglePlus).connectedOption = Option("Cloud", options.gameObject, 0.5f, 0.5f, OptionType.iCloud);
			Btn("Restore", options.gameObject, 0.5f, -0.5f, ButtonType.RestoreIAP, null, "ID_M_RESTORE");
			Btn("BuyFull", options.gameObject, 0.5f, -1.5f, ButtonType.Unlock, null, "ID_M_FULL");
			Btn("Language", options.gameObject, -2, -0.5f, ButtonType.SwitchLanguage, null, "ID_M_LANGUAGE");
			Btn("Reset", options.gameObject, -2, -1.5f, ButtonType.Restart, null, "ID_M_RESET");
			var credits = Obj("Credits", options.gameObject, 2.5f, -2, 0.5f);
			Loc("CreditsTitle", credits, 0, 0, "ID_M_CREDITS");
			// Toy cans on a shelf that scrolls with the credits: a tap knocks one; the scroll's reset puts them back.
			Add<BoxCollider>(Obj("Shelf", credits, 0, -0.6f), c => c.size = new Vector3(2, 0.2f, 1));
			var cans = new MenuCan[3];
			for (int i = 0; i < 3; i++)
			{
				var can = Obj("ToyCan" + (i + 1), credits, (i - 1) * 0.6f, -0.2f);
				Add<BoxCollider>(can, c => c.size = new Vector3(0.3f, 0.6f, 0.3f));
				Add<Rigidbody>(can);
				Add<AudioSource>(can, a => a.playOnAwake = false);
				Add<CustomAudioSource>(can, a => a.data = new CustomAudioSourceData { audioClips = new[] { clip } });
				cans[i] = Add<MenuCan>(can);
			}
			Add<MenuScroll>(credits, s => { s.scrollCollider = Add<BoxCollider>(credits, c => c.isTrigger = true); s.maxSpeed = 0.3f; s.startOffset = 0; s.maxOffset = 3; s.cans = cans; });
			mm.credits = credits;

			// Info: collected stars, total score, speedy count, the score to beat.
			info.backButton = Btn("Back", info.gameObject, -4, 2.2f, ButtonType.Back, main, "ID_M_BACK");
			Swipe(info, camera).activateRight = info.backButton;
			// The news board is the Stats page's News button: it shows, and takes taps, once its picture has come.
			// It hangs from the menu root on the page's place, so it loads the news at start while the pages are
			// off; its icon marks the main menu's Stats button.
			var board = Btn("NewsBoard", root, info.transform.position.x - 2, info.transform.position.y - 2, ButtonType.News).gameObject;
			Add<MeshRenderer>(board);
			var newsIcon = Obj("NewsIcon", stats.gameObject, 0.8f, 0.3f);
			Text(newsIcon).text = "!";
			mm.newsPage = Add<IDNews>(board, n =>
			{
				n._Board = board.renderer; n._Collider = board.collider; n._IconNews = newsIcon;
				// The news server's stand-in: the files of the news folder in the data folder.
				string news = new Uri(Path.GetFullPath(Path.Combine(Application.persistentDataPath, "news")) + "/").AbsoluteUri;
				n._AndroidNewsVersionAdress = news + "version.txt"; n._AndroidTextureAdress = news + "picture.png"; n._AndroidLink = news + "link.txt";
			});
			Add<MenuInfo>(info.gameObject, m =>
			{
				m.iDNews = mm.newsPage;
				m.collectedStars = Txt("Stars", info.gameObject, 0, 1); m.totalScore = Txt("Score", info.gameObject, 0, 0);
				m.speedyValue = Txt("Speedy", info.gameObject, 0, -1);
				m.challengeButton = Btn("Challenge", info.gameObject, 3, -2, ButtonType.ChallengeFriends);
				Btn("Share", info.gameObject, 3, -1, ButtonType.Share, null, "ID_M_SHARE");
				Btn("Leaderboard", info.gameObject, 3, 0, ButtonType.Leaderboards, null, "ID_M_LEADERBOARDS");
				ToBeat(info.gameObject, out m.scoreToBeatNick, out m.scoreToBeatValue, out m.scoreToBeatAvatar);
			});
			Loc("StarsLabel", info.gameObject, -2, 1, "ID_M_STARS");
			Loc("ScoreLabel", info.gameObject, -2, 0, "ID_M_SCORE");
			Loc("SpeedyLabel", info.gameObject, -2, -1, "ID_M_SPEEDY");
		}

		static MenuObject Page(GameObject root, string name, float x, float y, MenuType type)
		{
			return Add<MenuObject>(Obj(name, root, x, y), m => m.menuType = type);
		}

		static MenuButton Btn(string name, GameObject parent, float x, float y, ButtonType type, MenuObject to = null, string text = null, int value = 0, float z = 0)
		{
			var go = Obj(name, parent, x, y, z);
			go.layer = gui;
			Add<BoxCollider>(go);
			if (text != null) Loc(name + "Label", go, 0, 0, text);
			return Add<MenuButton>(go, b => { b.buttonType = type; b.activateMenu = to; b.intValue = value; });
		}

		// A back/quit icon: a pivot shown and hidden by its animations (the out clip ends in Hide); its picture
		// (a unit square) is glued to the top corner of the screen on the given side.
		static MenuBack Icon(string name, GameObject parent, float x, float y, float z, Camera camera, eLepyHorizontal side)
		{
			var go = Obj(name, parent, x, y, z);
			Add<Animation>(go);
			var hide = new AnimationClip();
			hide.events = new[] { new AnimationEvent { functionName = "Hide", time = hide.length } };
			var pivot = Obj("Pivot", go);
			Add<MeshFilter>(pivot).sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0)) };
			Add<MeshRenderer>(pivot);
			Add<IconGlue>(go, g => { g.GUICamera = camera; g.Pivot = pivot; g.Vertical = eLepyVertical.Gora; g.Horizontal = side; g.glueOnStart = true; });
			return Add<MenuBack>(go, b => { b.pivot = pivot; b.animIn = new AnimationClip(); b.animOut = hide; });
		}

		// A swipe on the page (its collider behind the buttons) presses the button set for its direction.
		static MenuDrag Swipe(MenuObject page, Camera camera)
		{
			Add<BoxCollider>(page.gameObject, c => { c.center = new Vector3(0, 0, 1); c.size = new Vector3(12, 8, 0.1f); });
			return Add<MenuDrag>(page.gameObject, d => d.guiCamera = camera);
		}

		static TextMesh Text(GameObject go)
		{
			Add<MeshRenderer>(go);
			return Add<TextMesh>(go);
		}

		static CustomTextMesh Txt(string name, GameObject parent, float x, float y)
		{
			var go = Obj(name, parent, x, y);
			Text(go);
			return Add<CustomTextMesh>(go);
		}

		static LocalizationTextMesh Loc(string name, GameObject parent, float x, float y, string id)
		{
			var go = Obj(name, parent, x, y);
			Text(go);
			return Add<LocalizationTextMesh>(go, l => l._TextID = id);
		}

		static void ToBeat(GameObject parent, out CustomTextMesh nick, out CustomTextMesh value, out Renderer avatar)
		{
			nick = Txt("ToBeatNick", parent, 2, 2);
			value = Txt("ToBeatValue", parent, 3.5f, 2);
			avatar = Add<MeshRenderer>(Obj("ToBeatAvatar", parent, 1, 2));
		}

		// A star: its lit face ("on") is a "*" where it has a text.
		static GuiStar Star(string name, GameObject parent, float x, float y, bool text = false)
		{
			var go = Obj(name, parent, x, y);
			var on = Obj(name + "Lit", go);
			if (text) Text(on).text = "*";
			else Add<MeshRenderer>(on);
			return Add<GuiStar>(go, s => s.on = on.transform);
		}

		// A world plate: its button, name, stars "N/60", scores, the stars still missing and the padlock (broken by
		// the padlock prefab when the world opens); the endless plate: the classic button and best classic score, or
		// its padlock with the world's stars until they open it.
		static MenuWorld Plate(GameObject parent, int i, MenuObject levels, PadlockExplosion padlockDest)
		{
			int n = i + 1;
			var plate = Obj("Plate" + n, parent, i * Step, 0);
			Add<AudioSource>(plate);
			var button = Btn("World" + n, plate, 0, 0.5f, ButtonType.World, levels, null, n);
			Loc("Name" + n, plate, 0, 1.5f, "ID_W" + n.ToString("d2"));
			var fx = Prefab("FxUpdate");
			var endless = Obj("PlateEndless" + n, plate, 3, 0);
			Add<Animation>(endless).clip = new AnimationClip();
			var classic = Btn("Classic" + n, endless, 0, 0.5f, ButtonType.Classic, null, "ID_M_024", n);
			var padlockEndless = Obj("PadlockEndless" + n, endless);
			return Add<MenuWorld>(plate, w =>
			{
				// The world's leaderboard button sits under its world button, whose number it takes.
				w.buttons = new[] { button, classic, Btn("Leaderboard" + n, button.gameObject, 1.5f, 0, ButtonType.Leaderboards) };
				w.plateEndless = endless; w.padlockEndless = padlockEndless;
				w.stars = Txt("Stars" + n, plate, 0, -0.5f); w.starsEndlessUnlock = Txt("StarsEndless" + n, padlockEndless, 0, -0.5f);
				w.score = Txt("Score" + n, plate, 0, -1); w.scoreClassic = Txt("ScoreClassic" + n, endless, 0, -1);
				w.starIcon = Star("StarIcon", plate, -1, -0.5f);
				w.required = Txt("Required" + n, Obj("RequiredPlate", plate, 0, -1.5f), 0, 0);
				w.padlock = Obj("Padlock" + n, plate, 0, 0.5f, -0.5f);
				Add<MeshRenderer>(w.padlock);
				// It hangs on a spring and swings as the camera slides past.
				w.padlockBody = Add<Rigidbody>(w.padlock, r => r.isKinematic = true);
				Add<SpringJoint>(w.padlock);
				Add<PadlockAnimator>(w.padlock, a => a.anchor = Vector3.up * 0.3f);
				w.padlockDestPivot = w.padlock.transform; w.padlockDestPrefab = padlockDest;
				ToBeat(plate, out w.scoreToBeatNick, out w.scoreToBeatValue, out w.scoreToBeatAvatar);
				w.fxUpdate = fx;
				w.lightColor = Color.white; w.lightIntensity = 1; w.lightRange = 20;
				w.audioClick = w.audioScoreStart = w.audioScoreUpdated = clip;
			});
		}

		// A level button: its number, three stars or the score (flipped by Scores), the speedy sticker, a lock.
		static void Level(GameObject parent, int i)
		{
			var button = Btn("Level" + (i + 1), parent, (i % 5 - 2) * 1.8f, 1 - i / 5 * 1.2f, ButtonType.Level, null, null, i + 1);
			var go = button.gameObject;
			button.lockIcon = Obj("Lock", go, 0, 0, -0.2f);
			Add<MeshRenderer>(button.lockIcon);
			var name = Obj("Level" + (i + 1) + "Name", go, 0, 0.2f);
			Text(name).text = (i + 1).ToString();
			var sticker = Obj("Speedy", go, 0.5f, 0.3f);
			Add<MeshRenderer>(sticker);
			Add<Animation>(sticker);
			var card = Obj("Card", go, 0, -0.25f);
			Add<MenuLevel>(go, l =>
			{
				l.levelName = name; l.speedySticker = sticker;
				l.score = Txt("Level" + (i + 1) + "Score", card, 0, 0);
				l.stars = new GuiStar[3];
				for (int k = 0; k < 3; k++) l.stars[k] = Star("Level" + (i + 1) + "Star" + (k + 1), card, (k - 1) * 0.3f, 0, true);
			});
		}

		// A switch: its name and an "On" or "Off" icon beside it.
		static MenuOption Option(string name, GameObject parent, float x, float y, OptionType type)
		{
			var button = Btn(name, parent, x, y, ButtonType.Option, null, "ID_M_" + name.ToUpper());
			var go = button.gameObject;
			Add<Animation>(go);
			return Add<MenuOption>(go, o =>
			{
				o.type = type; o.on = true;
				o.iconOn = Loc(name + "On", go, 1.2f, 0, "ID_M_ON").gameObject;
				o.iconOff = Loc(name + "Off", go, 1.2f, 0, "ID_M_OFF").gameObject;
			});
		}
	}
}
