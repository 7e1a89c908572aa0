// The main scene, built in code as Unity's scene file would hold it: objects, components, inspector settings.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in code. Build creates each root object with its children and components
/// and wires the cross-references and button listeners between them. Get&lt;T&gt; then searches the
/// roots that Build recorded. Every object gets a RectTransform from Go, whether or not it is UI.
/// </summary>
public static class MainScene
{
	/// <summary>
	/// Root objects in the order they were created. Go adds an object here whenever it is given no
	/// parent, and Build clears the list. Get&lt;T&gt; walks the list in this order, so an earlier
	/// root wins when two roots hold the same component type.
	/// </summary>
	static readonly List<GameObject> _roots = new List<GameObject>();

	/// <summary>
	/// These camera references are assigned only by Build and stay null until it has run. ADCamera
	/// also stays in _roots after it is reparented under the ad object, because Go recorded it as a
	/// root before the move.
	/// </summary>
	public static Camera GameCamera, BackgroundCamera, UICamera, ADCamera;

	// A component of the scene, on an active object or not (FindObjectOfType finds active ones only)
	public static T Get<T>() where T : Component
	{
		// The roots are searched in creation order, and the first component found is returned. For
		// example, Get<Camera>() finds GameCamera before BGCamera.
		foreach (GameObject r in _roots)
		{
			// The boolean test on r uses Unity's object check, so a root that has been destroyed
			// is skipped instead of throwing. The true argument includes inactive children, which
			// is what lets closed pop-ups be found.
			T c = r ? r.GetComponentInChildren<T>(true) : null;
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>
	/// Creates a named object. It becomes a root when parent is null; otherwise it is parented
	/// without keeping world position, so it takes its parent's space.
	/// </summary>
	static GameObject Go(string name, Transform parent, float w = 0f, float h = 0f, bool active = true)
	{
		GameObject g = new GameObject(name, typeof(RectTransform));
		// SetParent with false keeps local values, so a child sits at its parent's origin rather
		// than wherever it was created.
		if (parent == null) _roots.Add(g); else g.transform.SetParent(parent, false);
		// The size is applied only when w is positive, and h is read only in that case. Go(name,
		// p, 0.001f, 300f) still sets a 300-high rect, while a width of 0 leaves the default size
		// untouched.
		if (w > 0f) ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
		// Activation is set before Add<T> attaches its component. For an object made inactive
		// here, Unity does not run Awake on that component until the object first becomes active
		// in the hierarchy.
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// 1024 by 576 is the canvas size used in Build, so a panel fills the whole UI area.
	/// </summary>
	static GameObject Panel(string name, Transform parent, bool active = true) => Go(name, parent, 1024f, 576f, active);

	/// <summary>
	/// The new component sits on a fresh object with no size set. With active false, the
	/// component's Awake is deferred until something activates the object.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Go(name, parent, 0f, 0f, active).AddComponent<T>();

	static Text Label(string name, Transform parent, string text = "", bool active = true)
	{
		Text t = Add<Text>(name, parent, active);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The added Image becomes the target graphic, so the button has something to tint and to
	/// receive clicks. A click of null adds no listener, so the caller must wire one later. A text
	/// of null adds no label, while "" still adds a "Text" child with empty text.
	/// </summary>
	static Button Btn(string name, Transform parent, UnityAction click = null, string text = null, bool active = true)
	{
		Button b = Add<Button>(name, parent, active);
		b.targetGraphic = b.gameObject.AddComponent<Image>();
		if (click != null) b.onClick.AddListener(click);
		if (text != null) Label("Text", b.transform, text);
		return b;
	}

	/// <summary>
	/// Each camera is a root at x = 0, y = 0, and the given depth. For the UI camera, a size of 288
	/// is half of the 576-unit canvas height, since orthographicSize measures half the vertical
	/// extent.
	/// </summary>
	static Camera Cam(string name, float size, float z = -10f)
	{
		// Add with a null parent makes the camera a root recorded in _roots.
		Camera c = Add<Camera>(name, null);
		c.orthographicSize = size;
		c.transform.position = new Vector3(0f, 0f, z);
		return c;
	}

	/// <summary>
	/// Creates n inactive children named Check0 to Check(n-1) under the panel and stores them in
	/// the panel's _Checks in that order. The returned array is the same one the panel holds.
	/// </summary>
	static GameObject[] Checks(ItemCheckPanel p, int n)
	{
		p._Checks = new GameObject[n];
		for (int i = 0; i < n; i++) p._Checks[i] = Go("Check" + i, p.transform, 0f, 0f, false);
		return p._Checks;
	}

	static ItemCheckPanel CheckPanel(string name, Transform parent, int n)
	{
		// The panel itself starts inactive. Its component's Awake therefore waits until the panel
		// is first shown.
		ItemCheckPanel p = Add<ItemCheckPanel>(name, parent, false);
		Checks(p, n);
		return p;
	}

	// A carousel: ScrollRect + CarouselHandler over a content of a left padding, the items and a right padding
	static CarouselHandler Carousel(string name, Transform parent, int n, float itemWidth, Func<int, GameObject, CarouselItem> item)
	{
		// The view is 1024 wide, the full canvas width, and 300 high.
		GameObject g = Go(name, parent, 1024f, 300f);
		ScrollRect sr = g.AddComponent<ScrollRect>();
		CarouselHandler ch = g.AddComponent<CarouselHandler>();
		// 0.001 is just above zero, so Go's size check still applies the 300 height.
		GameObject content = Go("Content", g.transform, 0.001f, 300f);
		sr.content = (RectTransform)content.transform;
		// Each padding is half of the view width left over by one item. With itemWidth 300 this
		// gives (1024 - 300) / 2 = 362, and with 200 it gives 412.
		float pad = (1024f - itemWidth) / 2f;
		Go("PaddingLeft", content.transform, pad, 300f);
		// Items are created between the two paddings, so item i is content child i + 1. The
		// callback builds each item's content. The CarouselItem it returns is not kept here.
		for (int i = 0; i < n; i++) item(i, Go("Item" + i, content.transform, itemWidth, 300f));
		Go("PaddingRight", content.transform, pad, 300f);
		// The handler's fields are filled only after all items exist, so _ItemCount matches the
		// number of children between the paddings.
		ch._MyContent = content;
		ch._ItemCount = n;
		ch._ItemWidth = itemWidth;
		ch._LerpFactor = 0.3f;
		ch._ScrollSpeed = 1200f;
		ch._VelocityThreshold = 10f;
		// The clamp buttons are children of the carousel object, not of the content, so they do
		// not scroll with the items.
		ch._LeftClampingButton = Btn("Left", g.transform, ch.ClampTowardsLeft);
		ch._RightClampingButton = Btn("Right", g.transform, ch.ClampTowardsRight);
		return ch;
	}

	/// <summary>
	/// Gives a carousel slot an Image, a "Name" label, and the CarouselItem component. The caller
	/// sets which character or mount the item represents.
	/// </summary>
	static CarouselItem Item(GameObject g, string label)
	{
		g.AddComponent<Image>();
		Label("Name", g.transform, label);
		return g.AddComponent<CarouselItem>();
	}

	static TextPrompts.Prompts Prompt(TextMessageType type, params string[] texts) => new TextPrompts.Prompts { _Type = type, _Texts = texts };

	static TutorialMissionInfo Mission(TutorialMissionEvent type, int count, string text, string done) =>
		new TutorialMissionInfo { _Type = type, _Count = count, _MissionText = text, _MissionCompleteText = done };

	/// <summary>
	/// Builds one reminder for a given day and slot. For example, Notif(3, 2) has the title "Your
	/// day 3 reward is waiting!" and the image name "dr_notif2".
	/// </summary>
	static DailyRewardsHandler.LocalNotificationProps Notif(int day, int n) => new DailyRewardsHandler.LocalNotificationProps
	{
		_Title = "Your day " + day + " reward is waiting!",
		_Body = "Come back and play Chhota Bheem to unlock it.",
		_ImageName = "dr_notif" + n,
	};

	public static void Build()
	{
		// Only the list is emptied; objects from an earlier Build are not destroyed here. After
		// this, Get<T> searches only what this call creates.
		_roots.Clear();

		// Plug-ins' and the game's services
		GameObject sv = Go("Services", null);
		UnityBridge bridge = sv.AddComponent<UnityBridge>();
		sv.AddComponent<WSAssistant>();
		sv.AddComponent<FBHandler>();
		sv.AddComponent<FBInvitesHandler>();
		sv.AddComponent<GCMController>();
		// This component is added but starts disabled, so its Update does not run until it is
		// enabled.
		sv.AddComponent<GooglePlayGamesController>().enabled = false;
		sv.AddComponent<ThreadingUtils>();
		sv.AddComponent<InputManager>();
		sv.AddComponent<BackButtonHandler>();
		sv.AddComponent<TouchPosition>();
		sv.AddComponent<CustomAnalytics>();
		sv.AddComponent<BulavaClient>();
		sv.AddComponent<PushNotificationProxy>();
		sv.AddComponent<BootPromptUpdater>()._UpdateBootPromptsFromServer = true;
		// The bridge added above is handed over by reference. Components elsewhere in Build, such
		// as the daily rewards and the gallery, share this same instance.
		sv.AddComponent<VersionUpdateManager>()._UnityBridge = bridge;
		sv.AddComponent<LaddooController>();
		sv.AddComponent<AudioHandler>();
		sv.AddComponent<GameTerrainHandler>();
		sv.AddComponent<BobbleHeadManager>();
		sv.AddComponent<BobbleRateAppHelper>();
		NotificationHandler notification = sv.AddComponent<NotificationHandler>();
		sv.AddComponent<TransitionHandler>();
		TerrainLoader tl = sv.AddComponent<TerrainLoader>();
		tl._TutorialTerrains = Array.ConvertAll(new[] { "tut_start", "tut_thalis", "tut_jumps", "tut_word", "tut_fire", "tut_mount" },
			n => new TerrainLoader.TerrainFeature { _Name = n, _Difficulty = DifficultyLevel.Easy });
		tl._StartTerrains = new[] {
			new TerrainLoader.TerrainFeature { _Name = "start_easy", _Difficulty = DifficultyLevel.Easy },
			new TerrainLoader.TerrainFeature { _Name = "start_medium", _Difficulty = DifficultyLevel.Medium },
			new TerrainLoader.TerrainFeature { _Name = "start_hard", _Difficulty = DifficultyLevel.Hard } };
		NewStoreManager nsm = sv.AddComponent<NewStoreManager>();
		// Each entry pairs a reward with a pseudo rank. Here only the TRON_BHEEM reward is listed,
		// with rank 3.
		nsm._NonRankTrialObjects = new[] { new NonRankRewardInfo { _Reward = UnlockReward.TRON_BHEEM, _PseudoRank = 3 } };
		StoreScreenController ssc = sv.AddComponent<StoreScreenController>();
		InternetConnectionHandler ich = sv.AddComponent<InternetConnectionHandler>();
		PauseLayer pause = sv.AddComponent<PauseLayer>();
		RateAppController rate = sv.AddComponent<RateAppController>();
		LCNotificationController lc = sv.AddComponent<LCNotificationController>();
		TextPromptController tpc = sv.AddComponent<TextPromptController>();
		ScoreManager score = sv.AddComponent<ScoreManager>();

		// GameManager and the components its code finds on its own object
		GameObject gmo = Go("GameManager", null);
		GameManager gm = gmo.AddComponent<GameManager>();
		// The manager starts in the game-over state.
		gm._IsGameOver = true;
		GameOverManager gom = gmo.AddComponent<GameOverManager>();
		RankAndMissionsHandler ranks = gmo.AddComponent<RankAndMissionsHandler>();
		// Each string is "WORD:REWARD", split at the colon. For example, "DHOLU:DOG_SHIELD" gives
		// _MissionWord "DHOLU" and _Reward UnlockReward.DOG_SHIELD. Enum.Parse throws if the
		// right-hand name is not a member of UnlockReward, so a misspelt reward stops Build.
		// Fifteen ranks are listed.
		ranks._Ranks = Array.ConvertAll(new[] {
			"BHEEM:DOG_WITH_SWEATER", "CHUTKI:SWEET_CHUTKI", "RAJU:AUTO_RICKSHAW", "JAGGU:JAGGU", "KALIA:KALIA",
			"DHOLU:DOG_SHIELD", "BHOLU:RAJA_BHEEM", "INDUMATI:BUFFALO", "TUNTUN:RANI_CHUTKI", "KIRMADA:AUTO_SHIELD",
			"DHOLAKPUR:SHANDAAR_RAJU", "HIMALAYA:BUFFALO_SHIELD", "SWAMIJI:SWAMIJI", "HATHI:KINGS_CHARIOT", "MAHARAJA:ROYAL_MOUNT" },
			s => new RankAndMissionsHandler.RankInfo { _MissionWord = s.Split(':')[0], _Reward = Enum.Parse<UnlockReward>(s.Split(':')[1]) });
		TryMe tryMe = gmo.AddComponent<TryMe>();
		tryMe._TrialModeStartTerrain = "start_easy";
		gmo.AddComponent<TextPrompts>()._Prompts = new[] {
			Prompt(TextMessageType.TapToPlay, "Tap to ski!", "Tap anywhere to start"),
			Prompt(TextMessageType.Dead, "Oops! Bheem fell.", "Try again!"),
			Prompt(TextMessageType.ReviveScreen, "Revive and keep skiing?"),
			Prompt(TextMessageType.Rate_Bobble, "Loved your bobble head? Rate us!"),
			Prompt(TextMessageType.Rate_RankUp, "New rank! Rate us 5 stars!"),
			Prompt(TextMessageType.Rate_BeatFriends, "You beat your friends! Rate us!") };
		ReviveScreen revive = gmo.AddComponent<ReviveScreen>();
		RankUpScene rankUp = gmo.AddComponent<RankUpScene>();
		SettingsPanelHandler settings = gmo.AddComponent<SettingsPanelHandler>();
		gmo.AddComponent<PlayLoop>();
		// The MILESTONE profile keeps its default values. DIE sets a camera size of 20 and a slow
		// factor of 0.1.
		gm._FocusEvents = new[] {
			new GameManager.FocusEventProfile { _Event = GameManager.FocusEvent.MILESTONE },
			new GameManager.FocusEventProfile { _Event = GameManager.FocusEvent.DIE, _FocusCameraSize = 20f, _SlowGameFactor = 0.1f } };

		// Cameras
		GameCamera = Cam("GameCamera", 30f);
		// This tag makes Camera.main return this camera.
		GameCamera.gameObject.tag = "MainCamera";
		CameraZoom zoom = GameCamera.gameObject.AddComponent<CameraZoom>();
		// The default of 30 matches the orthographic size given in Cam, and zoom is bounded to the
		// range 25 to 60.
		zoom._DefaultCameraSize = 30f;
		zoom._MinCameraSize = 25f;
		zoom._MaxCameraSize = 60f;
		BackgroundCamera = Cam("BGCamera", 30f, -20f);
		// The aspect handler works from a 16:9 base with a 1280 by 720 reference size. It is given
		// 4:3 as the minimum and 2:1 as the maximum aspect.
		AspectRatioHandler aspect = BackgroundCamera.gameObject.AddComponent<AspectRatioHandler>();
		aspect._BaseAspectRatio = new Vector2(16f, 9f);
		aspect._MinAspectRatio = new Vector2(4f, 3f);
		aspect._MaxAspectRatio = new Vector2(2f, 1f);
		aspect._BaseScreenSize = new Vector2(1280f, 720f);
		aspect._BgCamera = BackgroundCamera;
		// The three cameras sit at depths -10, -20 and -100. The camera assistant receives
		// references to all three.
		UICamera = Cam("UICamera", 288f, -100f);
		CameraAssistant ca = UICamera.gameObject.AddComponent<CameraAssistant>();
		ca._GameCamera = GameCamera;
		ca._BGCamera = BackgroundCamera;
		ca._UICamera = UICamera;

		// The player: one object a character (CharacterSwitcher shows the selected one)
		GameObject pl = Go("Player", null);
		pl.AddComponent<PlayerController>();
		CharacterSwitcher cs = pl.AddComponent<CharacterSwitcher>();
		pl.AddComponent<FliesInAir>();
		pl.AddComponent<FallsOnGround>();
		pl.AddComponent<PlayerMountController>();
		PlayerEffectsHandler fx = pl.AddComponent<PlayerEffectsHandler>();
		fx._TronTrail = Go("TronTrail", pl.transform, 0f, 0f, false);
		// The array has one slot per PlayableCharacter value up to NumberOfTypes. Slot 0 is left
		// null, which CharacterSwitcher's ShowCharacter skips. Each other slot holds an object
		// named after its enum value.
		cs._Characters = new GameObject[(int)PlayableCharacter.NumberOfTypes];
		for (int i = 1; i < cs._Characters.Length; i++) cs._Characters[i] = Go(((PlayableCharacter)i).ToString(), pl.transform);
		// This relies on BOBBLE being at index 1 or higher, because slot 0 was never filled and
		// indexing it would give a null transform.
		GameObject head = Go("BobbleHead", cs._Characters[(int)PlayableCharacter.BOBBLE].transform);
		head.AddComponent<SpriteRenderer>();
		head.AddComponent<BobbleHeadReplacer>();
		gm._bheem = pl;

		// Prefabs (not in the scene's view): the character puppets the store and pop-ups instantiate
		GameObject prefabs = Go("Prefabs", null, 0f, 0f, false);
		nsm._PuppetAnimations = new[] { new NewStoreManager.PuppetAnimationInfo {
			_Character = PlayableCharacter.TRON_BHEEM, _Animation = Add<Puppet2D_GlobalControl>("TronBheemPuppet", prefabs.transform).gameObject } };

		// UI
		Transform ui = Go("Canvas", null, 1024f, 576f).transform;
		// The canvas renders through the UI camera, whose size matches the 1024 by 576 canvas.
		ui.gameObject.AddComponent<Canvas>().worldCamera = UICamera;

		// The start screen
		GameObject start = Panel("StartScreen", ui);
		start.AddComponent<CanvasGroup>();
		gm._StartScreenCanvas = start;
		Label("Title", start.transform, "Chhota Bheem Himalayan Ski");
		gm._LevelText = Label("LevelText", start.transform);
		gm._TapText = Label("TapText", start.transform);
		gm._TapToPlay = Label("TapToPlay", start.transform, "TAP TO PLAY");
		gm._Play = Btn("Play", start.transform, gm.PlayGame);
		gm._Shopping = Btn("Shop", start.transform, gm.OpenShopButtonClick, "SHOP");
		gm._RewardsButton = Btn("Rewards", start.transform, null, "REWARDS");
		gm._SocialButton = Btn("Social", start.transform, null, "INVITE");
		gm._BobbleButton = Btn("Bobble", start.transform, null, "BOBBLE");
		GameObject settingsGroup = Go("Settings", start.transform);
		settingsGroup.AddComponent<Animator>();
		gm._SettingsButtonForAnimation = settingsGroup;
		gm._SettingsButton = Btn("SettingsButton", settingsGroup.transform, gm.ShowSettingsAnimation);
		gm._SettingsPanel = Go("SettingsPanel", settingsGroup.transform);
		// Each "Off" marker starts inactive under its toggle button. The two settings toggles hold
		// these markers.
		settings._MusicOff = Go("Off", Btn("Music", gm._SettingsPanel.transform, settings.ToggleMusic).transform, 0f, 0f, false);
		settings._SFXOff = Go("Off", Btn("SFX", gm._SettingsPanel.transform, settings.ToggleSFX).transform, 0f, 0f, false);
		Btn("Feedback", gm._SettingsPanel.transform, gm.Feedback);
		Btn("Trailer", gm._SettingsPanel.transform, gm.ShowVideoTrailer);

		// The HUD of a run (GameHUDHelper hides and restores its children)
		GameObject hud = Panel("HUD", ui);
		hud.AddComponent<GameHUDHelper>();
		gm.UIElements = hud;
		GameObject missions = Go("MissionsPanel", hud.transform);
		missions.AddComponent<CanvasGroup>();
		gm._CurrentRank = Label("CurrentRank", missions.transform);
		Go("WordsList", hud.transform);
		Add<JumpButtonHandler>("JumpButton", hud.transform).gameObject.AddComponent<Image>();
		// Each click reads the current pause state and asks for its opposite, so one button both
		// pauses and resumes.
		pause._PauseButton = Btn("PauseButton", hud.transform, () => gm.PauseGame(!gm.IsGamePaused())).gameObject;
		score._ScoreText = Label("Score", hud.transform, "0");
		tpc._PromptText = Label("PromptText", hud.transform);

		// The game over screen, the revive screen, the letter-collect pop-up, the rank-up scene
		GameObject go = Panel("GameOverScreen", ui);
		CanvasGroup goCG = go.AddComponent<CanvasGroup>();
		gm._GameOverScreen = go;
		gm._GOText = Label("GOText", go.transform);
		Btn("Restart", go.transform, gom.RestartGame, "RESTART");
		Btn("Home", go.transform, gom.ShowHome, "HOME");
		Btn("Shop", go.transform, gm.OpenShoppingPanel, "SHOP");
		// The TryMe button starts hidden. Its text is "", so it still gets an empty label.
		gom._TryMeButton = Btn("TryMe", go.transform, gom.TryMeClicked, "", false);
		FBNotificationHandler fbn = Add<FBNotificationHandler>("FBNotification", go.transform);
		// The button sits inside a wrapper object, and the trailing .transform.parent.gameObject
		// stores that wrapper, not the button, in _FBLogin. The invite entry follows the same
		// pattern. Both clicks go to the shared NotificationHandler.
		fbn._FBLogin = Btn("Login", Go("FBLogin", fbn.transform).transform, notification.NotificationClicked).transform.parent.gameObject;
		fbn._FBInvite = Btn("Invite", Go("FBInvite", fbn.transform).transform, notification.NotificationClicked).transform.parent.gameObject;
		GameObject boostButton = Btn("Boost", go.transform, null, "BOOST").gameObject;

		// The revive screen, the letter-collect pop-up and the rank-up scene all start inactive,
		// so their handlers reach them through these fields.
		revive._UIElements = Panel("ReviveScreen", ui, false);
		revive._AmountText = Label("Amount", revive._UIElements.transform);
		Btn("Revive", revive._UIElements.transform, revive.ReviveClicked, "REVIVE");

		lc._LCCanvas = Panel("LetterCollectPopUp", ui, false);
		lc._WordText = Label("Word", lc._LCCanvas.transform);
		lc._ProgressText = Label("Progress", lc._LCCanvas.transform);
		Btn("Yes", lc._LCCanvas.transform, lc.YesClicked, "WATCH VIDEO");
		Btn("No", lc._LCCanvas.transform, lc.NoClicked, "NO THANKS");

		rankUp._RankUpScene = Panel("RankUpScene", ui, false);
		rankUp._RankUpScene.AddComponent<FireWorks>();
		Label("Title", rankUp._RankUpScene.transform, "RANK UP!");
		rankUp._RankText = Label("Rank", rankUp._RankUpScene.transform);
		rankUp._RankUpButton = Btn("GetThis", rankUp._RankUpScene.transform, null, "GET THIS");

		// The tutorial
		TutorialModeManager tmm = Add<TutorialModeManager>("TutorialModeManager", ui);
		GameObject tut = Panel("TutorialUI", ui);
		TutorialUIReferenceHandler tr = tut.AddComponent<TutorialUIReferenceHandler>();
		tmm._TutorialUI = tut;
		tmm._TutorialText = new[] {
			"Tap to jump!", "Collect the thalis!", "Jump over the rocks!", "Collect the letters of the word!",
			"Collect the thalis over the fire!", "Ride the dog!", "Tap again in the air to double jump!" };
		tmm._Missions = new[] {
			Mission(TutorialMissionEvent.Collect_Thalis, 5, "Collect $C thalis", "Well done!"),
			Mission(TutorialMissionEvent.Perform_Jump, 3, "Jump over $C rocks", "Great jumps!"),
			Mission(TutorialMissionEvent.Collect_Word, 5, "Collect $C letters", "Word complete!"),
			Mission(TutorialMissionEvent.Flaming_Thalis, 3, "Collect $C thalis over the fire", "You are a pro!") };
		tmm._TutorialTerrainName = Array.ConvertAll(tl._TutorialTerrains, t => t._Name);
		tmm._ReturningUsersTerrainStart = 2;
		tmm._MountSpawnDistanceFromPlayer = 40f;
		tmm._PlayerSpawnPosition = new Vector3(0f, 10f, 0f);
		tmm._BackflipCutoffAngle = 60f;
		tr._TutorialTextPanel = Go("TextPanel", tut.transform, 600f, 100f, false);
		Label("TutorialText", tr._TutorialTextPanel.transform);
		tr._TutorialFlipProgressbar = Go("FlipProgressbar", tut.transform, 0f, 0f, false);
		tr._TutorialMissionTextPanel = Label("MissionText", Go("MissionTextPanel", tut.transform, 0f, 0f, false).transform).gameObject;
		tr._TutorialPlayerDiePopup = Go("PlayerDiePopup", tut.transform, 0f, 0f, false);
		Label("Text", tr._TutorialPlayerDiePopup.transform, "Oops! Touch to try again.");
		tr._TutorialCompletePopup = Go("CompletePopup", tut.transform, 0f, 0f, false);
		Label("Text", tr._TutorialCompletePopup.transform, "Tutorial complete!");
		tr._JumpTutorialPopupPanel = Go("JumpPopup", tut.transform, 0f, 0f, false);
		tr._JumpTutorialTitleText = Label("Title", tr._JumpTutorialPopupPanel.transform);
		tr._JumpTutorialPopupUIButton = Btn("Okay", tr._JumpTutorialPopupPanel.transform, null, "OK");
		tr._Finger = Go("Finger", tut.transform, 0f, 0f, false);
		// The order of the masks matters. Index 1 is the store mask, which receives the "FREE"
		// button on the next line.
		tr._MaskedPanels = new[] { Go("RankUpMask", tut.transform, 0f, 0f, false), Go("StoreMask", tut.transform, 0f, 0f, false) };
		Btn("Free", tr._MaskedPanels[1].transform, tmm.ShopScreenBuyClicked, "FREE");
		tr._LaddooCheckPanel = CheckPanel("ThaliChecks", tut.transform, 5);
		tr._FlamesCheckPanel = CheckPanel("JumpChecks", tut.transform, 3);
		tr._WordCheckPanel = CheckPanel("WordChecks", tut.transform, 5);
		tr._FlamingThaliCheckPanel = CheckPanel("FlamingThaliChecks", tut.transform, 3);

		// The daily rewards: seven D7 characters between two paddings
		GameObject drRoot = Go("DailyRewards", ui);
		DailyRewardsHandler dr = drRoot.AddComponent<DailyRewardsHandler>();
		// This wires the start screen's Rewards button, which was created without a listener, to
		// open the daily rewards.
		gm._RewardsButton.onClick.AddListener(dr.ShowDailyRewards);
		GameObject drp = Panel("DailyRewardsPanel", drRoot.transform);
		dr._PanelRef = drp;
		dr._UnityBridgeRef = bridge;
		dr._Overlay = Go("Overlay", drp.transform, 0f, 0f, false);
		// The seven names are the day entries in order. Each name must also exist as a member of
		// both PlayableCharacter and UnlockReward, because Enum.Parse reads them as both.
		string[] d7 = { "SALMAN", "DEEPIKA", "AMITABH", "KATRINA", "SRK", "SUNNY", "RAJNI" };
		// With an item width of 300, each padding is 362. Day i + 1 is at content child i + 1.
		dr._CarouselHandler = Carousel("Carousel", drp.transform, 7, 300f, (i, g) =>
		{
			CarouselItem it = Item(g, d7[i]);
			DailyRewardInfo info = g.AddComponent<DailyRewardInfo>();
			info._Character = Enum.Parse<PlayableCharacter>(d7[i]);
			info._UnlockReward = Enum.Parse<UnlockReward>(d7[i]);
			it._RepresentedPlayableCharacter = info._Character;
			info._TextDescription = "Day " + (i + 1) + ": play as " + d7[i];
			info._Glow = Go("Glow", g.transform, 0f, 0f, false);
			info._Check = Go("Check", g.transform, 0f, 0f, false);
			info._Lock = Go("Lock", g.transform, 0f, 0f, false);
			info._Coupon = Go("Coupon", g.transform, 0f, 0f, false);
			info._CouponEnabled = Go("CouponEnabled", info._Coupon.transform);
			// Only the seventh day, where i is 6, gets coupon data; the other days leave these
			// fields unset.
			if (i == 6)
			{
				info._CouponURL = "https://coupons.example/bheem";
				info._CouponName = "BheemCoupon";
			}
			return it;
		});
		dr._CarouselHandler.gameObject.AddComponent<DailyRewardsCarouselHandler>();
		dr._DescTextRef = Label("Desc", Go("DescPanel", drp.transform).transform);
		dr._BtnHome = Btn("Home", drp.transform, dr.ShowHomeScreen, "HOME");
		dr._BtnPlay = Btn("Play", drp.transform, dr.OnPlayClicked, "PLAY");
		dr._BtnTry = Btn("Try", drp.transform, dr.OnTryClicked, "TRY");
		// TRY LATER is wired to the same handler as PLAY.
		dr._BtnTryLater = Btn("TryLater", drp.transform, dr.OnPlayClicked, "TRY LATER");
		dr._BtnUnlock = Btn("Unlock", drp.transform, dr.AnalyticeForLockedButton, "");
		dr._BtnClaimCoupon = Btn("ClaimCoupon", drp.transform, dr.OnCouponClicked, "CLAIM COUPON");
		// Both coupon buttons call the same handler, and the enable-internet label starts hidden.
		dr._BtnClaimCouponNoInternet = Btn("ClaimCouponNoInternet", drp.transform, dr.OnCouponClicked, "CLAIM COUPON");
		dr._TxtEnableInternet = Label("EnableInternet", drp.transform, "Turn on the internet to claim", false);
		dr._PanelD0Text = Go("D0Text", drp.transform);
		dr._PanelD8Text = Go("D8Text", drp.transform);
		// There is one entry per day, each with three reminders. Day d gets Notif(d, 1), Notif(d,
		// 2) and Notif(d, 3).
		dr._NotificationProps = new DailyRewardsHandler.DailyNotificationProps[7];
		for (int i = 0; i < 7; i++)
			dr._NotificationProps[i] = new DailyRewardsHandler.DailyNotificationProps { _First = Notif(i + 1, 1), _Second = Notif(i + 1, 2), _Third = Notif(i + 1, 3) };

		// The store: characters and mounts carousels
		GameObject store = Panel("StoreScreen", ui, false);
		CanvasGroup storeCG = store.AddComponent<CanvasGroup>();
		ssc._StoreScreen = store;
		// Every character the player can select (the store opens on the selected one)
		PlayableCharacter[] chars = new PlayableCharacter[(int)PlayableCharacter.NumberOfTypes - 1];
		for (int i = 0; i < chars.Length; i++) chars[i] = (PlayableCharacter)(i + 1);
		// With an item width of 200, each padding is (1024 - 200) / 2 = 412. The carousel's object
		// also receives the character-specific handler.
		ssc._CharactersCarousel = Carousel("CharacterCarousel", store.transform, chars.Length, 200f, (i, g) =>
		{
			CarouselItem it = Item(g, chars[i].ToString());
			it._RepresentedPlayableCharacter = chars[i];
			return it;
		}).gameObject.AddComponent<CarouselCharacterHandler>();
		(MountType, MountUpgradeType)[] mounts = { (MountType.Dog, MountUpgradeType.None), (MountType.Dog, MountUpgradeType.Shield),
			(MountType.Rickshaw, MountUpgradeType.None), (MountType.Rickshaw, MountUpgradeType.Shield), (MountType.Buffalo, MountUpgradeType.None),
			(MountType.Buffalo, MountUpgradeType.Shield), (MountType.Elephant, MountUpgradeType.None), (MountType.Elephant, MountUpgradeType.Shield) };
		// There are eight mounts, each of the four types in a plain version and a Shield version,
		// in that order.
		ssc._MountsCarousel = Carousel("MountCarousel", store.transform, mounts.Length, 200f, (i, g) =>
		{
			CarouselItem it = Item(g, mounts[i].Item1 + " " + mounts[i].Item2);
			it._RepresentedMountType = mounts[i].Item1;
			it._RepresentedMountUpgradeType = mounts[i].Item2;
			return it;
		}).gameObject.AddComponent<CarouselMountsHandler>();
		ssc._TryCharacterButton = Btn("TryCharacter", store.transform, ssc.TryCharacterClicked, "TRY", false).gameObject;
		ssc._TryMountButton = Btn("TryMount", store.transform, ssc.TryMountClicked, "TRY", false).gameObject;
		// Both buttons close the store first and then hand over to the GameManager.
		Btn("Home", store.transform, () => { ssc.CloseStoreScreen(); gm.ShowHomeFromStoreScreen(); }, "HOME");
		Btn("Play", store.transform, () => { ssc.CloseStoreScreen(); gm.PlayFromShopping(); }, "PLAY");

		// The coin bank (three packs) and the boost bank
		CoinBank bank = Add<CoinBank>("CoinBank", ui);
		bank._CoinBank = Panel("CoinBankPanel", bank.transform, false);
		bank._CoinBankCG = bank._CoinBank.AddComponent<CanvasGroup>();
		bank._LaddoosPresent = Label("LaddoosPresent", bank._CoinBank.transform);
		// Each pack is a tuple of name, laddoo count and cost. For example, pack 2 gives 5000
		// laddoos for 40.
		var packs = new[] { ("Handful of Laddoos", 1000, 10f), ("Box of Laddoos", 5000, 40f), ("Cart of Laddoos", 15000, 100f) };
		bank._CoinBankObjects = new CoinBank.CoinBankObjects[3];
		for (int i = 0; i < 3; i++)
		{
			// set is declared inside the loop body, so each iteration's click lambda captures its
			// own coin set and BuyClicked receives the set that was tapped.
			GameObject set = Go("CoinSet" + (i + 1), bank._CoinBank.transform);
			set.AddComponent<Image>();
			CostHolder cost = set.AddComponent<CostHolder>();
			cost._laddoos = packs[i].Item2;
			cost._cost = packs[i].Item3;
			// The SKU ids are laddoo_pack_1 to laddoo_pack_3, following the pack order.
			cost._skuID = "laddoo_pack_" + (i + 1);
			Btn("Button", set.transform, () => bank.BuyClicked(set), "");
			Label("CoinBankText", set.transform);
			bank._CoinBankObjects[i] = new CoinBank.CoinBankObjects { _name = packs[i].Item1, _Laddoo = packs[i].Item2, _cost = packs[i].Item3, _CoinSet = set };
		}
		bank._CoinSet1 = bank._CoinBankObjects[0]._CoinSet;
		bank._CoinSet2 = bank._CoinBankObjects[1]._CoinSet;
		bank._CoinSet3 = bank._CoinBankObjects[2]._CoinSet;
		bank._StoreCG = storeCG;
		bank._GameOverCG = goCG;
		Btn("Close", bank._CoinBank.transform, () => bank._CoinBank.SetActive(false));
		// This button is on the store screen. It activates the bank before calling Initialize.
		Btn("CoinBank", store.transform, () => { bank._CoinBank.SetActive(true); bank.Initialize(); }, "+");

		Boostbank boost = Add<Boostbank>("BoostBank", ui);
		boost._BoostAmount = 1;
		boost._BoostCost = 500;
		boost._BoostPanel = Panel("BoostPanel", boost.transform, false);
		// The boost panel's canvas group goes to the coin bank, not to the boost bank. It can only
		// be assigned here, after the boost panel exists.
		bank._BoostBankCG = boost._BoostPanel.AddComponent<CanvasGroup>();
		boost._BoostAmountText = Label("Amount", boost._BoostPanel.transform);
		boost._BoostCostText = Label("Cost", boost._BoostPanel.transform);
		boost._TotalBoostAvailable = Label("Total", boost._BoostPanel.transform);
		Btn("Buy", boost._BoostPanel.transform, boost.BuyBoostClicked, "BUY");
		boost._BuyMoreLaddoosPanel = Panel("BuyMoreLaddoosPopUp", boost.transform, false);
		boost._BuyMoreLaddoos = Label("Price", boost._BuyMoreLaddoosPanel.transform);
		boost._NumLaddoosPopUp = Label("Laddoos", boost._BuyMoreLaddoosPanel.transform);
		boost._BuyMoreLaddoosButton = Btn("BuyButton", boost._BuyMoreLaddoosPanel.transform, null, "BUY");
		// _BuyButton and _BuyMoreLaddoosButton refer to the same object.
		boost._BuyButton = boost._BuyMoreLaddoosButton.gameObject;
		Btn("Close", boost._BuyMoreLaddoosPanel.transform, boost.ClosePopUpPanel);
		boostButton.GetComponent<Button>().onClick.AddListener(() => { boost._BoostPanel.SetActive(true); boost.Initialize(); gom.EnableWholeLayer(false); });

		// Bobble heads: the selfie and gallery screens (their pictures seen turned, as the portrait camera gives them) and the end screen
		MainBobbleScript bobble = Add<MainBobbleScript>("BobbleScreens", ui);
		GameObject selfie = Panel("SelfieScreen", bobble.transform, false);
		SelfieHelper sh = selfie.AddComponent<SelfieHelper>();
		sh._WebCamTarget = Add<RawImage>("WebCamTarget", selfie.transform);
		sh._CropRef = (RectTransform)Go("CropFrame", selfie.transform, 320f, 256f).transform;
		sh._CropRef.localRotation = Quaternion.Euler(0f, 0f, 90f);
		sh._SelfieButton = Btn("TakeSelfie", selfie.transform, sh.onClick);
		sh._GalleryButton = Btn("Gallery", selfie.transform, bobble.ShowGallery);
		HairSelectorForBobble hair = selfie.AddComponent<HairSelectorForBobble>();
		hair.AdmiKeBaal = Add<Image>("MaleHair", selfie.transform);
		// The female hair starts hidden and the male hair is shown. Each gender button updates
		// both the hair and the selfie helper.
		hair.AuratKeBaal = Add<Image>("FemaleHair", selfie.transform, false);
		hair.MaleButton = Btn("Male", selfie.transform, () => { hair.SelectMale(); sh.SetGenderToMale(); });
		hair.FemaleButton = Btn("Female", selfie.transform, () => { hair.SelectFemale(); sh.SetGenderToFemale(); });
		gm._BobbleButton.onClick.AddListener(bobble.ShowBobbleScreens);

		GameObject gallery = Panel("GalleryScreen", bobble.transform, false);
		GalleryHelper gh = gallery.AddComponent<GalleryHelper>();
		gh._UnityBridge = bridge;
		gh._ScaleMin = 0.5f;
		gh._ScaleMax = 2f;
		GameObject holder = Go("PictureHolder", gallery.transform);
		// The holder is turned by 90 degrees, so the picture inside it is shown turned as well.
		// Moving and scaling work on the child, within a scale range of 0.5 to 2.
		holder.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		gh._GalleryPicTarget = Add<RawImage>("GalleryPicture", holder.transform);
		gh._GalleryPicTarget.gameObject.AddComponent<MoveWithMouse>();
		gh._CropRef = (RectTransform)Go("CropFrame", gallery.transform, 256f, 320f).transform;
		gh._EnlargeInGallery = Add<HoldableButton>("Enlarge", gallery.transform);
		gh._ReduceInGallery = Add<HoldableButton>("Reduce", gallery.transform);
		gh._RotateLeft = Add<HoldableButton>("RotateLeft", gallery.transform);
		gh._RotateRight = Add<HoldableButton>("RotateRight", gallery.transform);
		Btn("Snap", gallery.transform, gh.onClick);
		Btn("Male", gallery.transform, gh.SetGenderToMale);
		Btn("Female", gallery.transform, gh.SetGenderToFemale);

		GameObject bobbleEnd = Panel("BobbleEndScreen", bobble.transform, false);
		BobblePrefabChooser chooser = Add<BobblePrefabChooser>("MainBobble", bobbleEnd.transform);
		// The male body starts hidden and the female body is shown. Both get a Head image with
		// BobbleHeadReplacer on the next line.
		chooser._Male = Go("Male", chooser.transform, 0f, 0f, false);
		chooser._Female = Go("Female", chooser.transform);
		foreach (GameObject body in new[] { chooser._Male, chooser._Female }) Add<Image>("Head", body.transform).gameObject.AddComponent<BobbleHeadReplacer>();
		Btn("Ok", bobbleEnd.transform, bobble.CloseEndScreen, "OK");
		bobble._SelfieHelper = sh;
		bobble._GalleryHelper = gh;
		bobble._BobblePrefabChooser = chooser;
		bobble._EndScreen = bobbleEnd;

		// Facebook pop-ups
		FBPopUpController fb = Add<FBPopUpController>("FBPopUps", ui);
		// This wires the start screen's INVITE button.
		gm._SocialButton.onClick.AddListener(fb.ShowFBPopUpFromMainScreen);
		fb._LoginPopUp = Panel("LoginPopUp", fb.transform, false);
		Btn("Login", fb._LoginPopUp.transform, fb.LogInToFB, "LOGIN");
		Btn("Close", fb._LoginPopUp.transform, fb.CloseLoginPopUp);
		fb._AnimatedPuppet = Go("AnimatedPuppet", fb._LoginPopUp.transform);
		fb._InvitePopUp = Panel("InvitePopUp", fb.transform, false);
		Btn("Invite", fb._InvitePopUp.transform, fb.InviteFriends, "INVITE");
		Btn("Close", fb._InvitePopUp.transform, fb.CloseInvitePopUp);
		fb._LoadingOverlay = Panel("LoadingOverlay", fb.transform, false);
		fb._LoginSuccessPopUp = Panel("LoginSuccessPopUp", fb.transform, false);
		fb._SwamijiImage = Go("RoboBheem", fb._LoginSuccessPopUp.transform, 0f, 0f, false);
		// The Ok button has the text "OK", so Btn created a label, and the search with true finds
		// it even while the pop-up is inactive.
		fb._ButtonText = Btn("Ok", fb._LoginSuccessPopUp.transform, fb.CloseLoginSuccessPopUp, "OK").GetComponentInChildren<Text>(true);
		fb._LoginFailedPopUp = Panel("LoginFailedPopUp", fb.transform, false);
		Label("Text", fb._LoginFailedPopUp.transform, "Login failed");
		Btn("Close", fb._LoginFailedPopUp.transform, fb.CloseLoginFailedPopUp);

		// Other pop-ups: rate, no internet, quit
		rate._RatePopUp = Panel("RatePopUp", ui, false);
		rate._RateText = Label("Text", rate._RatePopUp.transform);
		Btn("Rate", rate._RatePopUp.transform, rate.RateClicked, "RATE");
		Btn("Later", rate._RatePopUp.transform, rate.CloseClicked, "LATER");
		ich._NoInternetPopUp = Panel("NoInternetPopUp", ui, false);
		Label("Text", ich._NoInternetPopUp.transform, "No internet connection");
		Btn("Close", ich._NoInternetPopUp.transform, ich.ClosePopUp);
		ClosePopUpHanlder quit = Add<ClosePopUpHanlder>("QuitHandler", ui);
		quit._ClosePopUp = Panel("QuitPopUp", quit.transform, false);
		Label("Text", quit._ClosePopUp.transform, "Do you want to quit?");
		Btn("Yes", quit._ClosePopUp.transform, quit.QuitGame, "YES");
		Btn("No", quit._ClosePopUp.transform, quit.DontQuitGame, "NO");

		// The Vector AD space: its own camera and canvas; the bundle's ad is placed in the space
		VectorADHandler ad = Add<VectorADHandler>("VectorAD", null);
		ad._ADBundlePath = "vectorad";
		// Only the game and background cameras are listed; the UI camera is not.
		ad._CameraReferences = new[] { GameCamera, BackgroundCamera };
		ad._ADSpaceRef = Go("ADSpace", ad.transform, 0f, 0f, false);
		ad._ADSpaceRef.layer = 8;
		ad._ADCanvasRef = Panel("ADCanvas", ad.transform, false);
		ad._ADCanvasRef.AddComponent<VectorADTimeoutFlag>();
		// The close button starts hidden, with "X" as its text.
		ad._BtnCloseRef = Btn("Close", ad._ADCanvasRef.transform, ad.OnCloseClicked, "X", false).gameObject;
		Btn("Install", ad._ADCanvasRef.transform, () => VectorADHandler.GoToADLink("https://play.google.com/store/apps/details?id=com.example.ad"), "INSTALL");
		ADCamera = Cam("ADCamera", 288f, -50f);
		// The true argument keeps the world position, so the camera stays at z = -50 under its new
		// parent. It remains in _roots and is deactivated until the ad needs it.
		ADCamera.transform.SetParent(ad.transform, true);
		ADCamera.gameObject.SetActive(false);
		ad._ADCameraRef = ADCamera;
	}
}
