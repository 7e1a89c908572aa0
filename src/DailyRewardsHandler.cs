using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System;
using System.Globalization;

public class DailyRewardsHandler : MonoBehaviour {

	#region Game Object Properties

	private static DailyRewardsHandler _instance;

	// Hook this up to the object which contains the other game objects that must be shown or hidden
	public GameObject _PanelRef;

	// Hook this up to the Panel that shows the text underneath the Daily Rewards scroll.
	public Text _DescTextRef;

	// Hook this up to the Home Button in this scene.
	public Button _BtnHome;

	// Hook this up to the main Play button
	public Button _BtnPlay;

	// Hook this up to the Button which triggers Ad playing
	public Button _BtnTry;

	// Hook this up to the Play button which is shown when the reward is already claimed.
	public Button _BtnTryLater;

	// Hook this up to the Button which indicates how many days more till the reward item is unlocked.
	public Button _BtnUnlock;

	// Hook this up to the Button which triggers Coupon activity when no internet
	public Button _BtnClaimCouponNoInternet;

	// Hook this up to the Button which triggers Coupon activity when there is internet
	public Button _BtnClaimCoupon;

	// Hook this up to the text which asks the player to enable internet
	public Text _TxtEnableInternet;

	// Hook this to the panel which shows D0 message
	public GameObject _PanelD0Text;

	// Hook this to the panel which shows D8 message
	public GameObject _PanelD8Text;

	// Hook this to the Carousel Handler
	public CarouselHandler _CarouselHandler;

	// Hook this to the UnityBridge object
	public UnityBridge _UnityBridgeRef;

	#endregion Game Object Properties


	#region Public Members

	// In absence of decent ways of defining localizable text, setting them here is much easier. 
	public string _TxtUnlockTomorrow = "Unlock Tomorrow";

	/// <summary>
	/// SetUnlockText replaces "{x}" with the number of days.
	/// </summary>
	public string _TxtUnlockAfterDays = "Unlock in {x} days";

	// Number of daily rewards.
	public int _TotalRewards = 7;

	// Set this through EnableCouponMode.
	private bool _ShowCoupons;

	#endregion Public Members

	#region Notifications

	// First reminder interval.
	public uint _FirstReminderInterval = 25;

	// Second reminder interval.
	public uint _SecondReminderInterval = 49;

	// Third reminder interval.
	public uint _ThirdReminderInterval = 97;

	// Setup all the local notification properties with this structure.
	[Serializable]
	public struct LocalNotificationProps
	{
		// Notification Title
		public string _Title;

		// Notification body
		public string _Body;

		// Icon resource name
		public string _ImageName;
	}

	// Structure containing Notification properties for each day's DAILY REWARD.
	[Serializable]
	public struct DailyNotificationProps
	{
		public LocalNotificationProps _First;
		public LocalNotificationProps _Second;
		public LocalNotificationProps _Third;
	}
	
	// Make sure to fill in only seven entries to this array for daily rewards. Rest is NOT supported right now.
	public DailyNotificationProps[] _NotificationProps;

	#endregion Notifications

	#region Internal Data

	/// <summary>
	/// The daily reward info for new reward.
	/// </summary>
	private DailyRewardInfo _nextRewardInfo = null;

	/// <summary>
	/// Flag indicating if the daily rewards screen has been initialized and analyzed for any streak break.
	/// Gets activated on the first instance of daily rewards screen display.
	/// </summary>
	private bool _isDailyRewardsInitialized = false;

	/// <summary>
	/// Stores the last scrolled to item.
	/// </summary>
	private DailyRewardInfo _lastSelectedItemRef = null;

	/// <summary>
	/// Stores references to all the scrollable items.
	/// </summary>
	CarouselItem[] _itemList;

	/// <summary>
	/// The 'tomorrow' - number of days since last unlocked item.
	/// </summary>
	private int _numDaysSinceLastUnlocked = -1;

	/// <summary>
	/// During this session, what is the last reward unlocked - pointer to the above array.
	/// </summary>
	private int _nextReward = 1;

	/// <summary>
	/// The character switcher reference.
	/// </summary>
	private CharacterSwitcher _characterSwitcherRef = null;

	/// <summary>
	/// Play counters for the daily reward characters.
	/// </summary>
	private Dictionary<PlayableCharacter, int> _characterPlayCount = new Dictionary<PlayableCharacter, int>();

	/// <summary>
	/// The preference keys
	/// </summary>
	private static string _DR_KEY_REWARD_UNLOCKED = "DR_KEY_REWARD_UNLOCKED";
	private static string _DR_KEY_REWARD_CLAIMED = "DR_KEY_REWARD_CLAIMED";
	private static string _DR_KEY_LAST_UNLOCKED_TIME = "DR_KEY_LAST_UNLOCKED_TIME";
	private static string _DR_KEY_SHOWD0 = "DR_KEY_SHOWD0"; 

	/// <summary>
	/// The analytics keys
	/// </summary>
	private static string _ANALYTICS_DAILY_REWARDS_SCREEN = "DailyRewards";
	private static string _ANALYTICS_PLAY_AS_FIRST_TIME = "PlayAs:FirstTime";
	private static string _ANALYTICS_PLAY_AS_SELECTED = "PlayAs:Selected";
	private static string _ANALYTICS_PLAY_AS_SWITCH = "PlayAs:Switch";

	/// <summary>
	/// This is a reference to the overlay game object - which creates the dark effect in the background
	/// </summary>
	public GameObject _Overlay;

	/// <summary>
	/// This becomes true whenever a player is shown the daily rewards screen on the main menu
	/// because this is one of the days when there is an unlockable character. The flag gets
	/// cleared when the player presses play, so that the player is not stuck playing the same
	/// character forever.
	/// </summary>
	private bool _forcedMode = false;

	/// <summary>
	/// Flag which is set true when the player comes to the daily rewards screen because he saw it while
	/// the screen is being displayed on Game Over.
	/// </summary>
	private bool _fromEndScreen = false;

