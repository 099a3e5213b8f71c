// The "GUI" scene, loaded additively over a world: the in-game MenuManager, its camera and menus side by
// side (main, success, failed, classic, tutorial, shop, congratulations; pause over main, as resuming leaves the
// camera where it is), their buttons and texts.
using UnityEngine;
using static Player.WorldScene;

namespace Player
{
	public static class GuiScene
	{
		static GameObject G(string name, GameObject parent, float x = 0, float y = 0)
		{
			GameObject go = Kit.Obj(name, parent, x, y, 0);
			go.layer = Gui;
			return go;
		}
		static CustomTextMesh Text(string name, GameObject parent, float x = 0, float y = 0)
		{
			GameObject go = G(name, parent, x, y);
			Kit.Add<TextMesh>(go);
			return Kit.Add<CustomTextMesh>(go);
		}
		static MenuButton Button(string name, MenuObject menu, ButtonType type, float x, float y, MenuObject activate = null)
		{
			GameObject go = G(name, menu.gameObject, x, y);
			Kit.Add<BoxCollider>(go, c => c.size = new Vector3(2.5f, 1.2f, 0.5f));
			return Kit.Add<MenuButton>(go, b => { b.buttonType = type; b.activateMenu = activate; });
		}
		static MenuObject Menu(GameObject root, string name, MenuType type, int slot, string tag, MenuObject previous)
		{
			GameObject go = G(name, root, slot * 30);
			if (tag != null) go.tag = tag;
			return Kit.Add<MenuObject>(go, m => {
				m.menuType = type;
				m.previousMenu = previous ? previous.gameObject : null;
			});
		}
		// A text whose centre the code reads (its renderer's bounds).
		static CustomTextMesh Shown(CustomTextMesh t)
		{
			Kit.Add<MeshRenderer>(t.gameObject);
			return t;
		}
		static Animation Anim(GameObject go, params string[] clips)
		{
			Animation a = Kit.Add<Animation>(go);
			foreach (string c in clips) a.AddClip(new AnimationClip { name = c }, c);
			return a;
		}

