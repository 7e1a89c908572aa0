/*
 * Drives the main scene's game flow: the start screen, runs, game over with its revive and letter
 * pop-ups, trial offers, the camera, settings, projectile mode, aspect helpers, session counts and
 * the choice of upsell reward. Load first resets static back-button flags and the tutorial
 * game-over override, and after the scene loads it zeroes the laddoo count. These values are
 * statics, so they would otherwise carry from one test to the next. The tests then send input
 * through Click and Play, end runs through Die, and read saved counters with Pref, which goes
 * through ZPlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's flow from the start screen through runs, game over, trial modes, cameras and settings.
public class GameFlowTests
{
	// rank < 0: a first install (tutorial); else a returning player at that rank, on its mission's word
	static GameManager Load(int rank = -1, Action before = null)
	{
		// These flags are static and would keep a previous test's open screen across the scene
		// load.
		BackButtonHandler.IsGameOverScreenActive = BackButtonHandler.IsShoppingScreenActive = false;
		BackButtonHandler.IsBobbleTheEndScreenActive = BackButtonHandler.IsBobbleDosAndDontsScreenActive = false;
		// This clears the callback that GameOverChoosesScreenByRules sets to replace the normal
		// game over.
		GameManager.SetGameOverOverrideForTutorial(null);
		Scene.Load(() =>
		{
			// A negative rank writes nothing, which leaves the first-install state in place. The
			// mission word is set from the same number as the rank, so the two stay in step.
			if (rank >= 0)
			{
				PlayerPrefs.SetInt("TUTORIAL_SHOWN", 2);
				RankAndMissionsHandler.HardSetPlayerRank(rank);
				RankAndMissionsHandler.HardSetMissionWord(rank);
			}
			// before runs after the rank setup, so it can change values such as mission progress
			// or reward keys.
			if (before != null) before();
		}, 30);
		// Totals start at zero, so a run that adds 7 laddoos gives a total of exactly 7.
		LaddooController.ResetLadoos();
		return GameManager.Instance;
	}

	/// <summary>
	/// The click sends a null event. The two frames let the listeners' effects show up before the
	/// caller asserts.
	/// </summary>
	static void Click(Button b) { b.OnPointerClick(null); EngineHost.RunFrames(2); }
	/// <summary>
	/// Transform.Find returns null for a missing name, so a missing child throws here instead of
	/// being skipped.
	/// </summary>
	static void Click(GameObject screen, string name) => Click(screen.transform.Find(name).GetComponent<Button>());
	static void Play(GameManager gm) { Click(gm._Play); EngineHost.RunFrames(30); }
	static void Die(GameManager gm) { gm.GameOver(); EngineHost.RunSeconds(5.5f); }   // not revived in time: the game over screen
	static int Pref(string key) => ZPlayerPrefs.GetInt(key);

	[Fact]
	public void StartShowsStartScreenWithRankAndTutorialButtons()
	{
		GameManager gm = Load();
		Button[] hidden = { gm._Shopping, gm._BobbleButton, gm._SocialButton, gm._RewardsButton, gm._SettingsButton };
		Assert.True(gm._StartScreenCanvas.activeSelf);
		Assert.Equal(GameState.IN_START, gm._GameState);
		// The level text shows the rank plus one: "1" for a first install and "4" at rank 3.
		Assert.Equal("1", gm._LevelText.text);
		Assert.Contains(gm._TapText.text, new[] { "Tap to ski!", "Tap anywhere to start" });
		Assert.All(hidden, b => Assert.False(b.gameObject.activeSelf));

		gm = Load(3);
		hidden = new[] { gm._Shopping, gm._BobbleButton, gm._SocialButton, gm._RewardsButton, gm._SettingsButton };
		Assert.Equal("4", gm._LevelText.text);
		Assert.All(hidden, b => Assert.True(b.gameObject.activeSelf));
		Scene.NoExceptions();
	}

	[Fact]
	public void PlayStartsRunAfterFirstPlayActions()
	{
		// a player who claimed the last daily reward: the daily rewards' first-play action selects Barfila again
		GameManager gm = Load(-1, () => { ZPlayerPrefs.SetInt("DR_KEY_REWARD_CLAIMED", 6); NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.SALMAN, 2); });
		Camera cam = MainScene.GameCamera;
		// The frame after this must bring the size back to 30, which shows the start-screen
		// framing is reapplied every frame.
		cam.orthographicSize = 99f;
		EngineHost.RunFrames(1);
		Assert.Equal(30f, cam.orthographicSize);    // CameraZoom's first-play action: start-screen framing
		int sessions = GameManager.GetSesstionNumber();

		Play(gm);
		Assert.False(gm._StartScreenCanvas.activeSelf);
		Assert.Equal(0f, gm._StartScreenCanvas.GetComponent<CanvasGroup>().alpha);
		Assert.Equal(GameState.IN_PLAY, gm._GameState);
		// Pressing Play counts one new session over the number read before it.
		Assert.Equal(sessions + 1, Pref("GameSession"));
		Assert.Equal(25f, cam.orthographicSize);    // the run's framing: the player on the ground
		Assert.Equal(PlayableCharacter.BARFILA_BHEEM, NewStoreManager.GetSelectedPlayableCharacter());
		Assert.Contains(Scene.Log, l => l.Contains("Progression Start"));   // the tutorial's first-play action
		Scene.NoExceptions();
	}

	[Fact]
	public void GameOverAddsLaddoosRestartAndHome()
	{
		GameManager gm = Load(3);
		Play(gm);
		LaddooController.AddLaddoosThisRun(7);
		Die(gm);
		// Game over adds the run's laddoos to the total: 7 after this run, and 7 + 5 = 12 after
		// the next.
		Assert.Equal(7, LaddooController.GetTotalLaddoos());
		Assert.True(gm._GameOverScreen.activeSelf);
		Assert.Equal(GameState.IN_END, gm._GameState);

		int sessions = GameManager.GetSesstionNumber();
		// Restart counts a session as well, unlike a new run started from the store after a game
		// over.
		Click(gm._GameOverScreen, "Restart");
		Assert.False(gm._GameOverScreen.activeSelf);
		Assert.Equal(sessions + 1, Pref("GameSession"));
		Assert.Equal(GameState.IN_PLAY, gm._GameState);

		LaddooController.AddLaddoosThisRun(5);
		Die(gm);
		Assert.Equal(12, LaddooController.GetTotalLaddoos());
		Click(gm._GameOverScreen, "Home");
		Assert.True(gm._StartScreenCanvas.activeSelf);
		Assert.Equal(GameState.IN_START, gm._GameState);
		Assert.Equal(30f, MainScene.GameCamera.orthographicSize);   // start-screen framing again
		Scene.NoExceptions();
	}

	// Centres a store carousel's item as its tap does
	static void Center(Component carousel, int i)
	{
		// Like the other file's tap helper, this sends an event without a system and waits 120
		// frames for the centring.
		carousel.GetComponent<CarouselHandler>().GetAllCarouselItems()[i].OnPointerClick(null);
		EngineHost.RunFrames(120);
	}

	[Fact]
	public void TryMeFromGameOverAndStore_TrialEndRestoresOwnCharacterAndMount()
	{
		GameManager gm = Load(6, () => NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.SWEET_CHUTKI, (int)CharacterStatus.BOUGHT));
		Play(gm);
		PlayerMountController mount = PlayerUtil.ThePlayer().GetComponent<PlayerMountController>();
		CharacterSwitcher cs = PlayerUtil.ThePlayer().GetComponent<CharacterSwitcher>();
		// The dog is set as the player's own mount, so the game-over offer and the end of the
		// trial can be checked against it.
		mount._Mount = MountType.Dog;
		Die(gm);
		Button tryMe = gm._GameOverScreen.transform.Find("TryMe").GetComponent<Button>();
		Assert.True(tryMe.gameObject.activeSelf);
		// The offer's label names the trial mount, and clicking it gives the rickshaw with no
		// upgrade.
		Assert.Equal("AUTO_RICKSHAW", tryMe.GetComponentInChildren<Text>().text);
		Click(tryMe);
		Assert.Equal((MountType.Rickshaw, MountUpgradeType.None), (mount._Mount, mount._MountUpgrade));
		Assert.Equal(GameState.IN_PLAY, gm._GameState);
		Die(gm);                                    // the trial's game over: no offer, the own mount back
		Assert.False(tryMe.gameObject.activeSelf);
		Assert.False(GameManager.IsTrialModeActive());
		Assert.Equal((MountType.Dog, MountUpgradeType.None), (mount._Mount, mount._MountUpgrade));
		Click(gm._GameOverScreen, "Restart");
		// Restarting after the trial keeps the player's own mount.
		Assert.Equal(MountType.Dog, mount._Mount);

		// The store's Try for the locked character in the centre (hidden for the selected one)
		Die(gm);
		Click(gm._GameOverScreen, "Shop");
		StoreScreenController ssc = MainScene.Get<StoreScreenController>();
		// The store opens centred on the selected character, and Try is hidden for that one.
		Assert.False(ssc._TryCharacterButton.activeSelf);
		// Carousel positions are one below the character's enum value.
		Center(ssc._CharactersCarousel, (int)PlayableCharacter.TRON_BHEEM - 1);
		Click(ssc._TryCharacterButton.GetComponent<Button>());
		Assert.True(cs._Characters[(int)PlayableCharacter.TRON_BHEEM].activeSelf);
		Assert.Equal(GameState.IN_PLAY, gm._GameState);
		Die(gm);
		Assert.Equal(PlayableCharacter.BARFILA_BHEEM, cs._SelectedCharacter);

		// The mounts' Try; hidden for a bought item
		NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.TRON_BHEEM, (int)CharacterStatus.BOUGHT);
		Click(gm._GameOverScreen, "Shop");
		Center(ssc._CharactersCarousel, (int)PlayableCharacter.TRON_BHEEM - 1);
		// Now that the character is bought, centring it hides Try.
		Assert.False(ssc._TryCharacterButton.activeSelf);
		// Item 5 of the mount carousel is the buffalo with its shield.
		Center(ssc._MountsCarousel, 5);
		Click(ssc._TryMountButton.GetComponent<Button>());
		Assert.Equal((MountType.Buffalo, MountUpgradeType.Shield), (mount._Mount, mount._MountUpgrade));
		Die(gm);
		Assert.Equal((MountType.Dog, MountUpgradeType.None), (mount._Mount, mount._MountUpgrade));
		// Writing the mount's status key marks it as owned, which hides its Try button.
		ZPlayerPrefs.SetInt("MOUNT_STATUS_Buffalo_Shield", 1);
		Click(gm._GameOverScreen, "Shop");
		Assert.False(ssc._TryMountButton.activeSelf);

		// A player who bought everything: no offer
		for (PlayableCharacter c = PlayableCharacter.SWEET_CHUTKI; c < PlayableCharacter.NumberOfTypes; c++)
			NewStoreManager.SetPlayableCharacterStatus(c, (int)CharacterStatus.BOUGHT);
		foreach (MountType m in Enum.GetValues<MountType>())
			foreach (MountUpgradeType u in new[] { MountUpgradeType.None, MountUpgradeType.Shield })
				ZPlayerPrefs.SetInt("MOUNT_STATUS_" + m + "_" + u, 1);
		Click(ssc._StoreScreen, "Play");
		Die(gm);
		Assert.False(tryMe.gameObject.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void CameraFollowsHeightShakesAndFocuses()
	{
		GameManager gm = Load(3);
		Play(gm);
		Camera cam = MainScene.GameCamera;
		Transform player = PlayerUtil.ThePlayer().transform;
		player.position = new Vector3(0f, 203f, 0f);
		EngineHost.RunFrames(300);
		// The zoom follows height: at y 203 the size settles between 55 and 60, and back on the
		// ground it settles between 25 and 26.
		Assert.InRange(cam.orthographicSize, 55f, 60f);
		player.position = Vector3.zero;
		EngineHost.RunFrames(100);
		Assert.InRange(cam.orthographicSize, 25f, 26f);

		// Seeding Random makes the shake offsets repeat from run to run.
		UnityEngine.Random.InitState(3);
		CameraZoom.ShakeCamera();
		bool shook = false;
		for (int i = 0; i < 5; i++) { EngineHost.RunFrames(1); shook |= cam.transform.position != CameraZoom.GetInstance()._leadPosition; }
		Assert.True(shook);
		EngineHost.RunSeconds(0.5f);
		// Half a second later the shake is over and the camera sits on its lead position again.
		Assert.Equal(CameraZoom.GetInstance()._leadPosition, cam.transform.position);

		player.position = new Vector3(50f, 5f, 0f);
		gm.StartFocus();
		gm.StartFocus(GameManager.FocusEvent.DIE);   // a focus is on: the second does nothing
		EngineHost.RunFrames(20);
		// While the focus lasts, time runs at 0.2 and input is off. The camera moves toward the
		// player at x 50 and zooms out past the ground framing.
		Assert.Equal(0.2f, Time.timeScale);
		Assert.True(GameManager.DisableInputs);
		Assert.True(cam.transform.position.x > 5f && cam.orthographicSize > 26f);
		EngineHost.RunFrames(400);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameManager.DisableInputs);
		// After 400 frames time and input are back, and the camera has returned near x 0.
		Assert.InRange(cam.transform.position.x, -1f, 1f);
		Scene.NoExceptions();
	}

	[Fact]
	public void CamerasOffBehindFullScreens()
	{
		GameManager gm = Load(3);
		Play(gm);
		Camera game = MainScene.GameCamera, bg = MainScene.BackgroundCamera;
		// Each check runs one frame first, then expects both cameras to match b.
		Action<bool> on = b => { EngineHost.RunFrames(1); Assert.Equal(b, game.enabled); Assert.Equal(b, bg.enabled); };
		gm.OpenShoppingPanel();
		on(false);
		MainScene.Get<StoreScreenController>().CloseStoreScreen();
		on(true);
		Die(gm);
		on(false);
		Click(gm._GameOverScreen, "Restart");
		on(true);   // behind the bobble screens: BobbleTests
		Scene.NoExceptions();
	}

	[Fact]
	public void SettingsPanelTogglesAndOpensLinks()
	{
		GameManager gm = Load(3);
		Animator anim = gm._SettingsButtonForAnimation.GetComponent<Animator>();
		SettingsPanelHandler settings = MainScene.Get<SettingsPanelHandler>();
		Click(gm._SettingsButton);
		// The settings button toggles the ShowSettings parameter on the button's animator.
		Assert.True(anim.GetBool("ShowSettings"));
		Assert.False(settings._MusicOff.activeSelf);
		Click(gm._SettingsPanel, "Music");
		Assert.True(settings._MusicOff.activeSelf);
		Click(gm._SettingsButton);
		Assert.False(anim.GetBool("ShowSettings"));
		Click(gm._SettingsButton);
		Play(gm);                                   // playing closes the panel
		Assert.False(anim.GetBool("ShowSettings"));
		gm.Feedback();
		gm.ShowVideoTrailer();
		// Both links are opened, in the order they were called.
		Assert.Equal(new[] { "http://tinyurl.com/FEEDBACK_ID", "https://www.youtube.com/watch?v=VIDEO_ID" }, EngineHost.OpenedUrls);
		Scene.NoExceptions();
	}

	[Fact]
	public void ProjectileModeOnOffOnce()
	{
		Load(3);
		Assert.False(GameManager.IsProjectileModeOn);
		GameManager.StartProjectileMode();
		// Starting sets both the launcher's flag and the game's mode flag.
		Assert.True(ProjectileLauncher.IsActive && GameManager.IsProjectileModeOn);
		ProjectileLauncher.DeActivate();
		GameManager.StartProjectileMode();          // already on: does nothing
		// Start does nothing while the mode flag is on, even though the launcher was turned off
		// underneath it.
		Assert.False(ProjectileLauncher.IsActive);
		ProjectileLauncher.Activate();
		GameManager.EndProjectileMode();
		Assert.False(ProjectileLauncher.IsActive || GameManager.IsProjectileModeOn);
		ProjectileLauncher.Activate();
		GameManager.EndProjectileMode();            // already off: does nothing
		// End does nothing while the mode flag is off, so the launcher turned on underneath it
		// stays active.
		Assert.True(ProjectileLauncher.IsActive);
		ProjectileLauncher.DeActivate();
	}

	[Fact]
	public void AspectHelpersScaleWithCameraAspect()
	{
		Load(3);
		Camera bg = MainScene.BackgroundCamera;
		Assert.Same(bg, AspectRatioHandler.GetRefCamera());
		bg.aspect = 16f / 9f;
		// At 16:9 the point comes back unchanged.
		Assert.Equal(new Vector2(10f, 5f), AspectRatioHandler.AdjustPointForResolution(new Vector2(10f, 5f)));
		bg.aspect = 4f / 3f;
		// At 4:3 x is scaled by (4/3)/(16/9) = 0.75, so 10 becomes 7.5.
		Assert.Equal(7.5f, AspectRatioHandler.ScaleXToAspect(10f), 3);
		Vector2 p = AspectRatioHandler.AdjustPointForResolution(new Vector2(10f, 5f));
		// x moves by the aspect difference times 60, about 0.444 × 60 = 26.67, which gives about
		// 36.67. y stays unchanged.
		Assert.Equal(10f + (16f / 9f - 4f / 3f) * 60f, p.x, 3);
		Assert.Equal(5f, p.y);
	}

	[Fact]
	public void SessionsCountedForGameCharacterAndMission()
	{
		GameManager gm = Load(3);
		gm.OpenShoppingPanel();
		int sessions = GameManager.GetSesstionNumber();   // kept in a static since the process's first start
		gm.PlayFromShopping();                      // from the start screen: one session
		Assert.Equal(sessions + 1, Pref("GameSession"));
		// Each character's sessions are counted under its own key, so changing the selection
		// before Restart starts a new count for the new character.
		Assert.Equal(1, Pref("CHARACTER_SESSIONS_BARFILA_BHEEM"));
		Assert.Equal(1, Pref("MISSION_SESSIONS"));

		NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.JAGGU, 2);
		gm.Restart();
		Assert.Equal(sessions + 2, Pref("GameSession"));
		Assert.Equal(1, Pref("CHARACTER_SESSIONS_BARFILA_BHEEM"));
		Assert.Equal(1, Pref("CHARACTER_SESSIONS_JAGGU"));
		// Mission sessions count every run: the one from the store plus the restart.
		Assert.Equal(2, Pref("MISSION_SESSIONS"));

		gm.GameOver();
		gm.OpenShoppingPanel();
		gm.PlayFromShopping();                      // after a run: a new run, no session counted
		Assert.Equal(sessions + 2, Pref("GameSession"));
	}

	[Fact]
	public void GameOverChoosesScreenByRules()
	{
		GameManager gm = Load(3);
		Play(gm);
		GameObject revive = MainScene.Get<ReviveScreen>()._UIElements, letters = LCNotificationController._Instance._LCCanvas;
		bool tutorial = false;
		// While this callback is set, game over calls it instead of showing any screen, and the
		// run's laddoos are not added.
		GameManager.SetGameOverOverrideForTutorial(() => tutorial = true);
		LaddooController.AddLaddoosThisRun(3);
		gm.GameOver();
		GameManager.SetGameOverOverrideForTutorial(null);
		Assert.True(tutorial);
		Assert.Equal(0, LaddooController.GetTotalLaddoos());
		Assert.False(gm._GameOverScreen.activeSelf || revive.activeSelf);

		RankAndMissionsHandler.HardSetMissionProgress(4);   // JAGGU: the last letter missing
		EngineHost.InternetReachable = false;
		// At progress 4 while offline, the revive screen is shown and the 3 laddoos are added now.
		gm.GameOver();                              // offline: revive screen
		Assert.True(revive.activeSelf);
		Assert.False(letters.activeSelf);
		Assert.Equal(3, LaddooController.GetTotalLaddoos());
		EngineHost.RunSeconds(5.5f);                // not revived in time: game over screen
		Assert.False(revive.activeSelf);
		Assert.True(gm._GameOverScreen.activeSelf);

		EngineHost.InternetReachable = true;
		// Online, progress 2 and 5 still give the revive screen, so only 4 leads to the letter
		// pop-up.
		foreach (int progress in new[] { 2, 5 })    // not the last-but-one letter, or the mission achieved: revive screen
		{
			gm.RestartGame();
			RankAndMissionsHandler.HardSetMissionProgress(progress);
			gm.GameOver();
			Assert.True(revive.activeSelf);
			Assert.False(letters.activeSelf);
			// The revive screen is hidden by hand so the next pass starts with it inactive.
			revive.SetActive(false);
		}

		gm.RestartGame();
		RankAndMissionsHandler.HardSetMissionProgress(4);
		gm.GameOver();                              // online on the last-but-one letter: the letter pop-up
		Assert.True(letters.activeSelf);
		// The pop-up shows the progress as 4 out of 5.
		Assert.Equal("4/5", LCNotificationController._Instance._ProgressText.text);
		Assert.False(revive.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void LetterPopUpAnswersAndRevivePayment()
	{
		GameManager gm = Load(3, () => RankAndMissionsHandler.HardSetMissionProgress(4));
		Play(gm);
		GameObject letters = LCNotificationController._Instance._LCCanvas;
		gm.GameOver();
		Click(letters, "No");                       // no: the game over screen
		Assert.False(letters.activeSelf);
		Assert.True(gm._GameOverScreen.activeSelf);
		// Answering No leaves the rank at 3.
		Assert.Equal(3, RankAndMissionsHandler.GetCurrentRank());

		gm.RestartGame();
		gm.GameOver();
		Click(letters, "Yes");                      // yes, the video not watched: no rank up, the game over screen
		Assert.True(gm._GameOverScreen.activeSelf);
		Assert.Equal(3, RankAndMissionsHandler.GetCurrentRank());

		gm.RestartGame();
		gm.GameOver();
		HeyZapHandler.TestAdWatched = true;
		Click(letters, "Yes");                      // yes, the video watched: the last letter given, rank up
		HeyZapHandler.TestAdWatched = false;
		Assert.False(letters.activeSelf);
		// Watching the ad completes the mission, which raises the rank to 4 and opens the rank-up
		// scene.
		Assert.Equal(4, RankAndMissionsHandler.GetCurrentRank());
		Assert.True(MainScene.Get<RankUpScene>()._RankUpScene.activeSelf);

		ReviveScreen rs = MainScene.Get<ReviveScreen>();
		gm.RestartGame();
		gm.GameOver();                              // rank 4, no letters yet: revive screen for 50
		Click(rs._UIElements, "Revive");            // too few laddoos: nothing happens
		Assert.True(rs._UIElements.activeSelf);
		LaddooController.AddLaddoosToTotal(120, "test");
		Click(rs._UIElements, "Revive");
		Assert.False(rs._UIElements.activeSelf);
		// A revive with 120 laddoos costs 50 and leaves 70. The run is ready again, and the next
		// revive costs 100.
		Assert.Equal(70, LaddooController.GetTotalLaddoos());
		Assert.True(gm._IsReady);
		Assert.Equal(100, ReviveScreen.GetReviveAmount());
		Scene.NoExceptions();
	}

	[Fact]
	public void UpsellRewardFollowsPriorities()
	{
		Load(6);   // ranks 0-5 passed (dog shield among them), JAGGU... locked from rank 6 (RAJA_BHEEM)
		// The priority is reset to 0. The first choice comes from the not-yet-bought slot and
		// moves the saved priority to 1.
		GameManager.ResetUpsellPriorityForTrialMode();
		Assert.Equal(UnlockReward.SWEET_CHUTKI, GameManager.GetRewardItemForTrial());   // the dog without its upgrade left out
		Assert.Equal(1, Pref("UPSELL_PRIORITY_FOR_TRIAL"));
		UnityEngine.Random.InitState(5);
		// A D7 character probability of 0 makes the next choice the first locked character and
		// moves the priority to 2.
		MainScene.Get<TryMe>()._D7CharacterProbability = 0;
		Assert.Equal(UnlockReward.RAJA_BHEEM, GameManager.GetRewardItemForTrial());     // no D7 character: the next locked
		Assert.Equal(2, Pref("UPSELL_PRIORITY_FOR_TRIAL"));

		var seen = new List<UnlockReward>();   // 50/30/20: not bought / first locked / any locked
		for (int i = 0; i < 100; i++)
		{
			// Setting priority 2 before every draw measures only that slot. The count ranges check
			// the 50/30/20 split loosely over 100 seeded draws.
			ZPlayerPrefs.SetInt("UPSELL_PRIORITY_FOR_TRIAL", 2);
			seen.Add(GameManager.GetRewardItemForTrial());
		}
		// After slot 2 the saved priority wraps back to 0.
		Assert.Equal(0, Pref("UPSELL_PRIORITY_FOR_TRIAL"));
		Assert.InRange(seen.FindAll(r => r == UnlockReward.SWEET_CHUTKI).Count, 35, 65);
		Assert.InRange(seen.FindAll(r => r == UnlockReward.RAJA_BHEEM).Count, 20, 45);
		Assert.Contains(UnlockReward.ROYAL_MOUNT, seen);

		Load(3, () => ZPlayerPrefs.SetInt("DR_KEY_REWARD_UNLOCKED", 1));
		ZPlayerPrefs.SetInt("UPSELL_PRIORITY_FOR_TRIAL", 1);
		// With Unlocked at 1 and the probability at 100, slot 1 picks the D7 reward character.
		MainScene.Get<TryMe>()._D7CharacterProbability = 100;
		Assert.Equal(UnlockReward.SALMAN, GameManager.GetRewardItemForTrial());        // the D7 character unlocked
		Scene.NoExceptions();
	}
}