	/// <summary>
	/// Set when the carousel is clamped on initialization, so that the initial scroll is disregarded.
	/// </summary>
	private bool _FirstTimeClamp;

	#endregion Internal Data

	#region Function Members

	/// <summary>
	/// Determines whether the daily rewards screen will be shown.
	/// </summary>
	public static bool WillShowDailyRewards()
	{
		if (_instance == null)
		{
			return false;
		}

		return _instance.ShouldShowDailyRewards();
	}

	/// <summary>
	/// Enables or disables the coupon mode.
	/// </summary>
	/// <param name="state">If set to <c>true</c> coupons are shown.</param>
	public static void EnableCouponMode(bool state)
	{
		if (_instance == null)
		{
			return;
		}

		_instance._ShowCoupons = state;
	}

	/// <summary>
	/// Gets a random playable character which can be shown as the character for Daily Rewards D7.
	/// Uses the next reward to determine which all characters are unlocked just for this instance
	/// and returns a random character among the unlocked ones.
	/// </summary>
	/// <returns>
	/// The random d7 unlocked character.
	/// </returns>
	public static UnlockReward GetRandomD7UnlockedCharacter()
	{
		if (_instance == null || _instance._nextReward < 1)
		{
			return UnlockReward.NONE;
		}

		// _itemList is filled in the OnFirstPlay callback, so these statics depend on that having
		// run.
		CarouselItem cItem = _instance._itemList[0];

		if (_instance._nextReward < 2)
		{
			cItem = _instance._itemList[0];
		}
		else
		{
			// The upper bound is exclusive, so with _nextReward 3 the index is 0, 1 or 2. It is
			// clamped in case _nextReward is past the last item.
			int ind = UnityEngine.Random.Range(0, _instance._nextReward);

			if (ind >= _instance._itemList.Length)
			{
				ind = _instance._itemList.Length - 1;
			}
			
			cItem = _instance._itemList[ind];
		}

		DailyRewardInfo dInfo = cItem.gameObject.GetComponent<DailyRewardInfo>();
		
		if (dInfo == null)
		{
			return UnlockReward.NONE;
		}
		
		return dInfo._UnlockReward;
	}

	/// <summary>
	/// Gets the playabale character for D7 reward corresponding to a specific unlock reward.
	/// </summary>
	/// <returns>
	/// The playabale character for D7 reward.
	/// </returns>
	/// <param name='unlockReward'>
	/// Unlock reward.
	/// </param>
	public static PlayableCharacter GetPlayabaleCharacterForD7Reward(UnlockReward unlockReward)
	{
		if (_instance == null || _instance._nextReward < 0)
		{
			return PlayableCharacter.NONE;
		}

		DailyRewardInfo dInfo = _instance.FindDailyRewardInfoForUnlockReward(unlockReward);

		if (dInfo == null)
		{
			return PlayableCharacter.NONE;
		}

		return dInfo._Character;
	}