		public static void Build()
		{
			GameObject root = G("GUI", null, 1000);
			GameObject cam = G("GuiCamera", root);
			cam.transform.localPosition = new Vector3(0, 0, -10);
			Kit.Add<Camera>(cam, c => { c.cullingMask = 1 << Gui | 1 << Plates | 1 << Chain; c.depth = 5; c.clearFlags = CameraClearFlags.Depth; });

			MenuObject main = Menu(root, "GuiMain", MenuType.GUIMain, 0, null, null);
			MenuObject pause = Menu(root, "PauseMenu", MenuType.GUIPause, 0, null, main);
			MenuObject success = Menu(root, "SuccessMenu", MenuType.GUISuccess, 2, "success", main);
			MenuObject failed = Menu(root, "FailedMenu", MenuType.GUIFailed, 3, "failed", main);
			MenuObject classic = Menu(root, "ClassicMenu", MenuType.GUISuccess, 4, "classic", main);
			MenuObject tutorial = Menu(root, "TutorialMenu", MenuType.GUITutorial, 5, "tutorial", main);
			MenuObject shop = Menu(root, "ShopMenu", MenuType.GUIBalls, 6, null, main);
			MenuObject congratulations = Menu(root, "CongratulationsMenu", MenuType.GUIUnlocked, 7, null, main);

			// In play: the pause button and the score panels (classic mode shows them).
			main.backButton = Button("Pause", main, ButtonType.Pause, -9, 5, pause);
			MenuButton shopButton = Button("Shop", main, ButtonType.Pause, -6, 5, shop);
			GameObject scorePanel = G("ScorePanel", main.gameObject, 7, 5);
			GameObject scorePivot = G("ScorePivot", scorePanel);
			GameObject toBeat = G("ScoreToBeat", main.gameObject, 7, 3);
			pause.backButton = Button("Resume", pause, ButtonType.Back, 0, 2);
			// The pause plate pops up with Pause (MenuButton.Show) and goes with the pause menu's buttons (Hide).
			GameObject pausePop = G("PausePop", pause.gameObject);
			Kit.Add<MeshRenderer>(pausePop);
			Kit.Add<ButtonPop>(pausePop);
			main.backButton.pivot = pause.backButton.pivot = pausePop;
			Button("PauseRestart", pause, ButtonType.Restart, 0, 0).pivot = pausePop;
			Button("PauseQuit", pause, ButtonType.Quit, 0, -2).pivot = pausePop;

			// The success screen: the counted score, bonuses, stars and hiscore on a plate; next, restart, quit.
			GameObject plate = G("SuccessPlate", success.gameObject);
			Kit.Add<Rigidbody>(plate, r => r.isKinematic = true);
			GuiStar[] stars = new GuiStar[3];
			// The particles a lit star pops (the quality's summary particles).
			GameObject starFx = Fx("StarFx", typeof(ParticleSystem));
			for (int i = 0; i < 3; i++)
			{
				GameObject star = G("Star" + (i + 1), plate, i * 2 - 2, 3), lit = G(star.name + "Lit", star);
				Kit.Add<TextMesh>(lit).text = "*";
				stars[i] = Kit.Add<GuiStar>(star, g => { g.fx = starFx; g.on = lit.transform; g.off = G(star.name + "Unlit", star).transform; });
			}
			GameObject community = G("Community", success.gameObject, 6, 0);
			Kit.Add<AudioSource>(success.gameObject, a => a.playOnAwake = false);
			Kit.Add<GuiSuccess>(success.gameObject, s => {
				s.levelNumberText = Text("LevelNumber", plate, 0, 4.5f);
				s.levelScoreText = Text("LevelScore", G("LevelScoreRow", plate, 0, 1.5f));
				s.ballsBonusText = Text("BallsBonus", G("BallsBonusRow", plate, 0, 0.8f));
				s.timeBonusText = Text("TimeBonus", G("TimeBonusRow", plate, 0, 0.1f));
				s.totalScoreText = Text("TotalScore", plate, 0, -0.8f);
				s.hiscoreText = Text("Hiscore", plate, 0, -1.5f);
				s.perfectIcon = G("Speedy", plate, 3, 1.5f);
				s.hiscoreIcon = G("NewHiscore", plate, 3, -1.5f);
				s.stars = stars;
				s.mainPlateBody = plate.GetComponent<Rigidbody>();
				s.slideAnimation = Anim(G("SuccessSlide", success.gameObject), "Slide_Success_out");
				s.slideCommunityAnimation = Anim(G("CommunitySlide", community), "Slide_Community_new_out");
				s.audioStars = new[] { Clip(), Clip(), Clip() };
				s.audioFinish = Clip(); s.audioPerfect = Clip(); s.audioNewHiscore = Clip();
			});
			Button("Next", success, ButtonType.Next, 3, -3.5f);
			Button("SuccessRestart", success, ButtonType.Restart, 0, -3.5f);
			Button("SuccessQuit", success, ButtonType.Quit, -3, -3.5f);

			GameObject failedPlate = G("FailedPlate", failed.gameObject);
			Anim(failedPlate);
			Kit.Add<GuiFailed>(failed.gameObject, f => f.plate = failedPlate);
			Button("FailedRestart", failed, ButtonType.Restart, 1.5f, -3);
			Button("FailedQuit", failed, ButtonType.Quit, -1.5f, -3);

			// The classic result: the run's score counted up, the best score, the rival to beat; restart or quit.
			GameObject classicPlate = G("ClassicPlate", classic.gameObject), rival = G("ClassicToBeat", classicPlate, 0, -1.5f);
			Kit.Add<AudioSource>(classic.gameObject, a => a.playOnAwake = false);
			Kit.Add<GuiClassicFinished>(classic.gameObject, c => {
				c.totalScoreText = Shown(Text("ClassicScore", classicPlate, 0, 2));
				c.bestScoreText = Shown(Text("ClassicBest", classicPlate, 0, 0.5f));
				c.toBeatNameText = Text("ClassicToBeatNick", rival);
				c.toBeatScoreText = Text("ClassicToBeatValue", rival, 2, 0);
				c.scoreToBeatAvatar = Kit.Add<MeshRenderer>(G("ClassicToBeatAvatar", rival, -2, 0));
				c.hiscoreIcon = G("ClassicNewBest", classicPlate, 3, 0.5f);
				c.bestScoreFx = Kit.Prefab("BestScoreFx");
				c.slideAnimation = Anim(G("ClassicSlide", classic.gameObject), "Slide_Success_out");
				c.slideChallengeAnimation = Anim(G("ChallengeSlide", classic.gameObject));
				c.audioClick = Clip(); c.audioFinish = Clip(); c.audioNewHiscore = Clip();
			});
			Button("ClassicRestart", classic, ButtonType.Restart, 1.5f, -3.5f);
			Button("ClassicQuit", classic, ButtonType.Quit, -1.5f, -3.5f);

			// The tutorial: its picture on a plate, the sliding pivot GuiTutorial shows; closing returns to play.
			GameObject tutorialPivot = G("TutorialPivot", tutorial.gameObject), tutorialPlate = G("TutorialPlate", tutorialPivot);
			Anim(tutorialPivot);
			Kit.Add<GuiTogglePlate>(tutorialPivot);
			Kit.Add<MeshRenderer>(tutorialPlate);
			Kit.Add<GuiTutorial>(tutorial.gameObject, t => { t.plate = tutorialPlate; t.pivot = tutorialPivot; });
			tutorial.backButton = Button("TutorialClose", tutorial, ButtonType.Back, 0, -4, main);

			// The shop: GuiBalls brings its balls round when it opens, each a button (its "ball" spins) with its price.
			// The powerups (the perfect, bomb and magnet balls) are intValue 1-3.
			string[] offers = { "UpgradeBall", "SkipLevel", "Powerup", "PowerupBomb", "PowerupMagnet" }, prices = { "500", "50", "100", "100", "100" };
			Transform[] balls = new Transform[5];
			for (int i = 0; i < 5; i++)
			{
				MenuButton offer = Button(offers[i], shop, ButtonType.UpgradeBall + Mathf.Min(i, 2), 0, 0);
				offer.intValue = Mathf.Max(i - 1, 1);
				Kit.Add<Rigidbody>(offer.gameObject);
				G("ball", offer.gameObject);
				Text(offers[i] + "Price", offer.gameObject, 0, -1).GetComponent<TextMesh>().text = prices[i];
				balls[i] = offer.transform;
			}
			Kit.Add<GuiBalls>(shop.gameObject, b => b.balls = balls);
			// The shop button shows its sliding plate; the close button hides it, and the slide-out ends in
			// GuiTogglePlate.Back: back to play.
			GameObject shopPlate = G("ShopPlate", shop.gameObject);
			var slideOut = new AnimationClip { name = "slideOut" };
			slideOut.events = new[] { new AnimationEvent { functionName = "Back", time = slideOut.length } };
			Anim(shopPlate);
			Kit.Add<GuiTogglePlate>(shopPlate, t => { t.slideIn = new AnimationClip { name = "slideIn" }; t.slideOut = slideOut; });
			shop.pivots = new[] { shopPlate };
			shop.backButton = Button("ShopClose", shop, ButtonType.Hide, 0, -4);
			shop.backButton.pivot = shopButton.pivot = shopPlate;

			// The unlock screen: a world or the coming-soon world unlocked or, in the free version, the full
			// version offered (its text and buy button); back goes on.
			GameObject pivot = G("UnlockedPivot", congratulations.gameObject), buyFull = G("UnlockedBuyFull", pivot), soon = G("UnlockedComingSoon", pivot);
			Anim(pivot);
			GameObject fullText = G("BuyFullText", buyFull, 0, 2);
			Kit.Add<MeshRenderer>(fullText);
			Kit.Add<TextMesh>(fullText);
			Kit.Add<LocalizationTextMesh>(fullText, l => l._TextID = "ID_M_FULLTEXT");
			GameObject getFull = G("GetFull", buyFull, 0, -1);
			Kit.Add<BoxCollider>(getFull, c => c.size = new Vector3(2.5f, 1.2f, 0.5f));
			Kit.Add<MenuButton>(getFull, b => b.buttonType = ButtonType.GetFull);
			Button("UnlockedBack", congratulations, ButtonType.Back, -3, -3);
			Kit.Add<GuiCongratulations>(congratulations.gameObject, c => {
				c.pivot = pivot; c.unlockBuyFull = buyFull; c.unlockComingSoon = soon;
				c.unlockWorld = G("UnlockedWorld", pivot); c.unlockEndless = G("UnlockedEndless", pivot);
				c.unlockWorldNameText = Kit.Add<TextMesh>(G("UnlockedWorldName", c.unlockWorld));
				c.worldIcon = Kit.Add<MeshRenderer>(G("WorldIcon", c.unlockWorld)); c.comingSoonIcon = Kit.Add<MeshRenderer>(G("ComingSoonIcon", soon));
				c.buyFullIconL = Kit.Add<MeshRenderer>(G("BuyFullL", buyFull)); c.buyFullIconR = Kit.Add<MeshRenderer>(G("BuyFullR", buyFull));
			});
			buyFull.SetActive(false);
			soon.SetActive(false);

			GameObject touchFX = Kit.Prefab("TouchFX");
			Kit.Add<ParticleSystem>(touchFX);
			Kit.Add<AudioSource>(Kit.Obj("flare", touchFX));
			GameObject shadow = G("MenuShadowProjector", root);
			shadow.SetActive(false);
			Kit.Add<AudioSource>(root, a => a.playOnAwake = false);
			Kit.Add<MenuManager>(root, m => {
				m.guiCamera = cam; m.currentMenu = m.mainMenu = main; m.ballSelector = shop; m.congratulationsMenu = congratulations;
				m.touchFX = Kit.Add<TouchFX>(touchFX);
				m.scoreText = Text("Score", scorePivot); m.scoreTextGlow = Text("ScoreGlow", scorePivot);
				m.scoreToBeatPivot = toBeat;
				m.scoreToBeatNick = Text("ScoreToBeatNick", toBeat); m.scoreToBeatValue = Text("ScoreToBeatValue", toBeat);
				m.scoreMyBest = Text("ScoreMyBest", toBeat);
				m.scoreMultiplierText = Kit.Add<TextMesh>(G("Multiplier", scorePanel, 0, -1));
				m.scoreToBeatAvatar = Kit.Add<MeshRenderer>(G("ScoreToBeatAvatar", toBeat));
				m.menuShadowProjector = shadow;
				m.pressedSfx = Clip(); m.lockedSfx = Clip(); m.swapScreenSfx = Clip();
			});
		}
	}
}
