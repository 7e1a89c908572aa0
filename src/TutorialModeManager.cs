/*
 * Runs the in-game tutorial as a singleton MonoBehaviour that turns numbered tutorial events into
 * UI, game-clock and terrain changes. Awake stores the static instance and reads the tutorial
 * PlayerPrefs key: value 2 disables the tutorial, otherwise the player's rank, mission and laddoo
 * state is saved and reset and the event and mission tables are built. The play loop's first-play
 * callback then starts the tutorial. Other code calls TriggerEvent with an event and an int
 * argument, and mission handlers call back through public members such as SetTutorialMissionText
 * and EndMission. Exiting restores saved settings, stores 2 under the key and clears the instance,
 * after which the static queries report the tutorial as off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class TutorialModeManager : MonoBehaviour {

	private static bool _disableInputs; //keep the game running but ignore all inputs during this period
    /// <summary>
    /// The setter also copies the value into GameManager.DisableInputs so both flags stay in step.
    /// </summary>
    public static bool DisableInputs
    {
        get
        {
            return _disableInputs;
        }
        set
        {
            _disableInputs = value;
            GameManager.DisableInputs = _disableInputs;
        }
    }

    private static bool _freezeGame; //stop the game clock
    public static bool FreezeGame {
		get {
			return _freezeGame;
		}
		set {
			_freezeGame = value;

			// Unfreezing always sets time scale 1, whatever the scale was before freezing.
			if( _freezeGame ) 
				GameManager.SetTimeScale(0f);
			else
				GameManager.SetTimeScale(1f);
		}
	}

	/// <summary>
	/// Set in Awake and set to null when the tutorial is skipped or exited; the static entry points
	/// test it for null to decide whether the tutorial is running.
	/// </summary>
	private static TutorialModeManager _instance;

    public string[] _TutorialText;

    public TutorialMissionInfo[] _Missions;

    public GameObject _TutorialUI;

    // this list is to indicate terrain names for the tutorial
    public string[] _TutorialTerrainName;
	/// <summary>
	/// Static copy so IsTutorialModeTerrain works without an instance.
	/// </summary>
	private static string[] _TutorialTerrainNameRef;

    public float _MountSpawnDistanceFromPlayer;

    public Vector3 _PlayerSpawnPosition;

    public float _BackflipCutoffAngle;

    /// <summary>
    /// Terrain index used when the key holds 1, the returning-user value.
    /// </summary>
    public int _ReturningUsersTerrainStart = 0;

    //permanent pointers to objects
    public static TextPromptController _textPromptControllerRef;
    public static RankUpScene _rankUpSceneRef;
    public static FireWorks _fireWorkRef;

    /// <summary>
    /// While true, LoadNextTerrain re-appends the current terrain instead of advancing.
    /// </summary>
    private bool _LevelLoopMode;

    /// <summary>
    /// Absent means first run, 1 is treated as a returning user and 2 means the tutorial is never
    /// shown again.
    /// </summary>
    private static string PLAYERPREF_TUTORIAL_KEY = "TUTORIAL_SHOWN";

    private static Vector2 _PanelInitialPosition;
    private static int _InitialFontSize;
    private static string _tutorialTerrainName;
    private static Text _tutorialText;
    //tutorial feature
    private int _currentTutorialLevel;

    public float _JumpPopupButtonVisibleTimer = 2.0f;
    public float _MaskDelayForRankUp = 1.0f;
    public float _MaskDelayForStore = 1.0f;

    private bool _MissionActive;

    /// <summary>
    /// Remembers jump button visibility so StartTutorialAfterPlayerDie can restore it after a
    /// restart.
    /// </summary>
    private bool _showJumpButton;

    private TutorialUIReferenceHandler _tutRefHandler;

    public TutorialUIReferenceHandler _TutUI
    {
        get
        {
            return _tutRefHandler;
        }
    }

    private StoreScreenController _StoreScreeenControllerRef;

    //references for hiding/showing game UI elements
    public static GameObject _UIElements;
    public static GameObject _MissionsPanel;
    public static GameObject _WordsList;

    private GameTerrainHandler _terrainHandlerRef;

    //handler for events
    private Dictionary<TutorialEvent, Action<int>> _eventHandler;

    //handler for missions
    private Dictionary<TutorialMissionEvent, ITutorialMissionHandler> _missionHandler;
    private InputManager _IM;

    private GameHUDHelper _gameHud;

    private AudioHandler _audioHandler;

	private JumpButtonHandler _jumpButtonRef;
	/// <summary>
	/// Looks up the JumpButton child of _UIElements once and caches it, so _UIElements must already
	/// be set.
	/// </summary>
	private JumpButtonHandler GetJumpButtonHandler()
	{
		if( _jumpButtonRef == null )
		{
			_jumpButtonRef = _UIElements.transform.FindChild("JumpButton").GetComponent<JumpButtonHandler>();
		}

		return _jumpButtonRef;
	}

	/// <summary>
	/// When set, Update calls it every frame.
	/// </summary>
	private Action _CheckRankupDone;

    [HideInInspector]
    public string _GATutWorld;

    [HideInInspector]
    public ItemCheckPanel _CurrentActiveCheckPanel;

    public Action _OnScreenTouched; //for tap to start related stuff
    public Action _OnScreenTouchedButBackButton; //for tap to start related stuff, when back button is not pressed

    private void Awake()
    {
		// Must be assigned before InitializeTutorial, which works entirely through the static
		// instance.
		_instance = this;

		_TutorialTerrainNameRef = _TutorialTerrainName;
        _currentTutorialLevel = 0;
        _tutRefHandler = _TutorialUI.GetComponent<TutorialUIReferenceHandler>();
        _tutorialTerrainName = _TutorialTerrainName[0];

        InitializeTutorial();

        // Starting is deferred to the play loop's first play, where the terrain handler is fetched
        // if still missing.
        PlayLoop.OnFirstPlay( () =>{
            if( _terrainHandlerRef == null )
            {
                _terrainHandlerRef = GameTerrainHandler.GetReference();
            }
            _IM = FindObjectOfType<InputManager>();
            StartTutorial();
        });

        PlayLoop.OnPlayStarted( () =>{
            // Returns once the tutorial has been skipped or exited and _instance is null.
            if( _instance == null )
            {
                return;
            }
            // Each play start clears loop mode and turns double jump off.
            _LevelLoopMode = false;
            EnableDoubleJump( 0 );

            if( TutorialNotificationScheduler._ScheduleNotification != null )
            {
                TutorialNotificationScheduler._ScheduleNotification();
            }
        });

        // These lookups run even when InitializeTutorial has just disabled the tutorial, since its
        // early return does not leave Awake.
        _gameHud = FindObjectOfType<GameHUDHelper>();
        _audioHandler = FindObjectOfType<AudioHandler>();
        _IM = FindObjectOfType<InputManager>();
        _UIElements = _gameHud.gameObject;
        _MissionsPanel = _UIElements.transform.FindChild("MissionsPanel").gameObject;
        _WordsList = _UIElements.transform.FindChild("WordsList").gameObject;
        _jumpButtonRef = GetJumpButtonHandler();
        _StoreScreeenControllerRef = FindObjectOfType<StoreScreenController>();
    }

    private int _laddooCount;
    private int _rank;
    private int _missionProgress;
    private int _missionWord;
    private int _returningPlayer;
	//routines
	private static void InitializeTutorial()
    {
        // Stays 0 when the key is absent; that 0 is kept as _returningPlayer, so the saved rank is
        // not restored on exit.
        int val = 0;

        if (PlayerPrefs.HasKey(PLAYERPREF_TUTORIAL_KEY))
        {
            val = PlayerPrefs.GetInt(PLAYERPREF_TUTORIAL_KEY);

            if (val == 2) //don't show tutorial anymore
            {
                // Hides the tutorial UI, disables this component and clears the instance so the
                // rest of the game runs without the tutorial.
                _instance.DiabaleAllUI();
                _instance.enabled = false;
                _instance = null;
                return;
            }
        }
        else
        {
            // A missing key means a first run.
            RankAndMissionsHandler.ResetPlayerRankForTutorial();
        }

        _instance.enabled = true;

        _instance._TutorialUI.SetActive(true);

        _instance.GetInitialPlayerSettings(val);

        _instance.ConfigureTutorials();
        _instance.ConfigureMissions();

        _textPromptControllerRef = FindObjectOfType<TextPromptController>();

        _rankUpSceneRef = FindObjectOfType<RankUpScene>();

        // Saved once so ShowTutorialText can move the panel back each time it is shown.
        _PanelInitialPosition = _instance._tutRefHandler._TutorialTextPanel.GetComponent<RectTransform>().anchoredPosition;

        _fireWorkRef = FindObjectOfType<FireWorks>();

    }

    public static bool IsTutorialEnabled()
    {
        if (_instance == null)
        {
            return false;
        }

        return true;
    }
	//method for exposing rank to mission manager
	public static int GetPlayerRank()
	{
		if( _instance == null )
		{
			return RankAndMissionsHandler.GetCurrentRank() + 1;    //+1 because in the normal run mode this method is used so it returns rank + 1
		}

		// During the tutorial the rank saved before the reset is used, plus one; a saved rank of 3
		// gives 4.
		return _instance._rank + 1;
	}

    public static void PurchaseSuccessfulPopupClosed()
    {
        GameManager.Instance.CloseShoppingPanelForTutorial();
        FreezeGame = false;
    }

	/// <summary>
	/// Events without a handler are ignored, and all events are ignored once the tutorial is off.
	/// </summary>
	public static void TriggerEvent( TutorialEvent evt, int val )
	{
        if (_instance == null)
        {
            return;
        }
		if( _instance._eventHandler.ContainsKey( evt ) )
		{
			_instance._eventHandler[ evt ](val);
		}
	}

    public static string TutorialTerrainName()
    {
        return _tutorialTerrainName;
    }

    /// <summary>
    /// Uses the instance without a null check, so it must only be called while the tutorial is
    /// running.
    /// </summary>
    public static void LoadTutorialFeature()
    {
        _instance.SetupTutorialFeatureCounter();
        _instance.LoadStartTerrainForTutorials();
    }

    public static bool IsTutorialModeTerrain( string name )
    {
        // Matching is exact and case-sensitive; a name not in the list returns false.
        int index = Array.FindIndex(_TutorialTerrainNameRef, x => {
            if( x == name )
                return true;

            return false;
        });

        if( index < 0 )
        {
            return false;
        }

        return true;
    }

    //this function gets called when tutorial starts
    private void ConfigureTutorials()
    {
        // The int passed to each handler is either an index into _TutorialText or _Missions, or a
        // switch where a value above 0 means on.
        _eventHandler = new Dictionary<TutorialEvent, Action<int>>();

		_eventHandler[TutorialEvent.Show_Message] = ShowMessage;
		_eventHandler[TutorialEvent.Start_Mission] = StartMission;
		_eventHandler[TutorialEvent.Check_Mission] = CheckMission;
        _eventHandler[TutorialEvent.Enable_DoubleJump] = EnableDoubleJump;
        _eventHandler[TutorialEvent.Level_Loop_Mode] = SetLevelLoopMode;
        _eventHandler[TutorialEvent.Pause_Game] = PauseGame;
        _eventHandler[TutorialEvent.Clear_MissionText] = ClearMissionText;
        _eventHandler[TutorialEvent.Load_NextTerrain] = LoadNextTerrain;
        _eventHandler[TutorialEvent.Jumped_Over_Obstacles] = PlayerJumpedOverObstacles;
		_eventHandler[TutorialEvent.Letter_Collected] = LetterCollectedEvent;
        _eventHandler[TutorialEvent.Show_RankUp] = ShowRankUpScene;
        _eventHandler[TutorialEvent.Spawn_Mount] = SpawnMount;
        _eventHandler[TutorialEvent.Exit_Tutorial] = ExitTutorialMode;
        _eventHandler[TutorialEvent.Show_Jump_Popup] = ShowJumpPopup;
        _eventHandler[TutorialEvent.Set_Jump_Popup_Title] = SetJumpPopupTitle;
        _eventHandler[TutorialEvent.Show_Jump_Button] = ShowJumpIndicator;
        _eventHandler[TutorialEvent.Show_The_Finger] = ShowTheFinger;
        _eventHandler[TutorialEvent.Show_Tutorial_Complete] = ShowTutorialCompletePopup;
    }


    //show tutorial complete popup
    private void ShowTutorialCompletePopup(int val)
    {
        // A value above 0 shows the popup, freezes the game and blocks input; any other value
        // undoes all three.
        if( val > 0 )
        {
            _TutUI.ShowTutorialCompletePopup(true);
            FreezeGame = true;
            DisableInputs = true;

            // The next tap or back press closes the popup by calling this method with 0.
            _OnScreenTouched = () =>{
                _OnScreenTouched = null;

                ShowTutorialCompletePopup( 0 );

                if( TutorialNotificationScheduler._CancelNotification != null )
                {
                    TutorialNotificationScheduler._CancelNotification();
                }
            };
        }
        else
        {
            FreezeGame = false;
            _TutUI.ShowTutorialCompletePopup(false);
            DisableInputs = false;
        }
    }

    private void ShowRankUpScene(int val)
    {
        // Values of 0 or less do nothing.
        if( val > 0 )
        {
            _rankUpSceneRef.RankUpForTutorial();
            SoundManager.HandleUI();
            FreezeGame = true;
            DisableInputs = true;
            // -1 hides the tutorial text panel.
            ShowMessage(-1);
            ClearMissionText(0);
            _TutUI.UpdateRankUpGetThisButton();

            // After _MaskDelayForRankUp seconds the first masked panel appears and the rank-up
            // button is enabled.
            this.RunLater(
                _MaskDelayForRankUp,
                ()=>{
                    _TutUI.ShowMaskedPanel(0);
                    _rankUpSceneRef.EnableButtonOnRankUp();
                }
            );
        }
    }

    /// <summary>
    /// Opens the store on the Dog mount and shows the second masked panel after _MaskDelayForStore
    /// seconds.
    /// </summary>
    public void RankupSceneButtonClicked()
    {
        _StoreScreeenControllerRef.LaunchFromTutorial( MountType.Dog, MountUpgradeType.None );
        _TutUI.AddMountAnimationToTV(MountType.Dog, MountUpgradeType.None);
        _rankUpSceneRef._RankUpScene.SetActive(false);

        if( _audioHandler != null )
        {
            _audioHandler.PlayButtonClick();
        }
        _TutUI.HideMaskedPanels();
        _TutUI.IntializeStoreScreenMask(MountType.Dog, MountUpgradeType.None);

        this.RunLater(
            _MaskDelayForStore,
            ()=>{
                _TutUI.ShowMaskedPanel(1);
            }
        );

        CBHAAnalyticsHandler.ReportUIButtonPress("TutorialMode","GetThisButton");
    }

    /// <summary>
    /// Input comes back here, but the game stays frozen until PurchaseSuccessfulPopupClosed clears
    /// FreezeGame.
    /// </summary>
    public void ShopScreenBuyClicked()
    {
        NewStoreManager._Instance.BuyClickedFromTutorial( null );
        _StoreScreeenControllerRef.CloseStoreScreen();
        _TutUI.HideMaskedPanels();
        DisableInputs = false;
        SoundManager.UnHandleUI();
        CharacterSwitcher._Instance.ToggleCharacterVisibility(true);

        CBHAAnalyticsHandler.ReportUIButtonPress("TutorialMode","FreeButton");
    }

    /// <summary>
    /// Freezes the game and blocks input while the popup is up, and keeps its okay button hidden
    /// for _JumpPopupButtonVisibleTimer seconds.
    /// </summary>
    private void ShowJumpPopup( int val )
    {
        _tutRefHandler._JumpTutorialPopupPanel.SetActive( true );
        _tutRefHandler._JumpTutorialPopupUIButton.gameObject.SetActive( false );
        FreezeGame = true;
        DisableInputs = true;
        ShowJumpIndicator( 0 );

        // Okay restores input and shows the jump button and finger with double jump on, but the
        // game stays frozen until the next tap that is not a back press.
        _tutRefHandler._OnJumpPopupOkayCallback = () =>{
            DisableInputs = false;
            ShowJumpIndicator( 1 );
            ShowTheFinger( 1 );
            EnableDoubleJump( 1 );
            _tutRefHandler._OnJumpPopupOkayCallback = null;
            _tutRefHandler._JumpTutorialPopupPanel.SetActive( false );

            _OnScreenTouchedButBackButton = () =>{
                _OnScreenTouchedButBackButton = null;
                FreezeGame = false;
                // That tap unfreezes the game and forces an in-air double jump, so the player sees
                // the move the popup described.
                PlayerUtil.ThePlayer().GetComponent<FliesInAir>().ForceInAirDoubleJump();
                ShowTheFinger( 0 );
            };
        };

        this.RunLater(
            _JumpPopupButtonVisibleTimer,
            ()=>{
                _tutRefHandler._JumpTutorialPopupUIButton.gameObject.SetActive( true );
        });
    }

    private void SetJumpPopupTitle( int val )
    {
        // An out-of-range index falls back to entry 0; with five texts, 7 shows text 0.
        if( val < 0 || val >= _TutorialText.Length )
        {
            val = 0;
        }
        _TutUI._JumpTutorialTitleText.text = _TutorialText[ val ];
    }

    private void SpawnMount( int val )
    {
        MountsHandler.ForceMountSpawn( _MountSpawnDistanceFromPlayer );
    }

	//this function gets called when tutorial starts
	private void ConfigureMissions()
	{
		_missionHandler = new Dictionary<TutorialMissionEvent, ITutorialMissionHandler>();	

		//add missions here and create handlers for them
		_missionHandler[ TutorialMissionEvent.Collect_Thalis ] = new ThaliCollectionMission( this );
		_missionHandler[ TutorialMissionEvent.Collect_Word ] = new WordCollectionMission( this );
		_missionHandler[ TutorialMissionEvent.Perform_Jump ] = new JumpsMission( this );
        _missionHandler[ TutorialMissionEvent.Flaming_Thalis ] = new CollectThaliOverFire( this );
	}

	//This function displays the tutorial text panel
	public void ShowTutorialText( bool state )
	{
		_tutRefHandler._TutorialTextPanel.SetActive( state );
		// Resets the anchored position on every call, hiding included.
		_tutRefHandler._TutorialTextPanel.GetComponent<RectTransform>().anchoredPosition = _PanelInitialPosition;
	}

    //load terrain for the tutorial
    private void LoadStartTerrainForTutorials()
    {
        if( _terrainHandlerRef == null )
        {
            _terrainHandlerRef = GameTerrainHandler.GetReference();
        }

        // The override stays on until ExitTutorialMode turns it off.
        _terrainHandlerRef.OverrideTerrainAppending( true );
        _terrainHandlerRef.ForceAppendTerrain(_TutorialTerrainName[ _currentTutorialLevel ], TerrainLoader.GetTutorialTerrains() );
        PlayerUtil.ThePlayerController()._VirtualSpacePosition = _PlayerSpawnPosition;
    }

    /// <summary>
    /// A key value of 1 selects the returning-user analytics name and _ReturningUsersTerrainStart;
    /// any other value starts at index 1.
    /// </summary>
    private void SetupTutorialFeatureCounter()
    {
        _GATutWorld = "new_tutorial";
        _currentTutorialLevel = 1;
        int val = PlayerPrefs.GetInt(PLAYERPREF_TUTORIAL_KEY);

        if( val == 1 ) //this is a returning user
        {
            _GATutWorld = "ret_tutorial";
            _currentTutorialLevel = _ReturningUsersTerrainStart;
        }
    }

    private void StartTutorial()
	{
        if( _instance == null )
        {
            return;
        }

        // ShowMessage writes through _tutorialText, so the TutorialText child must be found here
        // first.
        Transform textChild = _tutRefHandler._TutorialTextPanel.transform.FindChild("TutorialText");
        if( textChild != null )
        {
            _tutorialText = textChild.GetComponent<Text>();
        }

        _UIElements.SetActive( true );

        DisableAllUIElements();

        SetupTutorialFeatureCounter();

        EnableDoubleJump( 0 );
        ShowJumpIndicator( 0 );

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent( GameAnalyticsSDK.GAProgressionStatus.Start, _GATutWorld);
        Dictionary<string, object> custom = new Dictionary<string, object>();
        custom.Add( "Tutorial", "Start" );
        Fabric.Answers.Answers.LogCustom("Tutorial", custom );
	}

    private void DiabaleAllUI()
    {
        _tutRefHandler._TutorialTextPanel.SetActive( false );
        _tutRefHandler._TutorialFlipProgressbar.SetActive( false );
        _TutorialUI.SetActive( false );
    }

    // Update is called once per frame
    void Update () {
		// A single press can run both callbacks; _OnScreenTouchedButBackButton is skipped when the
		// press was the back button.
		if( Input.GetMouseButtonDown( 0 )
            || _IM.DidPressBack()
        ) //next button click
		{
            if( _OnScreenTouched != null )
            {
                _OnScreenTouched();
            }

            if( _OnScreenTouchedButBackButton != null && !_IM.DidPressBack() )
            {
                _OnScreenTouchedButBackButton();
            }
		}

		if( _CheckRankupDone != null )
		{
			_CheckRankupDone();
		}
    }

    /// <summary>
    /// Outside loop mode the index advances; with four names and index 3 it becomes 4, so the easy
    /// start terrain is appended and the tutorial exits. An empty name exits the same way.
    /// </summary>
    private void LoadNextTerrain( int val )
    {
        if( !_LevelLoopMode )
        {
            _currentTutorialLevel++;
        }

        if( _currentTutorialLevel < _TutorialTerrainName.Length )
        {
            _tutorialTerrainName = _TutorialTerrainName[ _currentTutorialLevel ];
            if( _tutorialTerrainName != null && _tutorialTerrainName != string.Empty )
            {
                _terrainHandlerRef.ForceAppendTerrain(_tutorialTerrainName, TerrainLoader.GetTutorialTerrains() );
                return;
            }
        }

        _terrainHandlerRef.AppendStartTerrain( DifficultyLevel.Easy );
        ExitTutorialMode();
    }
	/// <summary>
	/// The default argument lets LoadNextTerrain call this directly while it still fits the
	/// Action&lt;int&gt; table.
	/// </summary>
	private void ExitTutorialMode( int val = 0 )
	{
        _terrainHandlerRef.OverrideTerrainAppending( false );

        MountsHandler.StartSpawnChecking();
        ClearMissionText( 0 );
        ShowMessage( -1 );

        //start gameplay after tutorial over
        _instance.enabled = false;
        // From here the static queries report the tutorial as off and TriggerEvent ignores events;
        // the rest of the method still works on this object.
        _instance = null;

        // Must come before the key is set to 2, since it reads the key for the laddoo tag, for
        // example tutorial_1 for a returning user.
        HandlePlayerSettings();

        PlayerPrefs.SetInt( PLAYERPREF_TUTORIAL_KEY ,2 );
        PlayerPrefs.Save();

        _terrainHandlerRef.ResetDistanceCovered();
        ScoreManager.GetInstance().ResetDisplay();
        _UIElements.SetActive( true );

        RestoreAllUIElements();

        PauseLayer.ReEnablePause();

		RankAndMissionsHandler.StartMission();
		GameManager.Instance.GetTransitionHandler().MissionPanelInGameFadeIn();

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent( GameAnalyticsSDK.GAProgressionStatus.Complete, _GATutWorld);
        GoogleAnalyticsV4.getInstance().LogScreen("tutorial_complete");
        Dictionary<string, object> custom = new Dictionary<string, object>();
        custom.Add( "Tutorial", "Complete" );
        Fabric.Answers.Answers.LogCustom("Tutorial", custom );
    }

    //these functions handle preserving initial player settings and resetting before playing tutorial
    private void GetInitialPlayerSettings( int tutVal )
    {
        // Snapshots the player's state before the tutorial values overwrite it.
        _laddooCount = LaddooController.GetTotalLaddoos();
        _rank = RankAndMissionsHandler.LoadCurrentRank();
        _missionProgress = RankAndMissionsHandler.LoadActiveMissionProgress();
        _missionWord = RankAndMissionsHandler.LoadActiveMissionWord();

        //tutorial settings
        RankAndMissionsHandler.HardSetPlayerRank( 0 );
        RankAndMissionsHandler.HardSetMissionWord( 0 );
        RankAndMissionsHandler.HardSetMissionProgress( 0 );

        // Holds the key value read at start: 0 for a first run, 1 for a returning user.
        _returningPlayer = tutVal;
    }

    private void HandlePlayerSettings()
    {
        // The total is reset and the count saved before the tutorial is added back.
        LaddooController.ResetLadoos();
        LaddooController.AddLaddoosToTotal( _laddooCount, "tutorial_" + PlayerPrefs.GetInt(PLAYERPREF_TUTORIAL_KEY) );

        // Only returning users get rank, word and progress restored; others keep what the tutorial
        // left.
        if( _returningPlayer == 1 ) //returning user
        {
            RankAndMissionsHandler.HardSetPlayerRank( _rank );
            RankAndMissionsHandler.HardSetMissionWord( _missionWord );
            RankAndMissionsHandler.HardSetMissionProgress( _missionProgress );
        }
    }

    private void PauseGame( int val )
    {
        if( val > 0 )
        {
            FreezeGame = true;
        }
        else
        {
            FreezeGame = false;
        }
    }

    private void ClearMissionText( int val )
    {
        // The argument is ignored; this hides the mission text and releases any check panel a
        // finished mission handed over.
        SetTutorialMissionText( null );
        if( _CurrentActiveCheckPanel != null )
        {
            _CurrentActiveCheckPanel.Reset();
            _CurrentActiveCheckPanel.gameObject.SetActive(false);
            _CurrentActiveCheckPanel = null;
        }
    }

    private void ShowMessage( int val )
    {
        // A negative value hides the panel; an index past the end leaves the current text and
        // visibility unchanged.
        if( val < 0 )
        {
            ShowTutorialText( false );
            return;
        }

        if( val < _TutorialText.Length )
        {
            _tutorialText.text = _TutorialText[ val ];
            ShowTutorialText( true );
        }
    }

    private void StartMission( int val )
    {
        // Indexes out of range and mission types without a handler are ignored.
        if( val < 0 || val >= _Missions.Length )
        {
            return;
        }

        TutorialMissionInfo info = _Missions[ val ];

        if( !_missionHandler.ContainsKey( info._Type ) )
        {
            return;
        }

        // The handler guards against a second start while its mission is still running.
        _missionHandler[ info._Type ].StartMission( info );

        _MissionActive = true;
    }
    private void CheckMission( int val )
    {
        if( val < 0 || val >= _Missions.Length )
        {
            return;
        }

        TutorialMissionInfo info = _Missions[ val ];

        if( !_missionHandler.ContainsKey( info._Type ) )
        {
            return;
        }

        _missionHandler[ info._Type ].CheckMission();
    }

    private void EnableDoubleJump( int val )
    {
        // Does nothing when the player has no FliesInAir component.
        FliesInAir fia = PlayerUtil.ThePlayerController().GetComponent<FliesInAir>();
        if( fia != null )
        {
            if( val > 0 ) //enable double jump
            {
                fia.EnableDoubleJump( true );
            }
            else //disable double jump
            {
                fia.EnableDoubleJump( false );
            }
        }
    }

    public void SetLevelLoopMode( int val )
    {
        if( val > 0 ) //enable loop mode
        {
            _LevelLoopMode = true;
        }
        else //disable loop mode
        {
            _LevelLoopMode = false;
        }
    }

    public void SetTutorialMissionText( string text )
    {
        // Does nothing when no mission text panel is assigned.
        if( _tutRefHandler._TutorialMissionTextPanel == null )
        {
            return;
        }

        // Null or empty text hides the panel's parent container instead of showing a blank label.
        if( text == null || text == string.Empty )
        {
            _tutRefHandler._TutorialMissionTextPanel.transform.parent.gameObject.SetActive( false );
        }
        else
        {
            _tutRefHandler._TutorialMissionTextPanel.transform.parent.gameObject.SetActive( true );
            _tutRefHandler._TutorialMissionTextPanel.GetComponent<Text>().text = text;
        }
    }

    /// <summary>
    /// JumpsMission assigns this while its mission runs; the event does nothing when it is null.
    /// </summary>
    public Action _OnPlayerJumpedOverObstacles;
    private void PlayerJumpedOverObstacles( int val )
    {
        if( _OnPlayerJumpedOverObstacles != null )
        {
            _OnPlayerJumpedOverObstacles();
        }
    }

    public void ShowPlayerDiePopup( bool state )
    {
        _tutRefHandler._TutorialPlayerDiePopup.SetActive( state );
    }

    public Action _OnPlayerCollectedLetter;
	private void LetterCollectedEvent( int val )
	{
        if( _OnPlayerCollectedLetter != null )
        {
            _OnPlayerCollectedLetter();
        }
	}

    /// <summary>
    /// Rebuilds the terrain from the first tutorial terrain, appends the current level's terrain
    /// and restores the jump button visibility from before the death.
    /// </summary>
    public void StartTutorialAfterPlayerDie()
    {
        ShowMessage( -1 );
        PlayerUtil.ThePlayer().GetComponent<CharacterSwitcher>().ResetPuppetToolCharacter();
        PlayerAnimationController.ResumePlayer();

        PlayerUtil.ThePlayerController().ResetPlayer( _PlayerSpawnPosition );
        PlayerUtil.ThePlayer().GetComponent<FallsOnGround>().RestartGame();
        _terrainHandlerRef.ReInitializeWithTerrain( _TutorialTerrainName[0], TerrainLoader.GetTutorialTerrains() );
        _terrainHandlerRef.ForceAppendTerrain(_TutorialTerrainName[ _currentTutorialLevel ], TerrainLoader.GetTutorialTerrains() );

        if( _showJumpButton )
        {
            ShowJumpIndicator( 1 );
        }
        else
        {
            ShowJumpIndicator( 0 );
        }

    }

    public void EndMission()
    {
        _MissionActive = false;
    }

    public void DisableAllUIElements()
    {
        if( _gameHud == null )
        {
            _gameHud = _UIElements.GetComponent<GameHUDHelper>();
        }
        _gameHud.DisableAll();
    }

    public void RestoreAllUIElements()
    {
        if( _gameHud == null )
        {
            _gameHud = _UIElements.GetComponent<GameHUDHelper>();
        }
        _gameHud.Restore();
    }

    /// <summary>
    /// Does nothing when no jump button is found; otherwise visibility and _showJumpButton are set
    /// together.
    /// </summary>
    public void ShowJumpIndicator( int val )
    {
      	JumpButtonHandler buttonRef = GetJumpButtonHandler();

       	if( buttonRef == null )
        {
         	return;
        }

        if( val > 0 )
        {
            buttonRef.gameObject.SetActive( true );
            _showJumpButton = true;
        }
        else
        {
            buttonRef.gameObject.SetActive( false );
            _showJumpButton = false;
        }

    }

    /// <summary>
    /// Registration and deregistration are paired with showing and hiding the finger, so the frame
    /// event only reaches the jump button while the finger is visible.
    /// </summary>
    public void ShowTheFinger( int val )
    {
        if( val > 0 )
        {
            _TutUI.ShowFinger( true );
            SimpleEventManager.RegisterForEvent(GameEvents.TutorialFingerPressButtonFrame, SychJumpButtonPressWithFinger );
        }
        else
        {
            _TutUI.ShowFinger( false );
            SimpleEventManager.DeRegisterForEvent(GameEvents.TutorialFingerPressButtonFrame, SychJumpButtonPressWithFinger );
        }
    }
    private void SychJumpButtonPressWithFinger()
    {
        // Plays the button's pressed animation on the finger's press frame so the two look
        // synchronized.
        _jumpButtonRef.SetDownAnimation();
    }
}