	/// <summary>
	/// Determines whether the specified character is a D7 character i.e. the character is displayed
	/// on daily rewards screen.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified character is a D7 character; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='pChar'>
	/// True if pchar is d7.
	/// </param>
	public static bool IsPlayableCharacterD7(PlayableCharacter pChar)
	{
		if (_instance == null)
		{
			return false;
		}

		DailyRewardInfo dInfo = _instance.FindDailyRewardInfoForPlayableCharacter(pChar);
		
		if (dInfo == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Gets the description for d7 reward.
	/// </summary>
	/// <returns>
	/// The description for d7 reward.
	/// </returns>
	/// <param name='unlockReward'>
	/// Unlock reward.
	/// </param>
	public static string GetDescriptionForD7Reward(UnlockReward unlockReward)
	{
		if (_instance == null || _instance._nextReward < 0)
		{
			return string.Empty;
		}
		
		DailyRewardInfo dInfo = _instance.FindDailyRewardInfoForUnlockReward(unlockReward);
		
		if (dInfo == null)
		{
			return string.Empty;
		}
		
		return dInfo._TextDescription;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// The static accessors return NONE, empty or false until this instance exists.
		_instance = this;
		_isDailyRewardsInitialized = false;
		_numDaysSinceLastUnlocked = -1;
		// -1 means nothing has been loaded yet. The stored value replaces it on first play.
		_nextReward = -1;
		
		ShowHomeScreen();

		DisableSidePanels();

		_CarouselHandler._OnNewItemInCenter = ( CarouselItem it ) => 
		{
			DailyRewardInfo drInfo = it.GetComponent<DailyRewardInfo>();
			
			if (drInfo != null)
			{
				HandleItemSelected(drInfo);
			}
		};

		// this is necessary because if the game is played rightaway, we should
		// still switch the character we unlocked whether we have shown the rewards screen or not.
		PlayLoop.OnFirstPlay(() =>
		{
			_characterSwitcherRef = PlayerUtil.ThePlayer().GetComponent<CharacterSwitcher>();

			GetAllCarouselItems();
			
			_numDaysSinceLastUnlocked = GetNumberOfDaysSinceLastUnlocked();
			_nextReward = GetLastRewardUnlocked();
			int lastRewardClaimed = GetLastRewardClaimed();

			// Once the last claim reaches the final item index or beyond, the selected character
			// is marked bought and the default character is selected again.
			if (lastRewardClaimed >= (_itemList.Length - 1))
			{
				// we need to switch back to Barfila. This should not happen ideally.
				PlayableCharacter selCharacter = NewStoreManager.GetSelectedPlayableCharacter();
				NewStoreManager.SetPlayableCharacterStatus(selCharacter, (int)CharacterStatus.BOUGHT);
				_characterSwitcherRef.SelectCharacter(PlayableCharacter.BARFILA_BHEEM);
				NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.BARFILA_BHEEM, (int)CharacterStatus.SELECTED);
			}
		});

		// The main menu none the less manages the DAILY REWARDS screen display
		SimpleEventManager.RegisterForEvent(GameEvents.Game_Over_Show, ShowD7FromGameOver);
		_lastSelectedItemRef = null;
		_forcedMode = false;
		_fromEndScreen = false;

		// Coming from the main menu clears the Game Over origin, so ShowHomeScreen does not route
		// back through GameOverManager.
		SimpleEventManager.RegisterForEvent(GameEvents.Main_Menu_Shown, () => { _fromEndScreen = false; HandleDailyRewardsScreen(); });

		InitializeAnalyticsPlayCounters();
		
		RegisterAnalyticEvents();
	}

	/// <summary>
	/// Disables the side panels for the daily rewards screen.
	/// </summary>
	private void DisableSidePanels()
	{
		_PanelD0Text.SetActive(false);
		_PanelD8Text.SetActive(false);
	}

	/// <summary>
	/// Initializes the analytics play counters.
	/// </summary>
	private void InitializeAnalyticsPlayCounters()
	{
		// Dictionary.Add throws on a duplicate key, so this must run only once per instance.
		_characterPlayCount.Add(PlayableCharacter.AMITABH, 0);
		_characterPlayCount.Add(PlayableCharacter.DEEPIKA, 0);
		_characterPlayCount.Add(PlayableCharacter.KATRINA, 0);
		_characterPlayCount.Add(PlayableCharacter.RAJNI, 0);
		_characterPlayCount.Add(PlayableCharacter.SALMAN, 0);
		_characterPlayCount.Add(PlayableCharacter.SRK, 0);
		_characterPlayCount.Add(PlayableCharacter.SUNNY, 0);
	}

	/// <summary>
	/// Finds the daily reward info for unlock reward.
	/// </summary>
	/// <returns>
	/// The daily reward info for unlock reward.
	/// </returns>
	/// <param name='ur'>
	/// UnlockReward.
	/// </param>
	private DailyRewardInfo FindDailyRewardInfoForUnlockReward(UnlockReward ur)
	{
		int ind = Array.FindIndex(_itemList, x => x.gameObject.GetComponent<DailyRewardInfo>()._UnlockReward == ur);
		
		if (ind < 0)
		{
			return null;
		}
		
		return _itemList[ind].gameObject.GetComponent<DailyRewardInfo>();
	}

	/// <summary>
	/// Finds the daily reward info for playable character.
	/// </summary>
	/// <returns>
	/// The daily reward info for playable character.
	/// </returns>
	/// <param name='pChar'>
	/// P char.
	/// </param>
	private DailyRewardInfo FindDailyRewardInfoForPlayableCharacter(PlayableCharacter pChar)
	{
		int ind = Array.FindIndex(_itemList, x => x.gameObject.GetComponent<DailyRewardInfo>()._Character == pChar);

		if (ind < 0)
		{
			return null;
		}

		return _itemList[ind].gameObject.GetComponent<DailyRewardInfo>();
	}

	/// <summary>
	/// Registers the analytic events.
	/// </summary>
	private void RegisterAnalyticEvents()
	{
		SimpleEventManager.RegisterForEvent(
			GameEvents.GamePlay_Started,
				() => 
				{
					PlayableCharacter pChar = NewStoreManager.GetSelectedPlayableCharacter();

					// This range check relies on the characters from AMITABH to SUNNY being
					// contiguous in the enum.
					if (pChar < PlayableCharacter.AMITABH || pChar > PlayableCharacter.SUNNY)
					{
						// not a d7 character.
						return;
					}
				}
			);
	}

	/// <summary>
	/// Shows the D7 from game over.
	/// </summary>
	private void ShowD7FromGameOver()
	{
		// The rewards screen opens from Game Over only until the first-time key is stored. The
		// handler then removes itself, so it runs once per instance at most.
		if (IsFirstTime())
		{
			_fromEndScreen = true;
			HandleDailyRewardsScreen();
			SimpleEventManager.DeRegisterForEvent(GameEvents.Game_Over_Show, ShowD7FromGameOver);
		}
	}

	/// <summary>
	/// Analytics hook.
	/// </summary>
	private void AnalyticsHook()
	{
		if ((IsFirstTime() == false) &&
			(_nextReward >= -1) &&
			(_nextReward < 6))
		{
			// The -1 to 5 range maps to indexes 0 to 6, so at least seven carousel items are
			// needed.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:" + (_itemList[_nextReward+1]).GetComponent<DailyRewardInfo>()._Character.ToString() + ":Unlocked:", (float)_numDaysSinceLastUnlocked);
		}
	}

	/// <summary>
	/// This is the main function which defines how the daily rewards screen will be displayed. Pressing play button will
	/// not play the respective character in the daily rewards screen, but if you press play from the home page, then that
	/// is the character which will be played.
	/// </summary>
	private void HandleDailyRewardsScreen()
	{
		if(TutorialModeManager.IsTutorialEnabled())
		{
			// During the tutorial the clock starts only if no unlock time is stored yet, so the
			// first day is counted from here.
			if(_numDaysSinceLastUnlocked < 0)
			{
				SetLastUnlockedTime();
			}
			
			return;
		}

		if (ShouldShowDailyRewards())
		{
			// This is logged before ProcessNextReward moves _nextReward, so _nextReward + 1 names
			// the item it is about to unlock.
			AnalyticsHook();
			EnableHomeButton(true);
			SetFirstTimeComplete();

			// if a day has passed since the last unlock, the next reward has not been given yet.
			// this will give it by moving the current next reward by 1
			if (_numDaysSinceLastUnlocked > 0)
			{
				ProcessNextReward();
			}

			// if there is still not a completed cycle, then set the after number of days the unlocked time.
			// set the 'tomorrow' character and show the 'try' button only. Also just in case the player presses
			// a back at that instance, we goto the home screen. We need him to get the unlock experience.
			if ((_nextReward >= 0) && (_nextReward < _itemList.Length))
			{
				_forcedMode = true;
				EnableHomeButton(false);
			}
			else // this is when all of them are unlocked and claimed. Local notifications must be scheduled.
			{
				SetLastUnlockedTime();
				HandleNotifications();
			}

			ShowDailyRewardScreen();

			// The cached count is refreshed from storage after the steps above, which may have
			// reset the unlock time.
			_numDaysSinceLastUnlocked = GetNumberOfDaysSinceLastUnlocked();
		}
	}

	/// <summary>
	/// Sets the be not first time.
	/// </summary>
	private void SetFirstTimeComplete()
	{
		// Only the presence of the key matters. IsFirstTime checks HasKey and never reads the
		// value.
		if (ZPlayerPrefs.HasKey(_DR_KEY_SHOWD0))
		{
			return;
		}

		ZPlayerPrefs.SetInt(_DR_KEY_SHOWD0, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Schedules the local notification.
	/// </summary>
	/// <param name='id'>
	/// Id.
	/// </param>
	/// <param name='delayMs'>
	/// Delay in milliseconds.
	/// </param>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='body'>
	/// Body.
	/// </param>
	/// <param name='ticker'>
	/// Ticker.
	/// </param>
	/// <param name='icon'>
	/// Icon.
	/// </param>
	/// <param name='image'>
	/// Image.
	/// </param>
	private void ScheduleLocalNotification(int id, int delayMs, string title, string body, string ticker, string icon, string image, string buttonCopy, string gaTrackingLabel, string gaPropertyID)
	{
		GoogleAnalyticsV4.getInstance().LogEvent("PN", "scheduled", gaTrackingLabel, 1);
		_UnityBridgeRef.ScheduleLocalNotification(id, delayMs, title, body, ticker, icon, image, buttonCopy, false, gaTrackingLabel, gaPropertyID);
	}

	/// <summary>
	/// Handles the notifications. This function is the one which schedules local notifications.
	/// </summary>
	private void HandleNotifications()
	{
		if (_nextReward >= 6)
		{
			Debug.LogWarning("Scheduling notifications for D7 and later is not implemented");
			return;
		}

		// Calculate the time after which the notifications must be displayed.
		int firstReminderTime = (int)_FirstReminderInterval * 60 * 60 * 1000;
		int secondReminderTime = (int)_SecondReminderInterval * 60 * 60 * 1000;
		int thirdReminderTime = (int)_ThirdReminderInterval * 60 * 60 * 1000;

		// The guard above keeps _nextReward at 5 or less, so the index runs from 0 (for -1) to 6
		// and the array needs seven entries. The reminders describe the item that will unlock
		// next.
		DailyNotificationProps rewardNotificationProps = _NotificationProps[_nextReward + 1];

		// Write the notification images to the persistent data path.

		string firstImagePath = Application.persistentDataPath + "/d7_notif1.jpg";
		byte[] firstImageBytes = Resources.Load<TextAsset>(rewardNotificationProps._First._ImageName).bytes;
	
		string secondImagePath = Application.persistentDataPath + "/d7_notif2.jpg";
		byte[] secondImageBytes = Resources.Load<TextAsset>(rewardNotificationProps._Second._ImageName).bytes;

		string thirdImagePath = Application.persistentDataPath + "/d7_notif3.jpg";
		byte[] thirdImageBytes = Resources.Load<TextAsset>(rewardNotificationProps._Third._ImageName).bytes;

		string buttonCopy = "Play Chhota Bheem Game";

		// Resources.Load has to run on the main thread, so the bytes are read first. Only the file
		// writes run on the background queue. Scheduling is queued back to the foreground after
		// all three writes, so the image paths exist when the notifications are handed over.
		ThreadingUtils.RunOnBackgroundQueue(
			() => 
			{
			File.WriteAllBytes(firstImagePath, firstImageBytes);
			File.WriteAllBytes(secondImagePath, secondImageBytes);
			File.WriteAllBytes(thirdImagePath, thirdImageBytes);

				ThreadingUtils.RunOnForegroundQueue(
					() =>
					{
						ScheduleLocalNotification((int)PushNotificationIds.DailyRewards_FirstReminder, firstReminderTime, rewardNotificationProps._First._Title, rewardNotificationProps._First._Body, rewardNotificationProps._First._Title, "small_icon", firstImagePath, buttonCopy, "daily_notif1", GoogleAnalyticsV4.GAPropertyID());
						ScheduleLocalNotification((int)PushNotificationIds.DailyRewards_SecondReminder, secondReminderTime, rewardNotificationProps._Second._Title, rewardNotificationProps._Second._Body, rewardNotificationProps._Second._Title, "small_icon", secondImagePath, buttonCopy, "daily_notif2", GoogleAnalyticsV4.GAPropertyID());
						ScheduleLocalNotification((int)PushNotificationIds.DailyRewards_ThirdReminder, thirdReminderTime, rewardNotificationProps._Third._Title, rewardNotificationProps._Third._Body, rewardNotificationProps._Third._Title, "small_icon", thirdImagePath, buttonCopy, "daily_notif3", GoogleAnalyticsV4.GAPropertyID());
					}
				);
			}
		);

		// This is logged right away on the main thread, without waiting for the background writes
		// or the scheduling.
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:" + ((_itemList[_nextReward + 1]).GetComponent<DailyRewardInfo>()._Character.ToString()) + ":PN:Scheduled");
	}
	
	/// <summary>
	/// Enables the home button.
	/// </summary>
	/// <param name='state'>
	/// If set to <c>true</c> we enable.
	/// </param>
	private void EnableHomeButton(bool state)
	{
		if (_BtnHome != null)
			_BtnHome.gameObject.SetActive(state);

		// The screen is flagged active whether or not the home button is shown. Only the back
		// handler differs.
		BackButtonHandler.IsDailyRewardsScreenActive = true;
		
		if (state == true)
		{
			BackButtonHandler.forDailyRewardsScreen = ( )=>
			{
				BackButtonHandler.IsDailyRewardsScreenActive = false;
				ShowHomeScreen();
			};
		}
		else
		{
			// In forced mode back does nothing, so the player has to press play and claim.
			BackButtonHandler.forDailyRewardsScreen =( )=> { /* do nothing. It will stay on this screen */ };
		}
	}

	/// <summary>
	/// Shows the daily rewards.
	/// </summary>
	public void ShowHomeScreen()
	{
		// When the screen was opened from Game Over, going home also has to run the Game Over home
		// flow.
		if (_fromEndScreen == true)
		{
			GameOverManager goMgr = GameManager.Instance.gameObject.GetComponent<GameOverManager>();
			goMgr.ShowHome();
		}

		if (_PanelRef != null)
		{
			_PanelRef.SetActive(false);
		}

		_forcedMode = false;
		BackButtonHandler.IsDailyRewardsScreenActive = false;
	}

	/// <summary>
	/// Handler for the special home page play click. This is where we save the character which must be played
	/// and we also set the next reward claimed.
	/// </summary>
	public void OnPlayClicked()
	{
		if (_lastSelectedItemRef != null)
		{
			NewStoreManager.SetPlayableCharacterStatus(_lastSelectedItemRef._Character, (int)CharacterStatus.SELECTED);
			// switch the character if anything else has been selected.
			_characterSwitcherRef.SelectCharacter(_lastSelectedItemRef._Character);
			PlayerAnimationController.ResetPlayerForHome();
		}

		SetLastRewardClaimed(_nextReward);
		// ShowHomeScreen clears _forcedMode, so the value is captured first to choose the
		// analytics label.
		bool forcedMode = _forcedMode;
		ShowHomeScreen();

		if (forcedMode)
		{
			CBHAAnalyticsHandler.ReportUIButtonPress(_ANALYTICS_DAILY_REWARDS_SCREEN, _ANALYTICS_PLAY_AS_FIRST_TIME);
		}
		else
		{
			// In this path _lastSelectedItemRef comes from ShowDailyRewardScreen or the carousel
			// callback.
			if (_lastSelectedItemRef._Character == NewStoreManager.GetSelectedPlayableCharacter())
			{
				CBHAAnalyticsHandler.ReportUIButtonPress(_ANALYTICS_DAILY_REWARDS_SCREEN, _ANALYTICS_PLAY_AS_SELECTED);
			}
			else
			{
				CBHAAnalyticsHandler.ReportUIButtonPress(_ANALYTICS_DAILY_REWARDS_SCREEN, _ANALYTICS_PLAY_AS_SWITCH);
			}
		}
		// mark the unlocked as the current time.
		SetLastUnlockedTime();
		HandleNotifications();
	}

	/// <summary>
	/// Determines if daily rewards trial is in progress.
	/// </summary>
	/// <returns>
	/// <c>true</c> if daily reward trial is in progress; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsDailyRewardTrialActive()
	{
		return _TrialModeActive;
	}

	/// <summary>
	/// Ends the daily reward trial mode.
	/// </summary>
	public static void EndDailyRewardTrialMode()
	{
		_TrialModeActive = false;
	}

	/// <summary>
	/// On try button clicked.
	/// </summary>
	public void OnTryClicked()
	{
		InternetConnectionHandler.MaybeShowNoInternetPopup((bool hasInternet) =>
		{
			PlayableCharacter p = _lastSelectedItemRef._Character;
			
			if (hasInternet && HeyZapHandler.IsHeyzapAvailable())
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Try:" + Extensions.TrimForGA(p.ToString()) + ":HasInternet");
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Try:HasInternet");
				HeyZapHandler.ShowIncentivizedAd(new Action<bool>(OnVideoViewComplete));
			}
			else
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Try:NoInternet");
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Try:" + Extensions.TrimForGA(p.ToString()) + ":NoInternet");
			}
			
			CBHAAnalyticsHandler.ReportUIButtonPress("DailyRewards", "TryClick");
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Try:" + Extensions.TrimForGA(p.ToString()));
		});
	}

	private static bool _TrialModeActive = false;

	/// <summary>
	/// Follow up on video view completion.
	/// </summary>
	/// <param name="status">If set to <c>true</c> status.</param>
	public void OnVideoViewComplete(bool status)
	{
		if (status == true)
		{
			if (_lastSelectedItemRef != null)
			{
				// This flag is static and stays set until EndDailyRewardTrialMode is called.
				_TrialModeActive = true;
				_characterSwitcherRef.SelectCharacter(_lastSelectedItemRef._Character);

				// The terrain is reinitialized before the player resumes and the game starts, so
				// the trial begins on the trial start terrain.
				GameTerrainHandler.GetReference().ReInitializeWithTerrain(
					GameManager.GetTrialModeStartTerrainName(),
					TerrainLoader.GetStartTerrainFeatures()
					);

				PlayerAnimationController.ResumePlayer();
				GameManager.Instance.PlayGame();
			}
		}
		
		// This runs whether or not the ad finished, so the rewards panel always closes.
		ShowHomeScreen();
	}

	/// <summary>
	/// Since last play time, if the daily reward has been reached, we process the next
	/// daily reward and give it to the user.
	/// </summary>
	private void ProcessNextReward()
	{
		if (_nextReward >= _itemList.Length)
		{
			// do not move any further as this will overshoot any array boundaries
			return;
		}

		int claimed = GetLastRewardClaimed();

		// A stored claim of -1 (never claimed) blocks any advance while _nextReward is 0 or more.
		if (claimed < _nextReward)
		{
			return;
		}

		// The streak only moves when the current next reward has been claimed. With unlocked 2 and
		// claimed 1 nothing changes. With claimed 2 it moves to 3 and the new value is saved at
		// once.
		++_nextReward;
		SetLastRewardUnlocked(_nextReward);
	}

	#endregion Function Members

	#region Game public interface

	/// <summary>
	/// Call this function when the player clicks the 'Claim Rewards' button from main menu.
	/// </summary>
	public void ShowDailyRewards()
	{
		EnableHomeButton(true);
		ShowDailyRewardScreen();

		CBHAAnalyticsHandler.ReportUIButtonPress("StartScreen", "DailyRewardsButton");
	}

	#endregion Game public interface

	#region Utility functions
	
	/// <summary>
	/// Gets all carousel items.
	/// </summary>
	private void GetAllCarouselItems()
	{
		// array
		int n = _CarouselHandler._MyContent.transform.childCount;
		int m = 0; // m is the index into _ItemList
		// The array is sized for every child but two. The loop fills slots in child order and
		// skips children without a CarouselItem, e.g. 9 children give 7 items.
		_itemList = new CarouselItem[n-2]; // since we have two dummy items

		Transform contentTransform = _CarouselHandler._MyContent.transform;

		for (int i = 0; i < n; i++)
		{
			CarouselItem cItem = contentTransform.GetChild(i).GetComponent<CarouselItem>();
			
			if (cItem == null)
			{
				continue;
			}
			
			_itemList[m++] = cItem;
		}
	}

	/// <summary>
	/// Resets the streak.
	/// </summary>
	private void ResetStreak()
	{
		SetLastRewardUnlocked(1);
	}

	/// <summary>
	/// Sets the last unlocked time.
	/// </summary>
	private void SetLastRewardUnlocked(int id)
	{
		ZPlayerPrefs.SetInt(_DR_KEY_REWARD_UNLOCKED, id);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the last claimed time.
	/// </summary>
	private void SetLastRewardClaimed(int id)
	{
		ZPlayerPrefs.SetInt(_DR_KEY_REWARD_CLAIMED, id);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the last unlocked time limit.
	/// </summary>
	private void SetLastUnlockedTime()
	{
		// The time is written with the invariant culture, and GetNumberOfDaysSinceLastUnlocked
		// parses it the same way, so it round-trips whatever the device locale is.
		ZPlayerPrefs.SetString(_DR_KEY_LAST_UNLOCKED_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
		_numDaysSinceLastUnlocked = GetNumberOfDaysSinceLastUnlocked();
	}

	/// <summary>
	/// Determines whether streak is broken.
	/// </summary>
	/// <returns>
	/// <c>true</c> if streak is broken; otherwise, <c>false</c>.
	/// </returns>
	private bool IsStreakBroken()
	{
		if (_numDaysSinceLastUnlocked > 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Gets the last reward unlocked.
	/// </summary>
	/// <returns>
	/// The last reward unlocked.
	/// </returns>
	private int GetLastRewardUnlocked()
	{
		if (ZPlayerPrefs.HasKey(_DR_KEY_REWARD_UNLOCKED) == true)
		{
			return ZPlayerPrefs.GetInt(_DR_KEY_REWARD_UNLOCKED);
		}

		// -1 means no reward unlocked has ever been stored.
		return -1;
	}

	/// <summary>
	/// Gets the last reward claimed.
	/// </summary>
	/// <returns>
	/// The last reward claimed.
	/// </returns>
	private int GetLastRewardClaimed()
	{
		if (ZPlayerPrefs.HasKey(_DR_KEY_REWARD_CLAIMED))
		{
			return ZPlayerPrefs.GetInt(_DR_KEY_REWARD_CLAIMED);
		}

		// -1 means no reward has ever been claimed.
		return -1;
	}

	/// <summary>
	/// Gets the number of days since last unlocked.
	/// </summary>
	/// <returns>
	/// The number of days since last unlocked.
	/// </returns>
	private int GetNumberOfDaysSinceLastUnlocked()
	{
		if (ZPlayerPrefs.HasKey(_DR_KEY_LAST_UNLOCKED_TIME))
		{
			string lastUnlockedDateStr = ZPlayerPrefs.GetString(_DR_KEY_LAST_UNLOCKED_TIME);
			DateTime lastUnlockedDate = DateTime.Parse(lastUnlockedDateStr, CultureInfo.InvariantCulture);
			
			// TimeSpan.Days counts whole 24-hour periods, not calendar days. Unlocking at 23:00
			// and checking at 22:00 the next day gives 0. The result goes negative if the device
			// clock is set back.
			return DateTime.Now.Subtract(lastUnlockedDate).Days;
		}
		
		return -1;
	}

	/// <summary>
	/// Determines whether this instance is first time.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is first time; otherwise, <c>false</c>.
	/// </returns>
	private bool IsFirstTime()
	{
		if (!ZPlayerPrefs.HasKey(_DR_KEY_SHOWD0))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether daily rewards should show.
	/// </summary>
	/// <returns>
	/// <c>true</c> if daily rewards should show; otherwise, <c>false</c>.
	/// </returns>
	public bool ShouldShowDailyRewards()
	{
		if (IsFirstTime() == true)
		{
			return true;
		}

		// -1 (no unlock time stored) does not show the screen after the first time. Only a full
		// day or more does.
		if (_numDaysSinceLastUnlocked > 0)
		{
			return true;
		}

		return false;
	}

	#endregion Utility functions

	#region Screen UI functions

	/// <summary>
	/// Call this function to show the daily rewards screen.
	/// </summary>
	private void ShowDailyRewardScreen()
	{
		if (_PanelRef != null)
		{
			// Item 0 is a default selection until InitializeDailyRewards clamps to the proper
			// item.
			_lastSelectedItemRef = _itemList[0].gameObject.GetComponent<DailyRewardInfo>();
			_PanelRef.SetActive(true);
			AnimateOverlay();

			if (_isDailyRewardsInitialized == false)
			{
				InitializeDailyRewards();
			}

			HandleSidePanels();
			CBHAAnalyticsHandler.ReportScreen(_ANALYTICS_DAILY_REWARDS_SCREEN);
		}
	}

	/// <summary>
	/// Handles the side panels.
	/// </summary>
	private void HandleSidePanels()
	{
		DisableSidePanels();
	}

	/// <summary>
	/// Handles Item selection by the Scroll Rect.
	/// </summary>
	private void HandleGlow(DailyRewardInfo drInfo)
	{
		if (_lastSelectedItemRef != null)
		{
			_lastSelectedItemRef.EnableGlow(false);
		}
		
		drInfo.EnableGlow(true);
	}

	/// <summary>
	/// Hides all buttons.
	/// </summary>
	private void HideAllButtons()
	{
		_BtnUnlock.gameObject.SetActive(false);
		_BtnTry.gameObject.SetActive(false);
		_BtnTryLater.gameObject.SetActive(false);
		_BtnPlay.gameObject.SetActive(false);
		_BtnClaimCouponNoInternet.gameObject.SetActive(false);
		_BtnClaimCoupon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Handles the item selected.
	/// </summary>
	private void HandleItemSelected(DailyRewardInfo drInfo)
	{
		_DescTextRef.text = drInfo._TextDescription;
		HideAllButtons();

		_TxtEnableInternet.gameObject.SetActive(false);

		// Only the next reward gets Play. Locked items get Unlock. Already unlocked items get Try,
		// or TryLater in forced mode.
		if (drInfo == _nextRewardInfo)
		{
			_BtnPlay.gameObject.SetActive(true);

			if (_ShowCoupons == true)
			{
				if (InternetConnectionHandler.HasInternetConnection() == true)
				{
					_BtnClaimCoupon.gameObject.SetActive(true);
				}
				else
				{
					_BtnClaimCouponNoInternet.gameObject.SetActive(true);
					_TxtEnableInternet.gameObject.SetActive(true);
				}
			}
			
			// The first selection callback after ClampToItem comes from the clamp, not a user
			// scroll, so it is not reported. The flag is cleared on that callback.
			if (_FirstTimeClamp == false)
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Scroll:" + Extensions.TrimForGA(drInfo._Character.ToString()));
			}
			
			_FirstTimeClamp = false;
			_lastSelectedItemRef = drInfo;
		}
		else
		{
			if (drInfo.IsLocked())
			{
				_BtnUnlock.gameObject.SetActive(true);
				SetUnlockText(drInfo);
			}
			else
			{
				if (_forcedMode == true)
				{
					_BtnTryLater.gameObject.SetActive(true);
				}
				else
				{
					_BtnTry.gameObject.SetActive(true);
				}
			}

			_lastSelectedItemRef = drInfo;
			HandleSidePanels();

			if (_FirstTimeClamp == false)
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyRewards:Scroll:" + Extensions.TrimForGA(drInfo._Character.ToString()));
			}

			_FirstTimeClamp = false;
		}
	}

	/// <summary>
	/// Sets the unlock text, either to Unlock tomorrow or to some n-days unlock text
	/// </summary>
	/// <param name="drInfo">Daily reward info.</param>
	private void SetUnlockText(DailyRewardInfo drInfo)
	{
		string textToSet = _TxtUnlockTomorrow;
		
		CarouselItem cItem = drInfo.transform.GetComponent<CarouselItem>();
		
		if (cItem != null)
		{
			int ind = Array.IndexOf(_itemList, cItem);
			
			if (ind >= 0)
			{
				// This is the distance from the next reward. Item 5 with next reward 2 gives
				// "Unlock in 3 days". A distance of 1 or less keeps the "tomorrow" text.
				ind = ind - _nextReward;
				if (ind > 1)
				{
					textToSet = _TxtUnlockAfterDays.Replace("{x}", "" + ind);
				}
			}
		}
		
		_BtnUnlock.GetComponentInChildren<Text>().text = textToSet;
	}

	/// <summary>
	/// Sets the list to trial mode corresponding to number.
	/// </summary>
	/// <param name="ind">Index of characters to be enabled.</param>
	private void SetRewardsToTrialMode(int ind)
	{
		// The index is clamped to the last item. A negative index unlocks nothing.
		ind = ind >= _itemList.Length ? _itemList.Length - 1 : ind;
		DailyRewardInfo drInfo = null;

		for (int i = 0; i <= ind; i++)
		{
			drInfo = _itemList[i].GetComponent<DailyRewardInfo>();
			drInfo.SetLocked(false);
			drInfo.EnableGlow(false);
			drInfo.EnableCheck(true);

			if (_ShowCoupons)
			{
				drInfo.ShowCoupon(false);
				drInfo.EnableCoupon(false);
			}
		}
	}

	/// <summary>
	/// Sets the list to locked again.
	/// </summary>
	/// <param name="ind">Index of characters to be locked.</param>
	private void SetRewardsToLockedMode(int ind)
	{
		DailyRewardInfo drInfo = null;
		
		// This starts after the given index, so -1 locks every item.
		for (int i = ind + 1; i < _itemList.Length; i++)
		{
			drInfo = _itemList[i].GetComponent<DailyRewardInfo>();
			drInfo.SetLocked(true);
			drInfo.EnableGlow(false);
			drInfo.EnableCheck(false);

			if (_ShowCoupons)
			{
				drInfo.ShowCoupon(true);
				drInfo.EnableCoupon(false);
			}
		}
	}

	/// <summary>
	/// Displaies all coupons.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	private void DisplayAllCoupons(bool state)
	{
		DailyRewardInfo drInfo = null;
		
		for (int i = 0; i < _itemList.Length; i++)
		{
			drInfo = _itemList[i].GetComponent<DailyRewardInfo>();
			drInfo.ShowCoupon(state);
			drInfo.EnableCoupon(state);
		}
	}

	/// <summary>
	/// Initializes the daily rewards.
	/// </summary>
	private void InitializeDailyRewards()
	{
		if (_ShowCoupons)
		{
			// In coupon mode the description panel is hidden and both coupon buttons start
			// visible.
			_DescTextRef.transform.parent.gameObject.SetActive(false);
			_BtnClaimCoupon.gameObject.SetActive(true);
			_BtnClaimCouponNoInternet.gameObject.SetActive(true);
			
			DisplayAllCoupons(true);
		}
		else
		{
			_DescTextRef.transform.parent.gameObject.SetActive(true);
			_BtnClaimCoupon.gameObject.SetActive(false);
			_BtnClaimCouponNoInternet.gameObject.SetActive(false);
			
			DisplayAllCoupons(false);
		}

		// Items 0 to _nextReward are shown unlocked and checked, and the rest are locked. With -1
		// nothing is unlocked and every item is locked.
		SetRewardsToTrialMode(_nextReward);
		SetRewardsToLockedMode(_nextReward);

		int clampIndex = _nextReward;

		// With no reward unlocked the view rests on the first item. Past the end it rests on the
		// last item. In both cases _nextRewardInfo stays null, so no item gets Play.
		if (_nextReward < 0)
		{
			clampIndex = 0; // points to first one.
			_nextRewardInfo = null;
		}
		else if (_nextReward < _itemList.Length)
		{
			clampIndex = _nextReward;
			_nextRewardInfo = _itemList[_nextReward].GetComponent<DailyRewardInfo>();
			_nextRewardInfo.EnableGlow(true);
			_nextRewardInfo.EnableCheck(false);
			
			if (_ShowCoupons)
			{
				_nextRewardInfo.ShowCoupon(true);
				_nextRewardInfo.EnableCoupon(true);
			}
		}
		else
		{
			clampIndex = _itemList.Length - 1;
		}

		// Set the correct clamp position.
		_CarouselHandler.ClampToItem(_itemList[clampIndex]);

		_lastSelectedItemRef = _itemList[clampIndex].GetComponent<DailyRewardInfo>();
		
		// we need to disregard initial scroll.
		_FirstTimeClamp = true;
	}

	/// <summary>
	/// Called when user clicks the Coupon
	/// </summary>
	public void OnCouponClicked()
	{
		InternetConnectionHandler.MaybeShowNoInternetPopup((bool hasInternet) =>
		{
			// The coupon needs a connection, a next reward and a non-empty URL on that item.
			if (hasInternet && _nextRewardInfo != null && _nextRewardInfo._CouponURL != string.Empty)
			{
				// this means the coupon URL has been hooked up and we need to activate it.
				Application.OpenURL(_nextRewardInfo._CouponURL);
				CBHAAnalyticsHandler.ReportUIButtonPress("DailyRewards", "CouponClicked:" + _nextRewardInfo._CouponName);
			}
		});
	}
	
	/// <summary>
	/// Animates the overlay.
	/// </summary>
	private void AnimateOverlay()
	{
		_Overlay.SetActive(true);
	}

	/// <summary>
	/// Analytices for locked button.
	/// </summary>
	public void AnalyticeForLockedButton()
	{
		CBHAAnalyticsHandler.ReportUIButtonPress("DailyRewards", "Unlock2mrw");
	}
	
	#endregion Screen UI functions

	#region Debug functions

	/// <summary>
	/// Resets the reward and waits for 1 day. Next day, the reward will be given to the player.
	/// </summary>
	public void Debug_Unlock_D1()
	{
		Debug_Unlock_Reset();
		
		// The claimed key is deleted here, so it reads -1 and item 0 waits to be claimed.
		_nextReward = 0; // points to the first element in the carousel.
		SetLastRewardUnlocked(_nextReward);
	}

	public void Debug_Unlock_D2()
	{
		Debug_Unlock_Reset();
		_nextReward = 1;
		SetLastRewardUnlocked(_nextReward);
		// The claim is set one behind the unlock, so the current item is unlocked but not yet
		// claimed.
		SetLastRewardClaimed(_nextReward - 1);
	}
	public void Debug_Unlock_D3()
	{
		Debug_Unlock_Reset();
		_nextReward = 2;
		SetLastRewardUnlocked(_nextReward); 
		SetLastRewardClaimed(_nextReward - 1);
	}
	public void Debug_Unlock_D4()
	{
		Debug_Unlock_Reset();
		_nextReward = 3;
		SetLastRewardUnlocked(_nextReward);
		SetLastRewardClaimed(_nextReward - 1);
	}
	public void Debug_Unlock_D5()
	{
		Debug_Unlock_Reset();
		_nextReward = 4;
		SetLastRewardUnlocked(_nextReward);
		SetLastRewardClaimed(_nextReward - 1);
	}
	public void Debug_Unlock_D6()
	{
		Debug_Unlock_Reset();
		_nextReward = 5;
		SetLastRewardUnlocked(_nextReward);
		SetLastRewardClaimed(_nextReward - 1);
	}
	public void Debug_Unlock_D7()
	{
		Debug_Unlock_Reset();
		_nextReward = 6;
		SetLastRewardUnlocked(_nextReward);
		SetLastRewardClaimed(_nextReward - 1);
	}

	/// <summary>
	/// Debug_s the unlock_ reset.
	/// </summary>
	public void Debug_Unlock_Reset()
	{
		if (ZPlayerPrefs.HasKey(_DR_KEY_REWARD_UNLOCKED))
		{
			ZPlayerPrefs.DeleteKey(_DR_KEY_REWARD_UNLOCKED);
		}
		
		if (ZPlayerPrefs.HasKey(_DR_KEY_REWARD_CLAIMED))
		{
			ZPlayerPrefs.DeleteKey(_DR_KEY_REWARD_CLAIMED);
		}
		
		// The in-memory value is reset too, since the prefs are only read again on first play.
		_nextReward = -1;
	}

	#endregion Debug functions
}
