/*
 * Tests the daily rewards panel and the store's character and mount carousels by loading the main
 * scene with prepared PlayerPrefs and then stepping the engine frame by frame. Every test goes
 * through Load, which first clears the scheduled notifications, the test ad flag and any daily
 * reward trial. Only then does it hand its setup action to Scene.Load, so state from one test
 * doesn't reach the next. Days builds those setup actions from an unlocked count, a claimed count
 * and an unlock time a set number of days back. Info, On, Click and ShowFromStartScreen read and
 * drive the panel, and UntilScheduled waits for notifications while pumping frames.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The daily rewards and the store carousels, from the main scene.
public class DailyRewardsAndCarouselTests
{
	/// <summary>
	/// These hold zero-based day indexes. Days(0, 0, 1) ends with Unlocked at 1, day 1 checked and
	/// day 2 glowing, and after all seven are claimed Unlocked reaches 7, one past the last index.
	/// </summary>
	const string Unlocked = "DR_KEY_REWARD_UNLOCKED", Claimed = "DR_KEY_REWARD_CLAIMED";

	// A returning player (tutorial done, D0 seen) whose last unlock was daysAgo days ago; -1: key absent
	static Action Days(int unlocked, int claimed, int daysAgo) => () =>
	{
		// This skips the first-install tutorial. The first-install test loads without this key and
		// sees the tutorial run instead of the panel.
		PlayerPrefs.SetInt("TUTORIAL_SHOWN", 2);
		// Without this key the handler shows the day-zero panel and then sets the key to 1, as
		// DailyRewards_FirstTimeShowsD0 checks.
		PlayerPrefs.SetInt("DR_KEY_SHOWD0", 1);
		// A negative count leaves the key absent. The carousel tests use this to load a returning
		// player with no reward history.
		if (unlocked >= 0) PlayerPrefs.SetInt(Unlocked, unlocked);
		if (claimed >= 0) PlayerPrefs.SetInt(Claimed, claimed);
		// The extra minute puts the time clearly past the day boundary. daysAgo 1 therefore always
		// counts as a full day, and daysAgo 0 gives a time one minute earlier on the same day.
		PlayerPrefs.SetString("DR_KEY_LAST_UNLOCKED_TIME", DateTime.Now.AddDays(-daysAgo).AddMinutes(-1).ToString(CultureInfo.InvariantCulture));
	};

	// Runs a step with the device's locale set to name
	static void InCulture(string name, Action step)
	{
		// The culture is saved first so that finally restores it even if the step throws.
		// Otherwise later tests would run under the changed locale.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try { step(); }
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// Notifications are scheduled after their pictures are written on a worker thread
	static void UntilScheduled(int n)
	{
		// This makes at most 100 tries of 10 ms plus one frame each and stops early once n
		// notifications exist. It never fails by itself, so a caller expecting none (n = 1 in the
		// end-of-cycle test) waits the full loop and then asserts the list is empty.
		for (int i = 0; i < 100 && UnityBridge.Scheduled.Count < n; i++) { System.Threading.Thread.Sleep(10); EngineHost.RunFrames(1); }
		// The extra frames let notifications that land just after the count is reached arrive too,
		// so exact id and count checks see all of them.
		EngineHost.RunFrames(5);
	}

	// Loads the scene and runs past the title fade-in (Main_Menu_Shown) and the carousel's clamp
	static DailyRewardsHandler Load(Action beforeLoad)
	{
		// These are static lists and flags that outlive a scene load, so they are reset before
		// every load.
		UnityBridge.Scheduled.Clear();
		HeyZapHandler.TestAdWatched = false;
		// This ends a trial that an earlier test may have left running, such as the one in
		// DailyRewards_TryStartsATrialOnlyOnlineWithAWatchedAd.
		DailyRewardsHandler.EndDailyRewardTrialMode();
		Scene.Load(beforeLoad, 90);
		return MainScene.Get<DailyRewardsHandler>();
	}

	/// <summary>
	/// For the daily rewards panel, the carousel index i is the day index that Unlocked and Claimed
	/// count in.
	/// </summary>
	static DailyRewardInfo Info(DailyRewardsHandler dr, int i) => dr._CarouselHandler.GetAllCarouselItems()[i].GetComponent<DailyRewardInfo>();

	/// <summary>
	/// Because this reads activeSelf, it reports the object's own flag even when a parent is
	/// inactive.
	/// </summary>
	static bool On(Component c) => c.gameObject.activeSelf;

	static void Click(CarouselHandler c, int i)
	{
		// This fakes a tap with an event that has no event system. The 120 frames give the
		// carousel time to centre the item and the panel time to update its buttons.
		c.GetAllCarouselItems()[i].OnPointerClick(new PointerEventData(null));
		EngineHost.RunFrames(120);
	}

	static void ShowFromStartScreen()
	{
		// This invokes the rewards button's listeners directly, which opens the panel in its
		// non-forced form with Home shown.
		GameManager.Instance._RewardsButton.onClick.Invoke();
		EngineHost.RunFrames(60);
	}

	[Fact]
	public void DailyRewards_DayLater_PlayClaimsTheNextReward()
	{
		// Load with D1 unlocked and claimed a day ago. Unlocked advances to 1, and because Home is
		// hidden and Play is shown, the panel is in its forced form.
		DailyRewardsHandler dr = Load(Days(0, 0, 1));
		Assert.True(dr._PanelRef.activeSelf);
		Assert.False(On(dr._BtnHome));
		Assert.Equal(1, PlayerPrefs.GetInt(Unlocked));
		Assert.True(Info(dr, 0)._Check.activeSelf && Info(dr, 1)._Glow.activeSelf && Info(dr, 2).IsLocked());
		Assert.True(On(dr._BtnPlay));

		// Play runs under en-US so the unlock time it saves is written under that locale, and the
		// second half reloads under de-DE.
		InCulture("en-US", dr._BtnPlay.onClick.Invoke);
		EngineHost.RunFrames(10);
		Assert.False(dr._PanelRef.activeSelf);
		Assert.Equal(PlayableCharacter.DEEPIKA, NewStoreManager.GetSelectedPlayableCharacter());
		Assert.True(MainScene.Get<CharacterSwitcher>()._Characters[(int)PlayableCharacter.DEEPIKA].activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(Claimed));
		UntilScheduled(3);
		// There are three notifications with ids 1 to 3, all for day 3, the reward after the D2
		// that Play just claimed.
		Assert.Equal(new[] { 1, 2, 3 }, UnityBridge.Scheduled.Select(n => n.Id));
		Assert.All(UnityBridge.Scheduled, n => Assert.StartsWith("Your day 3 ", n.Title));
		Scene.NoExceptions();

		// the device's locale changes after Play saved the unlock time: the next start that day shows nothing new
		string unlockedAt = PlayerPrefs.GetString("DR_KEY_LAST_UNLOCKED_TIME");
		// This reloads with counts 1 and 1 and the exact time string Play stored. Under de-DE the
		// panel must stay hidden, which means the string still reads as today.
		InCulture("de-DE", () => dr = Load(() => { Days(1, 1, 0)(); PlayerPrefs.SetString("DR_KEY_LAST_UNLOCKED_TIME", unlockedAt); }));
		Assert.False(dr._PanelRef.activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void StoreCarousel_DragEndClampsToAnItem_EndsStopAndDisableButtons_OpensOnSelected()
	{
		// No reward keys are set, so the load doesn't open the daily rewards panel over the store.
		Load(Days(-1, -1, 0));
		GameManager.Instance.OpenShopButtonClick();
		EngineHost.RunFrames(3);
		CarouselCharacterHandler ch = MainScene.Get<CarouselCharacterHandler>();
		CarouselHandler c = ch.GetComponent<CarouselHandler>();
		ScrollRect sr = ch.GetComponent<ScrollRect>();
		Assert.Equal(PlayableCharacter.BARFILA_BHEEM, ch._CurrentCharacterInCenter);

		// A negative x delta drags the content left, toward later items.
		PointerEventData e = new PointerEventData(null) { delta = new Vector2(-50f, 0f) };
		// Both the ScrollRect and the CarouselHandler get each event, as they would from the event
		// system.
		sr.OnBeginDrag(e); c.OnBeginDrag(e);
		for (int i = 0; i < 5; i++) { sr.OnDrag(e); EngineHost.RunFrames(1); }
		sr.OnEndDrag(e); c.OnEndDrag(e);
		// Six seconds let the inertia die out and the drag-end clamp snap to an item.
		EngineHost.RunSeconds(6);
		float x = sr.content.anchoredPosition.x;
		// Items sit 200 units apart, so x = -600 gives idx 3. The check that follows requires the
		// drag to have moved, but not as far as the last item.
		int idx = (int)Math.Round(-x / 200f);
		Assert.True(idx > 0 && idx < 7, "x " + x);
		Assert.Equal(-200f * idx, x, 2);
		Assert.Equal(c.GetAllCarouselItems()[idx]._RepresentedPlayableCharacter, ch._CurrentCharacterInCenter);

		// Item 21 is the last one, at -21 × 200 = -4200. A right clamp there must leave the
		// position unchanged.
		Click(c, 21);
		c.ClampTowardsRight(); // already at the right end
		EngineHost.RunFrames(60);
		Assert.Equal(-4200f, sr.content.anchoredPosition.x, 2);
		Assert.Equal(PlayableCharacter.KALIA, ch._CurrentCharacterInCenter);
		Assert.True(c._LeftClampingButton.interactable && !c._RightClampingButton.interactable);

		// The first left clamp moves from item 1 to item 0. The second, already at the left end,
		// must do nothing.
		Click(c, 1);
		c.ClampTowardsLeft();
		EngineHost.RunFrames(60);
		c.ClampTowardsLeft();
		EngineHost.RunFrames(60);
		Assert.Equal(0f, sr.content.anchoredPosition.x, 2);
		Assert.True(!c._LeftClampingButton.interactable && c._RightClampingButton.interactable);

		MainScene.Get<StoreScreenController>()._StoreScreen.transform.Find("Home").GetComponent<Button>().onClick.Invoke();
		NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.DEEPIKA, (int)CharacterStatus.SELECTED);
		GameManager.Instance.OpenShopButtonClick(); // the store opens on the selected character, a daily reward's too
		EngineHost.RunFrames(3);
		Assert.Equal(PlayableCharacter.DEEPIKA, ch._CurrentCharacterInCenter);
		// -3400 is item 17. Neither end is reached, so both clamp buttons are enabled.
		Assert.Equal(-3400f, sr.content.anchoredPosition.x, 2);
		Assert.True(c._LeftClampingButton.interactable && c._RightClampingButton.interactable);
		Scene.NoExceptions();
	}

	[Fact]
	public void MountCarousel_ReportsTheMount_UnknownMountFallsBackToDog()
	{
		Load(Days(-1, -1, 0));
		StoreScreenController ssc = MainScene.Get<StoreScreenController>();
		ssc.LaunchFromTutorial(MountType.Buffalo, MountUpgradeType.Shield);
		EngineHost.RunFrames(3);
		CarouselMountsHandler mh = ssc._MountsCarousel;
		Assert.Equal((MountType.Buffalo, MountUpgradeType.Shield), (mh._CurrentMountTypeInCenter, mh._CurrentMountUpgradeTypeInCenter));

		// Item 2 of the mount carousel is the rickshaw with no upgrade.
		Click(mh.GetComponent<CarouselHandler>(), 2);
		Assert.Equal((MountType.Rickshaw, MountUpgradeType.None), (mh._CurrentMountTypeInCenter, mh._CurrentMountUpgradeTypeInCenter));

		// A mount type with no carousel item makes the carousel fall back to the dog.
		ssc.LaunchFromTutorial(MountType.Sheep, MountUpgradeType.None);
		EngineHost.RunFrames(3);
		Assert.Equal((MountType.Dog, MountUpgradeType.None), (mh._CurrentMountTypeInCenter, mh._CurrentMountUpgradeTypeInCenter));
		Scene.NoExceptions();
	}

	[Fact]
	public void DailyRewards_FirstTimeShowsD0_TutorialRunAndSameDayDoNot()
	{
		// After the tutorial, the unlock time exists but the D0 key doesn't yet.
		DailyRewardsHandler dr = Load(null); // first install: the tutorial runs
		Assert.False(dr._PanelRef.activeSelf);
		Assert.True(PlayerPrefs.HasKey("DR_KEY_LAST_UNLOCKED_TIME") && !PlayerPrefs.HasKey("DR_KEY_SHOWD0"));

		dr = Load(() => PlayerPrefs.SetInt("TUTORIAL_SHOWN", 2));
		Assert.True(dr._PanelRef.activeSelf && On(dr._BtnHome));
		Assert.Equal(1, PlayerPrefs.GetInt("DR_KEY_SHOWD0"));
		// On the D0 panel all seven days are locked and none glows. Unlock reads "Unlock Tomorrow"
		// because day 1 opens the next day.
		Assert.All(Enumerable.Range(0, 7), i => Assert.True(Info(dr, i).IsLocked() && !Info(dr, i)._Glow.activeSelf));
		Assert.True(On(dr._BtnUnlock) && !On(dr._BtnPlay));
		Assert.Equal("Unlock Tomorrow", dr._BtnUnlock.GetComponentInChildren<Text>().text);
		UntilScheduled(3);
		Assert.Equal(3, UnityBridge.Scheduled.Count);
		Assert.All(UnityBridge.Scheduled, n => Assert.StartsWith("Your day 1 ", n.Title));

		// On the same day with D1 already unlocked and claimed, loading neither shows the panel
		// nor schedules anything.
		dr = Load(Days(0, 0, 0));
		Assert.False(dr._PanelRef.activeSelf);
		Assert.Empty(UnityBridge.Scheduled);
		Scene.NoExceptions();
	}

	[Fact]
	public void DailyRewards_NextUnlockedOnlyWhenTheLastWasClaimed()
	{
		// Two days have passed but D2 was never claimed, so Unlocked stays at 1. Only one reward
		// is unlocked per claim, however many days go by.
		DailyRewardsHandler dr = Load(Days(1, 0, 2));
		Assert.Equal(1, PlayerPrefs.GetInt(Unlocked));
		Assert.True(Info(dr, 1)._Glow.activeSelf && Info(dr, 2).IsLocked());
		Assert.False(On(dr._BtnHome));
		Scene.NoExceptions();
	}

	[Fact]
	public void DailyRewards_EndOfCycle_D7AndLaterNotScheduled()
	{
		// With D6 claimed a day ago, the last reward (index 6) glows. OnPlayClicked is called
		// directly here, not through the button.
		DailyRewardsHandler dr = Load(Days(5, 5, 1));
		Assert.True(Info(dr, 6)._Glow.activeSelf);
		dr.OnPlayClicked();
		EngineHost.RunFrames(10);
		Assert.Equal(PlayableCharacter.RAJNI, NewStoreManager.GetSelectedPlayableCharacter());
		Assert.Equal(6, PlayerPrefs.GetInt(Claimed));
		// Nothing is expected, so the wait runs its full length before the empty check and the log
		// check.
		UntilScheduled(1);
		Assert.Empty(UnityBridge.Scheduled);
		Assert.Contains(Scene.Log, l => l.Contains("D7 and later"));

		// the next day: all claimed, the player is switched back to Barfila, no forced mode
		dr = Load(() => { Days(6, 6, 1)(); NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.RAJNI, (int)CharacterStatus.SELECTED); });
		Assert.Equal(PlayableCharacter.BARFILA_BHEEM, NewStoreManager.GetSelectedPlayableCharacter());
		Assert.Equal(7, PlayerPrefs.GetInt(Unlocked));
		Assert.True(dr._PanelRef.activeSelf && On(dr._BtnHome));
		Assert.All(Enumerable.Range(0, 7), i => Assert.True(Info(dr, i)._Check.activeSelf));
		Assert.Empty(UnityBridge.Scheduled);
		Scene.NoExceptions();
	}

	[Fact]
	public void DailyRewards_SelectionShowsPlayTryOrUnlock()
	{
		// With D1 claimed and D2 unlocked, a claimed day shows Try Later, the next day shows
		// Unlock, and the unlocked day shows Play.
		DailyRewardsHandler dr = Load(Days(0, 0, 1)); // forced mode, D2 next
		Click(dr._CarouselHandler, 0);
		Assert.True(On(dr._BtnTryLater) && !On(dr._BtnTry) && !On(dr._BtnPlay));
		Click(dr._CarouselHandler, 2);
		Assert.True(On(dr._BtnUnlock));
		Assert.Equal("Unlock Tomorrow", dr._BtnUnlock.GetComponentInChildren<Text>().text);
		Click(dr._CarouselHandler, 4);
		// The days left are the index minus Unlocked, so item 4 with Unlocked 1 gives 3 days.
		Assert.Equal("Unlock in 3 days", dr._BtnUnlock.GetComponentInChildren<Text>().text);
		Assert.Equal("Day 5: play as SRK", dr._DescTextRef.text);
		Click(dr._CarouselHandler, 1);
		Assert.True(On(dr._BtnPlay) && !On(dr._BtnUnlock));

		Click(dr._CarouselHandler, 0);
		dr._BtnTryLater.onClick.Invoke(); // the claimed reward's Play button: the next reward claimed
		Assert.Equal(1, PlayerPrefs.GetInt(Claimed));
		// Now that D2 is claimed, the panel opened from the start screen is non-forced, so a
		// claimed day shows Try instead of Try Later.
		ShowFromStartScreen(); // not forced now
		Assert.True(On(dr._BtnHome));
		Click(dr._CarouselHandler, 0);
		Assert.True(On(dr._BtnTry) && !On(dr._BtnTryLater));
		Scene.NoExceptions();
	}

	[Fact]
	public void DailyRewards_TryStartsATrialOnlyOnlineWithAWatchedAd()
	{
		// The unlock is on the same day, so the panel stays closed on load and ShowFromStartScreen
		// opens it.
		DailyRewardsHandler dr = Load(Days(2, 2, 0));
		ShowFromStartScreen();
		Click(dr._CarouselHandler, 0);
		EngineHost.InternetReachable = false;
		dr._BtnTry.onClick.Invoke();
		EngineHost.RunFrames(3);
		// While offline, Try opens the no-internet pop-up and leaves the panel open.
		Assert.True(MainScene.Get<InternetConnectionHandler>()._NoInternetPopUp.activeSelf);
		Assert.True(dr._PanelRef.activeSelf);

		EngineHost.InternetReachable = true;
		dr.OnTryClicked(); // the ad is not watched
		EngineHost.RunFrames(3);
		// While online with no ad watched, the panel closes but no trial starts.
		Assert.False(dr._PanelRef.activeSelf);
		Assert.False(DailyRewardsHandler.IsDailyRewardTrialActive());

		ShowFromStartScreen();
		Click(dr._CarouselHandler, 0);
		HeyZapHandler.TestAdWatched = true;
		dr.OnTryClicked();
		EngineHost.RunFrames(30);
		// The flag is cleared right away so later steps and tests don't get a watched ad.
		HeyZapHandler.TestAdWatched = false;
		Assert.True(DailyRewardsHandler.IsDailyRewardTrialActive());
		Assert.True(MainScene.Get<CharacterSwitcher>()._Characters[(int)PlayableCharacter.SALMAN].activeSelf);
		Assert.Equal(GameState.IN_PLAY, GameManager.Instance._GameState);
		GameManager.Instance.GameOver();
		EngineHost.RunSeconds(5.5f); // the trial's game over: the selected character back
		Assert.False(DailyRewardsHandler.IsDailyRewardTrialActive());
		// Once the trial ends, the saved selection is shown again in place of the trial character.
		Assert.True(MainScene.Get<CharacterSwitcher>()._Characters[(int)NewStoreManager.GetSelectedPlayableCharacter()].activeSelf);
		Assert.False(MainScene.Get<CharacterSwitcher>()._Characters[(int)PlayableCharacter.SALMAN].activeSelf);
		Scene.NoExceptions();
	}

	[Fact]
	public void DailyRewards_DebugUnlocks_CouponOpensOnlyItsUrlOnline()
	{
		DailyRewardsHandler dr = Load(Days(0, 0, 0));
		DailyRewardsHandler.EnableCouponMode(true);
		// The debug unlock for D3 leaves Unlocked at 2 and Claimed at 1.
		dr.Debug_Unlock_D3();
		Assert.Equal((2, 1), (PlayerPrefs.GetInt(Unlocked), PlayerPrefs.GetInt(Claimed)));
		ShowFromStartScreen();
		Assert.True(Info(dr, 1)._Check.activeSelf && Info(dr, 2)._Glow.activeSelf && Info(dr, 3).IsLocked());
		Assert.True(On(dr._BtnClaimCoupon));
		dr._BtnClaimCoupon.onClick.Invoke(); // D3 has no coupon URL
		// D3 has no coupon link, so nothing is opened.
		Assert.Empty(EngineHost.OpenedUrls);

		dr.Debug_Unlock_D7();
		ShowFromStartScreen();
		EngineHost.InternetReachable = false;
		// While offline, the coupon button opens nothing.
		dr.OnCouponClicked();
		EngineHost.InternetReachable = true;
		Assert.Empty(EngineHost.OpenedUrls);
		dr.OnCouponClicked();
		// Online, the D7 coupon opens exactly one link.
		Assert.Equal(new[] { "https://coupons.example/bheem" }, EngineHost.OpenedUrls);

		// The debug unlock for D1 resets Unlocked to 0 and deletes the Claimed key instead of
		// zeroing it.
		dr.Debug_Unlock_D1();
		Assert.True(PlayerPrefs.GetInt(Unlocked) == 0 && !PlayerPrefs.HasKey(Claimed));
		Scene.NoExceptions();
	}
}
