/*
 * Plays the tutorial by sending TutorialModeManager the events and values a level would send, then
 * checks the text panels, time scale, terrain queue, mission texts and check marks.
 * StartTutorialRun loads a scene with saved laddoos, rank and mission progress, presses play and
 * runs 30 frames. Tests then fire events directly instead of playing. Laddoos collected during the
 * tutorial are not kept, and the saved rank is handled as the TUTORIAL_SHOWN value decides: unset
 * plays from the start, 1 starts on a later terrain and restores progress at the end, 2 skips the
 * tutorial.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial on a first run, its events and exit; its missions
public class TutorialTests
{
	static void Ev(TutorialEvent e, int v) => TutorialModeManager.TriggerEvent(e, v);
	static TutorialUIReferenceHandler UI => MainScene.Get<TutorialUIReferenceHandler>();
	static string MissionText => UI._TutorialMissionTextPanel.GetComponent<Text>().text;
	/// <summary>
	/// Queued terrain names joined in the order they were queued.
	/// </summary>
	static string Terrains => string.Join(",", MainScene.Get<GameTerrainHandler>()._QueuedTerrains);
	/// <summary>
	/// Counts the check marks that are currently active.
	/// </summary>
	static int Ticked(ItemCheckPanel p) => Array.FindAll(p._Checks, c => c.activeSelf).Length;

	static void Touch()
	{
		// Press and release in separate frames, so the input is seen going down and then up.
		EngineHost.SetMouseButton(0, true);
		EngineHost.RunFrames(1);
		EngineHost.SetMouseButton(0, false);
		EngineHost.RunFrames(1);
	}

	// A first run with laddoos and a rank from before: the tutorial plays
	static string StartTutorialRun(int tutorialShown = 0)
	{
		string dir = Scene.Load(() =>
		{
			// Only a positive value is written, so the default run has no pref, as on a first
			// install.
			if (tutorialShown > 0) PlayerPrefs.SetInt("TUTORIAL_SHOWN", tutorialShown);
			ZPlayerPrefs.SetInt("TOTAL_LADDOOS", 700);
			ZPlayerPrefs.SetInt("PLAYER_RANK", 4);
			ZPlayerPrefs.SetInt("MISSION_WORD", 4);
			ZPlayerPrefs.SetInt("MISSION_PROGRESS", 2);
		}, 10);
		GameManager.Instance.PlayGame();
		EngineHost.RunFrames(30);
		return dir;
	}

	[Fact]
	public void FirstRunTutorialEventsAndExit()
	{
		string dir = StartTutorialRun();
		GameManager gm = GameManager.Instance;
		TutorialUIReferenceHandler ui = UI;
		Assert.True(TutorialModeManager.IsTutorialEnabled());
		// The shop is hidden while the tutorial runs.
		Assert.False(gm._Shopping.gameObject.activeSelf);
		Assert.Equal("tut_thalis", Terrains);
		Assert.Equal(GameState.IN_PLAY, gm._GameState);

		Ev(TutorialEvent.Show_Message, 1);
		Assert.True(ui._TutorialTextPanel.activeSelf);
		Assert.Equal("Collect the thalis!", ui._TutorialTextPanel.GetComponentInChildren<Text>().text);
		Ev(TutorialEvent.Pause_Game, 1);
		// Pause_Game 1 sets the time scale to 0, and 0 sets it back to 1.
		Assert.Equal(0f, GameManager.TimeScale);
		Ev(TutorialEvent.Pause_Game, 0);
		Assert.Equal(1f, GameManager.TimeScale);

		// the jump pop-up: OK shows after 2 s; then the finger, and a touch double jumps
		Ev(TutorialEvent.Set_Jump_Popup_Title, 6);
		// The title is chosen before the pop-up opens. The pop-up disables input and keeps its OK
		// button hidden for 2 s, so 2.1 s is just past that.
		Ev(TutorialEvent.Show_Jump_Popup, 1);
		Assert.Equal("Tap again in the air to double jump!", ui._JumpTutorialTitleText.text);
		Assert.False(ui._JumpTutorialPopupUIButton.gameObject.activeSelf);
		Assert.True(GameManager.DisableInputs);
		EngineHost.RunSeconds(2.1f);
		ui._JumpTutorialPopupUIButton.onClick.Invoke();
		FliesInAir fia = PlayerUtil.ThePlayer().GetComponent<FliesInAir>();
		Assert.True(ui._Finger.activeSelf && fia._DoubleJumpEnabled && !ui._JumpTutorialPopupPanel.activeSelf);
		Assert.True(MainScene.Get<JumpButtonHandler>().gameObject.activeSelf);
		// The finger animation's frame event presses the jump button for the player.
		SimpleEventManager.RaiseEvent(GameEvents.TutorialFingerPressButtonFrame);
		Assert.True(MainScene.Get<JumpButtonHandler>()._IsDown);
		// The touch makes the double jump, hides the finger and leaves time running at 1.
		Touch();
		Assert.False(ui._Finger.activeSelf);
		Assert.Equal(1, fia._DoubleJumpsMade);
		Assert.Equal(1f, GameManager.TimeScale);

		// rank up, then the store gives the dog for free
		RankUpScene rankUp = MainScene.Get<RankUpScene>();
		Ev(TutorialEvent.Show_RankUp, 1);
		Assert.True(rankUp._RankUpScene.activeSelf);
		// The rank-up button isn't interactable for the first second; after that, masked panel 0
		// highlights it.
		Assert.False(rankUp._RankUpButton.interactable);
		EngineHost.RunSeconds(1.1f);
		Assert.True(ui._MaskedPanels[0].activeSelf && rankUp._RankUpButton.interactable);
		rankUp._RankUpButton.onClick.Invoke();
		EngineHost.RunSeconds(1.1f);
		Assert.True(MainScene.Get<StoreScreenController>()._StoreScreen.activeSelf && ui._MaskedPanels[1].activeSelf);
		// Masked panel 1 covers the store. Its button gets the dog for free, closes the store, and
		// gives back time and input.
		ui._MaskedPanels[1].GetComponentInChildren<Button>().onClick.Invoke();
		Assert.False(MainScene.Get<StoreScreenController>()._StoreScreen.activeSelf);
		Assert.True(NewStoreManager.IsMountBought(MountType.Dog, MountUpgradeType.None));
		Assert.Equal(1f, GameManager.TimeScale);
		Assert.False(GameManager.DisableInputs);

		Ev(TutorialEvent.Show_Tutorial_Complete, 1);
		Assert.True(ui._TutorialCompletePopup.activeSelf);
		Touch();
		Assert.False(ui._TutorialCompletePopup.activeSelf);

		// 50 laddoos earned inside the tutorial are dropped at exit: the total is back to 700, the
		// rank reads 0 and TUTORIAL_SHOWN becomes 2.
		LaddooController.AddLaddoosToTotal(50, "test");
		Ev(TutorialEvent.Exit_Tutorial, 0);
		Assert.False(TutorialModeManager.IsTutorialEnabled());
		Assert.Equal(700, LaddooController.GetTotalLaddoos());
		Assert.Equal(0, RankAndMissionsHandler.GetCurrentRank());
		Assert.Equal(2, PlayerPrefs.GetInt("TUTORIAL_SHOWN"));
		Scene.NoExceptions();

		// a later start skips it
		Scene.Load(() => EngineHost.PersistentDataPath = dir);
		Assert.False(TutorialModeManager.IsTutorialEnabled());
		Assert.True(GameManager.Instance._Shopping.gameObject.activeSelf);
	}

	[Fact]
	public void MissionsCountDownTickAndEnd()
	{
		StartTutorialRun();
		TutorialUIReferenceHandler ui = UI;

		// thalis, in a terrain looped until the mission ends
		Ev(TutorialEvent.Level_Loop_Mode, 1);
		Ev(TutorialEvent.Start_Mission, 0);
		Assert.Equal("Collect 5 thalis", MissionText);
		SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		Assert.Equal("Collect 3 thalis", MissionText);
		Assert.Equal(2, Ticked(ui._LaddooCheckPanel));
		Ev(TutorialEvent.Load_NextTerrain, 0);
		Assert.Equal("tut_thalis,tut_thalis", Terrains);
		for (int i = 0; i < 3; i++) SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		Assert.Equal("Well done!", MissionText);
		Assert.Equal(5, Ticked(ui._LaddooCheckPanel));
		Ev(TutorialEvent.Load_NextTerrain, 0);
		Assert.Equal("tut_thalis,tut_thalis,tut_jumps", Terrains);
		// Clearing hides the mission panel and the check panel and resets their marks.
		Ev(TutorialEvent.Clear_MissionText, 0);
		Assert.False(ui._TutorialMissionTextPanel.transform.parent.gameObject.activeSelf);
		Assert.False(ui._LaddooCheckPanel.gameObject.activeSelf);
		Assert.Equal(0, Ticked(ui._LaddooCheckPanel));

		// the word's letters
		Ev(TutorialEvent.Start_Mission, 2);
		// Mission 2 wants 5 letters: one leaves 4 and shows one mark, and four more complete the
		// word.
		Ev(TutorialEvent.Letter_Collected, 0);
		Assert.Equal("Collect 4 letters", MissionText);
		Assert.Equal(1, Ticked(ui._WordCheckPanel));
		for (int i = 0; i < 4; i++) Ev(TutorialEvent.Letter_Collected, 0);
		Assert.Equal("Word complete!", MissionText);

		// flaming thalis count only over the fire
		PlayerController pc = PlayerUtil.ThePlayerController();
		Ev(TutorialEvent.Start_Mission, 3);
		Assert.Equal("Collect 3 thalis over the fire", MissionText);
		// Mission 3 counts a thali only while _IsOverFire is set. The first one collected away
		// from the fire leaves the count at 3.
		SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		Assert.Equal("Collect 3 thalis over the fire", MissionText);
		pc._IsOverFire = true;
		SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		Assert.Equal("Collect 2 thalis over the fire", MissionText);
		Assert.Equal(1, Ticked(ui._FlamingThaliCheckPanel));
		SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		SimpleEventManager.RaiseEvent(GameEvents.Thali_Collected);
		Assert.Equal("You are a pro!", MissionText);
		pc._IsOverFire = false;
		Scene.NoExceptions();
	}

	[Fact]
	public void JumpsCountInAirAndDyingShowsPopupThenRestarts()
	{
		StartTutorialRun();
		GameManager gm = GameManager.Instance;
		TutorialUIReferenceHandler ui = UI;
		PlayerController pc = PlayerUtil.ThePlayerController();

		Ev(TutorialEvent.Start_Mission, 1);
		Assert.Equal("Jump over 3 rocks", MissionText);
		// Mission 1 counts a jump only while the player is in the air. The grounded event leaves
		// it at 3.
		pc._IsInAir = false;
		Ev(TutorialEvent.Jumped_Over_Obstacles, 0);
		Assert.Equal("Jump over 3 rocks", MissionText);
		pc._IsInAir = true;
		Ev(TutorialEvent.Jumped_Over_Obstacles, 0);
		Assert.Equal("Jump over 2 rocks", MissionText);
		Assert.Equal(1, Ticked(ui._FlamesCheckPanel));

		pc._VirtualSpacePosition = new Vector3(80f, 2f, 0f);
		// In the tutorial, GameOver shows the die pop-up and keeps the game in play, without the
		// game over screen. A touch restarts the run: the player is grounded at (0, 10, 0) and the
		// queue restarts with tut_start and tut_thalis.
		gm.GameOver();
		Assert.True(ui._TutorialPlayerDiePopup.activeSelf);
		Assert.Equal(GameState.IN_PLAY, gm._GameState);
		Assert.False(gm._GameOverScreen.activeSelf);
		Touch();
		Assert.False(ui._TutorialPlayerDiePopup.activeSelf);
		Assert.False(pc.IsInAir());
		Assert.Equal(new Vector3(0f, 10f, 0f), pc._VirtualSpacePosition);
		Assert.Equal("tut_start,tut_thalis", Terrains);

		pc._IsInAir = true;
		// The jump already counted survives the restart, so two more reach 3. The grounded event
		// afterwards leaves three marks.
		Ev(TutorialEvent.Jumped_Over_Obstacles, 0);
		Ev(TutorialEvent.Jumped_Over_Obstacles, 0);
		Assert.Equal("Great jumps!", MissionText);
		pc._IsInAir = false;
		Ev(TutorialEvent.Jumped_Over_Obstacles, 0);
		Assert.Equal(3, Ticked(ui._FlamesCheckPanel));
		Scene.NoExceptions();
	}

	[Fact]
	public void UnknownEventsAndMissionIndexesDoNothing()
	{
		StartTutorialRun();
		// Values outside the handled ranges change nothing: mission indexes 4 and -1 start no
		// mission, and the text panels keep their current text.
		Ev(TutorialEvent.Show_Message, 0);
		Ev(TutorialEvent.Suggest_Double_Jump, 1);
		Ev(TutorialEvent.Show_Message, 99);
		Ev(TutorialEvent.Start_Mission, 4);
		Ev(TutorialEvent.Start_Mission, -1);
		Ev(TutorialEvent.Check_Mission, 4);
		Assert.Equal("Tap to jump!", UI._TutorialTextPanel.GetComponentInChildren<Text>().text);
		Assert.False(UI._TutorialMissionTextPanel.transform.parent.gameObject.activeSelf);
		Ev(TutorialEvent.Set_Jump_Popup_Title, 99);
		Assert.Equal("Tap to jump!", UI._JumpTutorialTitleText.text);

		// a mission started again while it runs keeps its count
		Ev(TutorialEvent.Start_Mission, 2);
		// After one letter, starting the same mission again and checking it still reads 4 letters
		// left.
		Ev(TutorialEvent.Letter_Collected, 0);
		Ev(TutorialEvent.Start_Mission, 2);
		Ev(TutorialEvent.Check_Mission, 2);
		Assert.Equal("Collect 4 letters", MissionText);
		Scene.NoExceptions();
	}

	[Fact]
	public void TutorialShownPref()
	{
		// 1: a returning user starts on a later terrain and gets rank, word and progress back
		StartTutorialRun(1);
		// Value 1 shows level 5 with rank 0 and starts on tut_jumps. Four terrain steps reach
		// start_easy, which ends the tutorial and restores 700 laddoos, rank 4, word 4 and
		// progress 2, and sets the pref to 2.
		Assert.True(TutorialModeManager.IsTutorialEnabled());
		Assert.Equal("5", GameManager.Instance._LevelText.text);
		Assert.Equal(0, RankAndMissionsHandler.GetCurrentRank());
		Assert.Equal("tut_jumps", Terrains);
		LaddooController.AddLaddoosToTotal(50, "test");
		for (int i = 0; i < 4; i++) Ev(TutorialEvent.Load_NextTerrain, 0);
		Assert.Equal("tut_jumps,tut_word,tut_fire,tut_mount,start_easy", Terrains);
		Assert.False(TutorialModeManager.IsTutorialEnabled());
		Assert.Equal(700, LaddooController.GetTotalLaddoos());
		Assert.Equal(4, RankAndMissionsHandler.GetCurrentRank());
		Assert.Equal(4, RankAndMissionsHandler.LoadActiveMissionWord());
		Assert.Equal(2, RankAndMissionsHandler.LoadActiveMissionProgress());
		Assert.Equal(2, PlayerPrefs.GetInt("TUTORIAL_SHOWN"));

		// 2: no tutorial, its UI hidden, its events ignored; rank kept
		StartTutorialRun(2);
		// With 2, the tutorial UI stays inactive and Show_Message has no effect.
		Assert.False(TutorialModeManager.IsTutorialEnabled());
		Assert.False(UI.gameObject.activeSelf);
		Assert.Equal("5", GameManager.Instance._LevelText.text);
		Assert.Equal(4, RankAndMissionsHandler.GetCurrentRank());
		Ev(TutorialEvent.Show_Message, 0);
		Assert.False(UI._TutorialTextPanel.activeSelf);
		Scene.NoExceptions();
	}
}
