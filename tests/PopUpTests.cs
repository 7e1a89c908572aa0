/*
 * Drives the FB login, success, failed and invite pop-ups, the notification buttons beside them,
 * the ad overlay and the back-button chain through a freshly loaded main scene. The tests check
 * the active state of game objects and the static BackButtonHandler flags. Every test starts with
 * Load, which clears those flags and the test login switch before building the scene, because
 * statics outlive a scene and would carry one test's state into the next. Login sets
 * FBHandler.TestLoginSucceeds for a single attempt and resets it afterwards. Tests end with
 * Scene.NoExceptions, so an exception the engine logged fails the test even when all assertions
 * pass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Facebook pop-ups and notification, the Vector ad, the back button and the quit pop-up.
public class PopUpTests
{
	/// <summary>
	/// TUTORIAL_SHOWN 2 is the value TutorialShownPref shows to skip the tutorial, so the menu
	/// comes up instead of a tutorial run. The before action runs after these prefs are set, so a
	/// test can add to them. The scene may set some cleared flags again while it loads, as
	/// BackClosesOpenScreenThenTogglesQuitPopUp shows for the daily rewards screen. Thirty frames
	/// let the scene settle.
	/// </summary>
	static FBPopUpController Load(Action before = null)
	{
		BackButtonHandler.IsFBLoginPopUpActive = BackButtonHandler.IsFBSuccessPopUpActive = false;
		BackButtonHandler.IsFBFailedPopUpActive = BackButtonHandler.IsFBInvitePopUpActive = false;
		BackButtonHandler.IsBoostBankPopUpActive = BackButtonHandler.IsDailyRewardsScreenActive = false;
		FBHandler.TestLoginSucceeds = false;
		Scene.Load(() => { PlayerPrefs.SetInt("TUTORIAL_SHOWN", 2); ZPlayerPrefs.SetInt("PLAYER_RANK", 3); if (before != null) before(); }, 30);
		return MainScene.Get<FBPopUpController>();
	}

	/// <summary>
	/// Two frames pass so the handler's reaction to the press has landed before the test checks.
	/// </summary>
	static void Back() { EngineHost.PressBack(); EngineHost.RunFrames(2); }

	/// <summary>
	/// Takes the first Button under g, inactive ones included, so a hidden button still reports its
	/// state.
	/// </summary>
	static bool Interactable(GameObject g) => g.GetComponentInChildren<Button>(true).interactable;

	static void Login(FBPopUpController fb, bool succeeds)
	{
		FBHandler.TestLoginSucceeds = succeeds;
		// The overlay must show at once. Half a second of game time lets the simulated login
		// answer. The finally block resets the switch even when the assertion throws, so later
		// logins fail unless a test asks otherwise.
		try { fb.LogInToFB(); Assert.True(fb._LoadingOverlay.activeSelf); EngineHost.RunSeconds(0.5f); }
		finally { FBHandler.TestLoginSucceeds = false; }
	}

	[Fact]
	public void SocialButtonLoginUnlocksRoboBheemThenInvites()
	{
		FBPopUpController fb = Load();
		FBNotificationHandler note = MainScene.Get<FBNotificationHandler>();
		// Before any login the notification offers the login button.
		Assert.True(note._FBLogin.activeSelf);
		GameManager.Instance._SocialButton.onClick.Invoke();
		Assert.True(fb._LoginPopUp.activeSelf && BackButtonHandler.IsFBLoginPopUpActive);
		Assert.Equal(1, fb._AnimatedPuppet.transform.childCount);

		EngineHost.InternetReachable = false; // offline: the pop-up closes, no login
		fb.LogInToFB();
		EngineHost.RunFrames(3);
		Assert.False(fb._LoginPopUp.activeSelf || BackButtonHandler.IsFBLoginPopUpActive || fb._LoadingOverlay.activeSelf);
		Assert.True(MainScene.Get<InternetConnectionHandler>()._NoInternetPopUp.activeSelf);
		Assert.DoesNotContain(Scene.Log, l => l.Contains("[FB] Login started"));

		EngineHost.InternetReachable = true;
		// Opening the pop-up again still leaves one puppet under the anchor, so showing it twice
		// doesn't stack copies.
		fb.ShowFBPopUp();
		Assert.Equal(1, fb._AnimatedPuppet.transform.childCount);
		Login(fb, true);
		Assert.False(fb._LoginPopUp.activeSelf || fb._LoadingOverlay.activeSelf);
		Assert.True(fb._LoginSuccessPopUp.activeSelf && fb._SwamijiImage.activeSelf && BackButtonHandler.IsFBSuccessPopUpActive);
		Assert.Equal("PLAY ROBO BHEEM", fb._ButtonText.text);
		// The first successful login unlocks TRON_BHEEM, which the button text names, and leaves
		// no purchase pending for it.
		Assert.False(NewStoreManager.IsPlayableCharacterPendingPurchase(PlayableCharacter.TRON_BHEEM));
		Assert.True(note._FBInvite.activeSelf);
		Assert.False(note._FBLogin.activeSelf);

		fb.CloseLoginSuccessPopUp();
		Assert.False(fb._LoginSuccessPopUp.activeSelf || BackButtonHandler.IsFBSuccessPopUpActive);
		// Once the player is logged in, ShowFBPopUp opens the invite pop-up instead of the login
		// one.
		fb.ShowFBPopUp();
		Assert.True(fb._InvitePopUp.activeSelf && BackButtonHandler.IsFBInvitePopUpActive);
		fb.InviteFriends();
		Assert.Contains(Scene.Log, l => l.Contains("InviteFBFriends"));
		Back();
		Assert.False(fb._InvitePopUp.activeSelf || BackButtonHandler.IsFBInvitePopUpActive);
		Scene.NoExceptions();
	}

	[Fact]
	public void FailedLoginShowsFailedPopUpAndLeavesNotification_SecondLoginSaysOK()
	{
		FBPopUpController fb = Load();
		FBNotificationHandler note = MainScene.Get<FBNotificationHandler>();
		fb.ShowFBPopUp();
		// With the switch false the attempt fails: the failed pop-up and its flag come up, and the
		// notification stays on login.
		Login(fb, false);
		Assert.False(fb._LoadingOverlay.activeSelf || fb._LoginSuccessPopUp.activeSelf);
		Assert.True(fb._LoginFailedPopUp.activeSelf && BackButtonHandler.IsFBFailedPopUpActive);
		Assert.True(note._FBLogin.activeSelf);
		Assert.False(note._FBInvite.activeSelf);
		Back();
		Assert.False(fb._LoginFailedPopUp.activeSelf || BackButtonHandler.IsFBFailedPopUpActive);

		// A success after a failure still unlocks. The second call meets a player who is already
		// logged in, so the button reads OK and the image stays hidden.
		Login(fb, true);
		Login(fb, true); // already logged in: nothing to unlock
		Assert.Equal("OK", fb._ButtonText.text);
		Assert.False(fb._SwamijiImage.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void WithRoboBheemBought_NotLoggedIn_GoesStraightToLogin()
	{
		// With the character bought beforehand, ShowFBPopUp skips the login pop-up and starts the
		// login directly. The switch is false, so the attempt fails after half a second.
		FBPopUpController fb = Load(() => NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.TRON_BHEEM, (int)CharacterStatus.BOUGHT));
		fb.ShowFBPopUp();
		Assert.False(fb._LoginPopUp.activeSelf);
		Assert.True(fb._LoadingOverlay.activeSelf);
		EngineHost.RunSeconds(0.5f);
		Assert.True(fb._LoginFailedPopUp.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void NotificationFollowsGameOverStatusAndOpensFBPopUp()
	{
		// 1000 laddoos are stored before the load so the boost purchase can go through.
		FBPopUpController fb = Load(() => ZPlayerPrefs.SetInt("TOTAL_LADDOOS", 1000));
		FBNotificationHandler note = MainScene.Get<FBNotificationHandler>();
		GameObject screen = GameManager.Instance._GameOverScreen;
		GameOverManager._Instance.SetGameOverScreen(false);
		screen.transform.Find("Boost").GetComponent<Button>().onClick.Invoke();   // the boost panel takes the screen's buttons
		// While the boost panel is open, both the game over buttons and the FB notification button
		// are disabled.
		Assert.False(Interactable(screen) || Interactable(note._FBLogin));
		MainScene.Get<Boostbank>()._BoostPanel.transform.Find("Buy").GetComponent<Button>().onClick.Invoke();   // bought: given back
		Assert.True(Interactable(screen) && Interactable(note._FBLogin));
		note._FBLogin.GetComponentInChildren<Button>().onClick.Invoke();
		Assert.True(fb._LoginPopUp.activeSelf);

		Login(fb, true);
		fb.CloseLoginSuccessPopUp();
		GameOverManager._Instance._NotifyButtonStatus(false); // now only the invite buttons follow
		// After login the notification holds the invite button. Passing false disables that button
		// but leaves the login button as it was.
		Assert.False(Interactable(note._FBInvite));
		Assert.True(Interactable(note._FBLogin));
		note._FBInvite.GetComponentInChildren<Button>().onClick.Invoke();
		Assert.True(fb._InvitePopUp.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void VectorAdShowsAndReportsCompletion()
	{
		Load();
		VectorADHandler ad = MainScene.Get<VectorADHandler>();
		var answers = new System.Collections.Generic.List<bool>();
		// ShowAd reports through its callback: false when the ad is closed early, true when it ran
		// to the end. The answers list records each call in order.
		VectorADHandler.ShowAd(answers.Add);
		EngineHost.RunFrames(2);
		// Showing the ad switches to the ad camera and canvas and turns off the game and
		// background cameras. The close button stays hidden until the animation finishes.
		Assert.True(ad._ADSpaceRef.activeSelf && ad._ADCanvasRef.activeSelf && MainScene.ADCamera.gameObject.activeSelf);
		Assert.Equal(1, ad._ADSpaceRef.transform.childCount);
		Assert.False(MainScene.GameCamera.enabled || MainScene.BackgroundCamera.enabled || ad._BtnCloseRef.activeSelf);
		Assert.True(VectorADHandler.IsADPlaying && BackButtonHandler.IsVectorAdActive);
		ad.OnCloseClicked(); // closed before the ad completed
		// An early close answers false and turns both cameras back on.
		Assert.Equal(new[] { false }, answers);
		Assert.True(MainScene.GameCamera.enabled && MainScene.BackgroundCamera.enabled);
		Assert.False(ad._ADSpaceRef.activeSelf || MainScene.ADCamera.gameObject.activeSelf || BackButtonHandler.IsVectorAdActive);

		VectorADHandler.ShowAd(answers.Add); // the bundle is loaded once
		Assert.Equal(1, ad._ADSpaceRef.transform.childCount);
		// One load line across two ShowAd calls, and still one child under the ad space, so the
		// prefab isn't instantiated again.
		Assert.Single(Scene.Log, l => l.EndsWith("vectorad_android"));
		// OnAnimComplete reveals the close button, and pressing it now answers true.
		ad._ADCanvasRef.GetComponent<VectorADTimeoutFlag>().OnAnimComplete();
		Assert.True(ad._BtnCloseRef.activeSelf);
		ad._BtnCloseRef.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { false, true }, answers);
		Assert.True(MainScene.GameCamera.enabled && MainScene.BackgroundCamera.enabled);

		// a bundle that is missing, or that lacks the ad, answers false at each ShowAd and shows nothing
		string dir = System.IO.Directory.CreateTempSubdirectory("ski-ad").FullName;
		// This bundle file is plain text listing another prefab path, so it holds no ad.
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "noad_android"), "assets/vectorad/other.prefab\n");
		// Bundle paths are relative to the streaming assets folder, so the temp folder is reached
		// through GetRelativePath. The name "missing" matches no file.
		foreach (string bundle in new[] { "missing", System.IO.Path.GetRelativePath(Application.streamingAssetsPath, System.IO.Path.Combine(dir, "noad")) })
		{
			Load();
			ad = MainScene.Get<VectorADHandler>();
			// The path is set after Load but before the first ShowAd, and the handler reads the
			// bundle only when an ad is shown.
			ad._ADBundlePath = bundle;
			answers.Clear();
			VectorADHandler.ShowAd(answers.Add);
			EngineHost.RunFrames(2);
			VectorADHandler.ShowAd(answers.Add);
			EngineHost.RunFrames(2);
			Assert.Equal(new[] { false, false }, answers);
			Assert.False(ad._ADSpaceRef.activeSelf || BackButtonHandler.IsVectorAdActive);
		}
		Scene.NoExceptions();
	}

	[Fact]
	public void VectorAdInstallLinkCompletesAndReturningClosesIt_NoHandlerDoesNothing()
	{
		Load();
		bool? answer = null;
		VectorADHandler.ShowAd(b => answer = b);
		EngineHost.RunFrames(2);
		// The link is opened through the engine host. Regaining focus afterwards counts as
		// completion: the callback gets true and the game camera comes back. After 1.2 s
		// IsADPlaying is false.
		VectorADHandler.GoToADLink("https://play.google.com/store/apps/details?id=x");
		Assert.Contains("https://play.google.com/store/apps/details?id=x", EngineHost.OpenedUrls);
		EngineHost.SetFocus(true);
		Assert.True(answer);
		Assert.True(MainScene.GameCamera.enabled);
		EngineHost.RunSeconds(1.2f);
		Assert.False(VectorADHandler.IsADPlaying);

		// The reset scene holds only an empty object and no ad handler, so ShowAd doesn't call
		// back and IsReady is false.
		Scene.Reset();
		EngineHost.LoadScene(() => new GameObject("Empty"));
		answer = null;
		VectorADHandler.ShowAd(b => answer = b);
		EngineHost.RunFrames(2);
		Assert.Null(answer);
		Assert.False(VectorADHandler.IsReady());
		Scene.NoExceptions();
	}

	[Fact]
	public void BackClosesOpenScreenThenTogglesQuitPopUp()
	{
		Load();
		GameObject quit = MainScene.Get<ClosePopUpHanlder>()._ClosePopUp;
		// The scene opens the daily rewards screen while it loads, even though Load cleared the
		// flag, so the first Back goes to that screen.
		Assert.True(BackButtonHandler.IsDailyRewardsScreenActive);
		Back(); // the daily rewards screen closes through its action
		Assert.False(BackButtonHandler.IsDailyRewardsScreenActive || quit.activeSelf);
		// With nothing open, Back toggles the quit pop-up: on, then off.
		Back();
		Assert.True(quit.activeSelf);
		Back(); // pressed again: toggles off
		Assert.False(quit.activeSelf);
		Back();
		// DontQuitGame closes the pop-up without requesting a quit.
		MainScene.Get<ClosePopUpHanlder>().DontQuitGame();
		Assert.False(quit.activeSelf || EngineHost.QuitRequested);
		Back();
		// The first button in the quit pop-up confirms, and the engine host records the quit
		// request.
		quit.GetComponentsInChildren<Button>()[0].onClick.Invoke();
		Assert.True(EngineHost.QuitRequested);
		Scene.NoExceptions();
	}

	[Fact]
	public void BackClosesFBPopUpsInOrderBeforeQuit()
	{
		FBPopUpController fb = Load();
		// Cleared by hand so the first Back presses go to the FB pop-ups.
		BackButtonHandler.IsDailyRewardsScreenActive = false;
		fb.ShowFBPopUp();
		// A failed and then a successful login leave both result pop-ups open, and ShowFBPopUp
		// adds the invite pop-up, so three are up at once.
		Login(fb, false);
		Login(fb, true);
		fb.ShowFBPopUp();
		Assert.True(fb._LoginSuccessPopUp.activeSelf && fb._LoginFailedPopUp.activeSelf && fb._InvitePopUp.activeSelf);
		// Back closes success first, then failed, then invite. Only the fourth press opens the
		// quit pop-up.
		Back();
		Assert.False(fb._LoginSuccessPopUp.activeSelf);
		Assert.True(fb._LoginFailedPopUp.activeSelf);
		Back();
		Assert.False(fb._LoginFailedPopUp.activeSelf);
		Assert.True(fb._InvitePopUp.activeSelf);
		Back();
		Assert.False(fb._InvitePopUp.activeSelf || MainScene.Get<ClosePopUpHanlder>()._ClosePopUp.activeSelf);
		Back();
		Assert.True(MainScene.Get<ClosePopUpHanlder>()._ClosePopUp.activeSelf);
		Scene.NoExceptions();
	}
}
