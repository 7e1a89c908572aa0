/*
 * Coordinates one run of the game, from the title screen through play, game over, revive and
 * restart. It also holds static state that other scripts read: the input lock, a scaled delta
 * time, the stored session counter, and the trial and projectile flags. Awake registers the single
 * instance and subscribes to TransitionHandler events. PlayGame starts the title fade-out, and
 * FinishedTransitionNowPlayGame runs when that transition ends, sets IN_PLAY and starts the
 * PlayLoop. GameOver chooses between a revive screen, a letter pop-up and the game-over screen,
 * while a trial-mode section picks which reward to offer by cycling a stored priority through
 * three strategies.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class GameManager : MonoBehaviour {

    /// <summary>
    /// Static, so the input lock is shared by every reader and outlives this instance; StartFocus,
    /// ReleaseFocus, Restart and RestartGame write it.
    /// </summary>
    private static bool    _DisableInputsValue = false;
    public static bool  DisableInputs {
        get { return _DisableInputsValue; }
        set { _DisableInputsValue = value; }
    }

    /// <summary>
    /// Set in Awake; the static trial-mode methods reach instance fields through it, so they need
    /// Awake to have run first.
    /// </summary>
    private static GameManager _instance;
    public static GameManager Instance {
        get { return _instance; }
    }

    public delegate void StartGame();

    /// <summary>
    /// Extra game-speed factor applied on top of Unity's own time; Update multiplies it into the
    /// cached delta values.
    /// </summary>
    private static float   _timeScale = 1f;
    private static float   _deltaTime;
    private static float   _smoothDeltaTime;

    /// <summary>
    /// True while a run is in play; cleared by GameOver and by Start, set when play begins,
    /// restarts or revives.
    /// </summary>
    public bool _IsReady = false;
    public GameObject _StartScreenCanvas;
    public GameObject UIElements;
    public GameObject _GameOverScreen;
    /// <summary>
    /// Found in Start, so PauseGame, Restart and the play-start paths need Start to have run.
    /// </summary>
    private PlayLoop _ResetManager;
    private GameOverManager _GOManager;
    public Text _TapText;
    public Text _TapToPlay;
    private GameObject _UIParticle;
    public Text _GOText;
    public Action  OnTransitionToGameStarted;
    public Action  OnGameStarted;
    private ReviveScreen _ReviveScreen;
    public Text _CurrentRank;
    public bool _IsGameOver = false;
    public StartGame _DidGameStart;
    public float _StartScreenPlayerOffsset = 10;
    public float _StartScreenKartOffsset = 10;
    public float _StartScreenCamHeight = 20;
    TransitionHandler _TransitionHandler;
    TextPromptController _TextPromptController;
    public GameObject _SettingsPanel;
    public Button _BobbleButton;
    public Button _SocialButton;
    public Button _SettingsButton;
    public GameObject _bheem;
    private CameraZoom _gameCameraZoomRef;

    /// <summary>
    /// Cached copy of the stored session count, loaded once by Initialize and incremented by
    /// SetSession.
    /// </summary>
    private static int _CachedSessionNumber;
    private static int _CachedReviewPref;
    /// <summary>
    /// Guards Initialize so the count is read from storage only once per process.
    /// </summary>
    private static bool _Initialized;
    public GameState _GameState;
    public GameObject _SettingsButtonForAnimation;
    public Text _LevelText;
    public Button _RewardsButton;

    /// <summary>
    /// Storage key under which the session count is kept.
    /// </summary>
    static string PLAYER_GAME_SESSIONS = "GameSession";
    private bool _gamePaused = false;
    /// <summary>
    /// When non-null, GameOver calls only this and skips all of its normal handling.
    /// </summary>
    private static Action _overrideGameOverCallBack;
    public Button _Shopping;
    public Button _Play;

    /// <summary>
    /// One camera focus and slow-motion setup per focus event; StartFocus uses the first profile in
    /// _FocusEvents whose _Event matches. _SlowGameFactor becomes Time.timeScale during the focus,
    /// and is also multiplied with _FocusDuration to get the release delay.
    /// </summary>
    [Serializable]
    public class FocusEventProfile {
        public FocusEvent   _Event;
        public float        _FocusCameraSize = 30f;
        public float        _FocusSpeed = 0.5f;
        public float        _FocusDuration = 1f;
        [Range(0f, 1f)]
        public float        _SlowGameFactor = 0.2f;
        public bool         _BlockInputs = true;
        public bool         _LockToPlayer = true;
        public Vector2      _LockOffset = Vector2.zero;
    }

    /// <summary>
    /// Events a focus profile can be bound to; StartFocus defaults to MILESTONE.
    /// </summary>
    public enum FocusEvent {
        MILESTONE,
        DIE
    }

    public FocusEventProfile [] _FocusEvents;
    /// <summary>
    /// Remembers whether the active focus locked inputs, so ReleaseFocus only unlocks inputs that
    /// this focus locked.
    /// </summary>
    private bool                _FocusBlockInputs;
    /// <summary>
    /// Prevents a second StartFocus from overlapping the current one; cleared only by ReleaseFocus.
    /// </summary>
    private bool                _FocusActive = false;

    /// <summary>
    /// Adds one to the cached count and writes it back under PLAYER_GAME_SESSIONS. It also tells
    /// the store and mission systems to add a session, then saves once so all three updates are
    /// written together. Awake calls Initialize, so the cache holds the stored count before play
    /// increments it.
    /// </summary>
    public static void SetSession() {
        _CachedSessionNumber++;

        ZPlayerPrefs.SetInt(PLAYER_GAME_SESSIONS, _CachedSessionNumber);

        // Add +1 Session to Characters Purchased
        NewStoreManager.AddSessionNumToCharacter();

        // Add +1 Session to Mission System
        RankAndMissionsHandler.AddSessionNumber();

        ZPlayerPrefs.Save();
    }

    public static int GetSesstionNumber() {
        // Loads the cache on first use, so the value is correct even if called before Awake.
        Initialize();
        return _CachedSessionNumber;
    }

    private static int GetSessionNumberFromPref() {
        // Seeds the key with 0 on first launch, so the read below always finds a value.
        if (!ZPlayerPrefs.HasKey(PLAYER_GAME_SESSIONS))
        {
            ZPlayerPrefs.SetInt(PLAYER_GAME_SESSIONS, 0);
            ZPlayerPrefs.Save();
        }

        return ZPlayerPrefs.GetInt(PLAYER_GAME_SESSIONS);
    }

    public static void Initialize() {
        // Idempotent: only the first call loads from storage; later calls keep the in-memory
        // count, which SetSession has been advancing.
        if (_Initialized) {
            return;
        }
        
        _Initialized = true;
        _CachedSessionNumber = GetSessionNumberFromPref();
    }

    void Awake()
    {
        // Last Awake wins; the static accessors all go through this reference.
        _instance = this;
        _TransitionHandler = FindObjectOfType<TransitionHandler>();
        _TextPromptController = FindObjectOfType<TextPromptController>();
        // These subscriptions make FinishedTransitionNowPlayGame the second half of PlayGame: it
        // runs when the title fade-out finishes.
        _TransitionHandler._OnTransitionFinish += FinishedTransitionNowPlayGame;
        _TransitionHandler._OnGameOverTransitionFinishHandler += FinishedTransitionRestartGameNow;
        _ReviveScreen = FindObjectOfType<ReviveScreen>();
        // All three canvases are switched on here; Start then turns UIElements and the game-over
        // screen off again, leaving only the start screen visible.
        _StartScreenCanvas.SetActive(true);
        _GameOverScreen.SetActive(true);
        UIElements.SetActive(true);

        // To Make Sure Object Exists - Brute Force Initialization
        Initialize();
        // Rebuilds the trial initializer table and clears the trial flag on every Awake.
        InitializeTrialMode();
    }

    /// <summary>
    /// Puts the scene into its title-screen state; ShowHome calls this again to return to the title
    /// after a run, so every step here must be safe to repeat.
    /// </summary>
    void Start()
    {
        // Restores normal Unity time in case a focus slow-down or pause left it changed.
        Time.timeScale = 1.0f;
        _StartScreenCanvas.SetActive(true);
        _IsReady = false;
        _TapText.enabled = true;
        _TapToPlay.enabled = true;
        _ResetManager = FindObjectOfType<PlayLoop>();
        UIElements.SetActive(false);
        _GameOverScreen.SetActive(false);
        _GOManager = FindObjectOfType<GameOverManager>();
        _gameCameraZoomRef = FindObjectOfType<CameraZoom>();
        _TapText.text = GetComponent<TextPrompts>().GetRandomText(TextMessageType.TapToPlay);
        SetStartButtonText();
        _TransitionHandler.TitleScreenFadeIn(OnTitleScreenFadeInComplete);
        _TextPromptController.ResetDeadText();
        ReviveScreen.ResetReviveAmount();
        SoundManager.SetMusic(SoundManager.GetMusicState());
        // The UI music effect plays only when music is switched on; the SetMusic call above
        // applies the stored setting first.
        if (SoundManager.GetMusicState()) {
            SoundManager.PlayEffect(SoundEffects.UI_MUSIC);
        }
        SoundManager.StopEffects();

        // Check If Tutorial Has Been Completed
        if (TutorialModeManager.IsTutorialEnabled()) {
            _Shopping.gameObject.SetActive(false);
            _BobbleButton.gameObject.SetActive(false);
            _SocialButton.gameObject.SetActive(false);
            _RewardsButton.gameObject.SetActive(false);
            _SettingsButton.gameObject.SetActive(false);
        }
        else {
            _Shopping.gameObject.SetActive(true);
            _SettingsButton.gameObject.SetActive(true);
            _BobbleButton.gameObject.SetActive(true);
            _SocialButton.gameObject.SetActive(true);
            _RewardsButton.gameObject.SetActive(true);
            _SettingsButton.gameObject.SetActive(true);
        }

        // Adding GAMESTATE
        _GameState = GameState.IN_START;

        // Makes sure a projectile mode left over from the previous run is switched off on the
        // title screen.
        EndProjectileMode();

        // BOBBLE REWARD
        UnityBobbleAdapter.SetupSDK();


    }

    public TransitionHandler GetTransitionHandler() {
        return _TransitionHandler;
    }

    /// <summary>
    /// Callback for the title fade-in: turns the Google Play Games controller on if one exists in
    /// the scene but is disabled, so it starts only after the title screen is showing.
    /// </summary>
    void OnTitleScreenFadeInComplete() {

        GooglePlayGamesController controller = FindObjectOfType<GooglePlayGamesController>();
        if (controller != null && !controller.enabled) {
            controller.enabled = true;
        }
    }

    /// <summary>
    /// Records the pause flag and forwards the change to the PlayLoop; IsReadyToPlay then reports
    /// false while paused.
    /// </summary>
    public void PauseGame(bool pause) {
        _gamePaused = pause;
        if (_gamePaused) {
            _ResetManager.GamePaused();
        }
        else {
            _ResetManager.GameResumed();
        }
    }

    public bool IsGamePaused() {
        return _gamePaused;
    }

    /// <summary>
    /// Play counts as ready only when a run is active and not paused; IsGamePlaying below ignores
    /// the pause.
    /// </summary>
    public bool IsReadyToPlay() {
        return _IsReady && !IsGamePaused();
    }

	public bool IsGamePlaying() {
		return _IsReady;
	}

    /// <summary>
    /// Game delta time after the extra _timeScale factor, refreshed each frame by Update and by
    /// SetTimeScale.
    /// </summary>
    public static float DeltaTime {
        get { 
            return _deltaTime; 
        }
    }

    public static float SmoothDeltaTime {
        get { 
            return _smoothDeltaTime; 
        }
    }

    /// <summary>
    /// Writable form of the extra speed factor; the setter does not refresh the cached deltas,
    /// while SetTimeScale does.
    /// </summary>
    public static float TimeScaleSetting {
        get {
            return _timeScale;
        }

        set {
            _timeScale = value;
        }
    }

    /// <summary>
    /// Changes the speed factor and immediately resets the cached deltas to Unity's raw values for
    /// this frame. Update applies the new factor from the next frame.
    /// </summary>
    public static void SetTimeScale(float scale = 1f) {
        TimeScaleSetting = scale;

        _deltaTime = Time.deltaTime;
        _smoothDeltaTime = Time.smoothDeltaTime;
    }

    /// <summary>
    /// Read-only view of the same factor as TimeScaleSetting.
    /// </summary>
    public static float TimeScale {
        get {
            return _timeScale;
        }
    }

    void Update() {
        // Example: a Time.deltaTime of 0.016 with _timeScale 0.5 gives DeltaTime 0.008.
        // Time.deltaTime already includes Time.timeScale, so both factors apply.
        _deltaTime = Time.deltaTime * _timeScale;
        _smoothDeltaTime = Time.smoothDeltaTime * _timeScale;
    }

    /// <summary>
    /// Starts the move from title to play: it closes settings, begins the title fade-out, hides the
    /// tap prompts and fires OnTransitionToGameStarted. The run itself begins in
    /// FinishedTransitionNowPlayGame once the fade-out finishes.
    /// </summary>
    public void PlayGame()
    {
        // Close Settigs Panel
        ResetSettingsAnimation();

        _TransitionHandler.TitleScreenFadeOut();
        _TapText.enabled = false;
        _TapToPlay.enabled = false;
        SoundManager.UnHandleUI();

        if (OnTransitionToGameStarted != null) {
            OnTransitionToGameStarted ();
        }

        BackButtonHandler.IsGameScreenActive = true;
        PlayerAnimationController.StartSkiing();
        // Enable Tron trail if owned
        PlayerUtil.ThePlayer().GetComponent<PlayerEffectsHandler>().EnableTronTrail();

        GoogleAnalyticsV4.getInstance().LogScreen("play_start");
    }

    /// <summary>
    /// Completes the start of a run: it shows the in-game mission panel outside the tutorial and
    /// starts the PlayLoop. It then fires OnGameStarted, logs the selected character, and sets
    /// IN_PLAY. PlayFromShopping also calls it directly.
    /// </summary>
    public void FinishedTransitionNowPlayGame() {
        if (!TutorialModeManager.IsTutorialEnabled()) {
            _TransitionHandler.MissionPanelInGameFadeIn();
        }
        // Only on the first pass from an active start screen does this hide the screen, mark the
        // run ready, apply SFX and count a session. When the shop already hid the canvas,
        // PlayFromShopping does these steps itself.
        if(_StartScreenCanvas.activeSelf)
        {
            _StartScreenCanvas.SetActive(false);
            _IsReady = true;
            SoundManager.SetSFX(SoundManager.GetSFXState());
            SetSession();
            
        }
        SoundManager.PlayEffect(SoundEffects.ON_GROUND);
        _ResetManager.PlayStarted();

        if (OnGameStarted != null) {
            OnGameStarted ();
        }

		PlayableCharacter selChar = NewStoreManager.GetSelectedPlayableCharacter();
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SelectedCharacter:" + selChar);

        int currentRank = RankAndMissionsHandler.GetCurrentRank();
        int totalRanks = RankAndMissionsHandler.GetTotalRanks();
        // Once the current rank reaches the total number of ranks, the UI is shown but its
        // MissionsPanel child is hidden.
        if (currentRank >= totalRanks)
        {
            UIElements.SetActive(true);
            Transform missionsPanel = UIElements.transform.FindChild("MissionsPanel");
            missionsPanel.gameObject.SetActive(false);
        }
        _GameState = GameState.IN_PLAY;
        TouchPosition.GameStarted();
        InternetConnectionHandler._GameStartedDisableBeacon();
    }

    /// <summary>
    /// Start-screen shop button: reports the press, then opens the shop the same way as
    /// OpenShoppingPanel.
    /// </summary>
    public void OpenShopButtonClick() {
        CBHAAnalyticsHandler.ReportUIButtonPress("StartScreen", "Store");
        OpenShoppingPanel();
    }

    /// <summary>
    /// Hides the start and game-over screens, opens the store, resumes the player animation and
    /// hides the character while the store is open.
    /// </summary>
    public void OpenShoppingPanel() {
        _StartScreenCanvas.SetActive(false);
        _GameOverScreen.SetActive(false);
        
        FindObjectOfType<StoreScreenController>().LaunchStoreScreenFromMainScreen();
        PlayerAnimationController.ResumePlayer();

        FindObjectOfType<CharacterSwitcher>().ToggleCharacterVisibility(false);
    }

    /// <summary>
    /// Returns from the store to home through the PlayLoop, clears the game-over back-button flag
    /// and shows the character again.
    /// </summary>
    public void ShowHomeFromStoreScreen() {
        _ResetManager.ShowHome();
        if(BackButtonHandler.IsGameOverScreenActive)
        {
            BackButtonHandler.IsGameOverScreenActive = false;
        }
        FindObjectOfType<CharacterSwitcher>().ToggleCharacterVisibility(true);
    }

    /// <summary>
    /// Closes the store without going home, clearing the game-over back-button flag as the other
    /// store exits do.
    /// </summary>
    public void CloseShoppingPanelForTutorial() {
        FindObjectOfType<StoreScreenController>().CloseStoreScreen();
        if(BackButtonHandler.IsGameOverScreenActive) {
            BackButtonHandler.IsGameOverScreenActive = false;
        }
    }
    /// <summary>
    /// Starts a fresh run straight from game over or a trial. It resets the PlayLoop, drops
    /// projectile mode, restores the speed factor and inputs, and counts a session. It also marks
    /// the game screen active and the state IN_PLAY.
    /// </summary>
    public void Restart()
    {

        _GameOverScreen.SetActive(false);
        _ResetManager.ResetGame();
        EndProjectileMode();

        SetTimeScale(1f);
        DisableInputs = false;

        SetSession();
        SoundManager.UnHandleUI();
        BackButtonHandler.IsGameScreenActive = true;
        _GameState = GameState.IN_PLAY;
        TouchPosition.GameStarted();
        InternetConnectionHandler._GameStartedDisableBeacon();

        // Enable Tron trail if owned
        PlayerUtil.ThePlayer().GetComponent<PlayerEffectsHandler>().EnableTronTrail();
    }

    /// <summary>
    /// Subscribed in Awake to the game-over transition event but has no body, so that event changes
    /// nothing here.
    /// </summary>
    public void FinishedTransitionRestartGameNow() {
        // Not In Use
    }

    /// <summary>
    /// Set callback if player is killed during tutorial mode
    /// </summary>
    /// <param name="callback">Callback.</param>
    public static void SetGameOverOverrideForTutorial(Action callback) {
        // Pass null to restore the normal game-over flow; the callback stays in effect until then
        // because the field is static.
        _overrideGameOverCallBack = callback;
    }

    /// <summary>
    /// Ends the run unless a tutorial override is set, in which case only the override runs and
    /// _IsReady is left unchanged. With _IsGameOver false it goes straight to the game-over screen.
    /// Otherwise it shows either the revive screen or the letter pop-up, chosen by
    /// ShowReviveScreen.
    /// </summary>
    public void GameOver()
    {
        if(_overrideGameOverCallBack != null) {
            _overrideGameOverCallBack();
            return;
        }


        _IsReady = false;

        // Laddoos are added to the total before any branch, so they are counted whichever screen
        // follows.
        LaddooController.AddLaddoosToTotal();

        if (_IsGameOver)
        {
            if (ShowReviveScreen())
            {
                _TextPromptController.SetReviveText();
                
                /* revive popup temparary replacement - Starts   */
                int reviveAmount = ReviveScreen.GetReviveAmount();
                // Shows the revive offer with the current revive count and a value of 5.0.
                _ReviveScreen.SetReviveScreen(reviveAmount, 5.0f);
                /* revive popup temparory replacement   - Ends  */
            }
            else
            {
                             
                string rankWord = RankAndMissionsHandler.GetPresentMissionWord();
                int missionProgress = RankAndMissionsHandler.LoadActiveMissionProgress();

                // A Vector4 divided by 255 scales each channel into the 0–1 range Color uses; the
                // implicit conversion maps x, y, z, w to r, g, b, a.
                Color thisCol = new Vector4(3, 20, 68, 50) / 255;

                CBHAAnalyticsHandler.ReportScreen("LetterCollectPopUp");

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MissionGating:Revive:LetterCollectPopUp");

                // The pop-up reports through the callback. On success it advances and saves the
                // mission, hides the revive UI and plays the rank-up scene. On failure it hides
                // the pop-up and falls back to the normal game-over screen.
                LCNotificationController._Instance.ShowLCPopUp(rankWord, missionProgress, thisCol, 
                (success) => {
                    if (success)
                    {
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MissionGating:VideoWatched:LastLetter");
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MissionGating:VideoWatched:Letter");
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MissionGating:RankUp");

                        GetComponent<RankAndMissionsHandler>().MissionProgress();
                        RankAndMissionsHandler.SaveProgress();
                        _ReviveScreen._UIElements.SetActive(false);
                        _ReviveScreen.SetUIElementsPostRevive();                        
                        CBHAAnalyticsHandler.ReportUIButtonPress("LetterCollectPopUp", "Ok");
                        GetComponent<RankUpScene>().SetRankUpScene();
                        LCNotificationController._Instance.Reset();
                    }
                    else
                    {                        
                        CBHAAnalyticsHandler.ReportUIButtonPress("LetterCollectPopUp", "Close");
                        LCNotificationController._Instance._LCCanvas.SetActive(false);
                        GetComponent<ReviveScreen>()._UIElements.SetActive(false);
                        GetComponent<ReviveScreen>().SetUIElementsPostRevive();
                        BackButtonHandler.IsGameScreenActive = false;
                        _GOManager.SetGameOverScreen(false);
                        
                    }
                });
            }

        }
        else
        {
            BackButtonHandler.IsGameScreenActive = false;
            _GOManager.SetGameOverScreen (false);
           
        }
    }

    /// <summary>
    /// Returns false in only one case: a connection is present, the mission is not achieved and
    /// IsLastButOneWord is true. That case routes GameOver to the letter pop-up; without a
    /// connection the revive screen always shows.
    /// </summary>
    private bool ShowReviveScreen()
    {
        if (InternetConnectionHandler.HasInternetConnection())
        {
            if (RankAndMissionsHandler.IsMissionAchieved())
            {
                return true;
            }
            else if (RankAndMissionsHandler.IsLastButOneWord())
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Leaves the game screen and re-runs Start to rebuild the title screen.
    /// </summary>
    public void ShowHome() {
        BackButtonHandler.IsGameScreenActive = false;
        Start();
    }

    /// <summary>
    /// Resumes play without going through the title: it clears game-over text, resets the dead text
    /// and the revive count, unlocks inputs and restarts the PlayLoop.
    /// </summary>
    public void RestartGame()
    {
        _IsReady = true;
        UIElements.SetActive(true);
        _GOText.text = string.Empty;
        _GameOverScreen.SetActive(false);
        _GOManager = FindObjectOfType<GameOverManager>();
        _TapText.text = GetComponent<TextPrompts>().GetRandomText(TextMessageType.TapToPlay);

        _TransitionHandler.MissionPanelInGameFadeIn();
        _TextPromptController.ResetDeadText();
        ReviveScreen.ResetReviveAmount();
        DisableInputs = false;
        _ResetManager.PlayStarted();
        SoundManager.PlayEffect(SoundEffects.ON_GROUND);
    }

    /// <summary>
    /// Lighter than RestartGame: it restores the UI and marks the run ready, but leaves the
    /// PlayLoop, revive count and inputs to the revive flow.
    /// </summary>
    public void ReviveGame()
    {
        _IsReady = true;
        UIElements.SetActive(true);
        _GOText.text = string.Empty;
        _GameOverScreen.SetActive(false);
        _GOManager = FindObjectOfType<GameOverManager>();
        _TapText.text = GetComponent<TextPrompts>().GetRandomText(TextMessageType.TapToPlay);
        _TextPromptController.ResetDeadText();
    }

	// Callbackk for Feedback
	public void Feedback() {
		Application.OpenURL("http://tinyurl.com/FEEDBACK_ID");
	}

    /// <summary>
    /// Starts play from the shop. From IN_START it completes the start sequence itself, since
    /// OpenShoppingPanel already hid the start canvas. From any other state it resets the running
    /// game. Animation parameters are reset before skiing starts.
    /// </summary>
    public void PlayFromShopping() {
        _bheem.GetComponent<CharacterSwitcher>().ToggleCharacterVisibility(true);
        if(BackButtonHandler.IsGameOverScreenActive)
        {
            BackButtonHandler.IsGameOverScreenActive = false;
        }
        if(_GameState == GameState.IN_START)
        {
            FinishedTransitionNowPlayGame();
            _IsReady = true;
            SoundManager.SetSFX(SoundManager.GetSFXState());
            SetSession();

        }
        else
        {
            _ResetManager.ResetGame();
        }
        SoundManager.UnHandleUI();
        PlayerAnimationController.ResetAllParameters();
        PlayerAnimationController.StartSkiing();

        BackButtonHandler.IsGameScreenActive = true;
    }

    /// <summary>
    /// Zooms the camera on the player and slows the game for the profile matching fe. It returns
    /// early if a focus is active or no profile matches, and in that case changes nothing else.
    /// Time.timeScale is set last.
    /// </summary>
    public void StartFocus(FocusEvent fe = FocusEvent.MILESTONE) {
        if(_FocusActive) {
            return;
        }

        _FocusBlockInputs = false;

        FocusEventProfile p = Array.Find(_FocusEvents, ep => {
            if(ep._Event == fe) {
                return true;
            }
            return false;
        });

        if(p == null) {
            return;
        }

        _FocusBlockInputs = p._BlockInputs;

        _gameCameraZoomRef.StartCameraFocus(PlayerUtil.ThePlayer(), p._FocusCameraSize, p._FocusSpeed, p._LockToPlayer, p._LockOffset);
        _FocusActive = true;

        // Release is scheduled after _FocusDuration × _SlowGameFactor; for example, 1 × 0.2 gives
        // 0.2.
        this.RunLater(p._FocusDuration * p._SlowGameFactor, () => {
            ReleaseFocus();
        });

        if(p._BlockInputs) {
            DisableInputs = true;
            // During the tutorial the tutorial manager's own input setting replaces the lock.
            if(TutorialModeManager.IsTutorialEnabled()) {
                DisableInputs = TutorialModeManager.DisableInputs;
            }
        }

        Time.timeScale = p._SlowGameFactor;
    }

    /// <summary>
    /// Restores Time.timeScale to exactly 1 rather than any earlier value, and ends the camera
    /// focus. It unlocks inputs only if this focus locked them, again deferring to the tutorial
    /// setting.
    /// </summary>
    public void ReleaseFocus() {
        if(!_FocusActive) {
            return;
        }
        
        Time.timeScale = 1f;
        _gameCameraZoomRef.EndCameraFocus();

        if(_FocusBlockInputs) {
            DisableInputs = false;
            if(TutorialModeManager.IsTutorialEnabled()) {
                DisableInputs = TutorialModeManager.DisableInputs;
            }
        }

        _FocusActive = false;
    }

    /// <summary>
    /// Opens an external video page through Application.OpenURL.
    /// </summary>
    public void ShowVideoTrailer() {
        Application.OpenURL("https://www.youtube.com/watch?v=VIDEO_ID");
    }

    /* ====================================
     *     TRIAL MODE CODE
     * ====================================
     */
    private static void SetUpsellPriorityForTrial(int val) {
        // Stores which upsell strategy GetRewardItemForTrial will try next: 0, 1 or 2.
        ZPlayerPrefs.SetInt(UPSELL_PRIORITY_FOR_TRIAL, val);
    }

    private static int GetUpsellPriorityForTrial() {
        // A missing key is seeded with 0, so the first call starts at the first strategy.
        if(ZPlayerPrefs.HasKey(UPSELL_PRIORITY_FOR_TRIAL)) {
            return ZPlayerPrefs.GetInt(UPSELL_PRIORITY_FOR_TRIAL);
        }

        SetUpsellPriorityForTrial(0);
        return 0;
    }

    /// <summary>
    /// Sends the next reward choice back to the first strategy; the mount trial calls this.
    /// </summary>
    public static void ResetUpsellPriorityForTrialMode() {
        SetUpsellPriorityForTrial(0);
    }

    /// <summary>
    /// Storage key for the upsell priority.
    /// </summary>
    static string UPSELL_PRIORITY_FOR_TRIAL = "UPSELL_PRIORITY_FOR_TRIAL";
    /// <summary>
    /// Indexed by (int)UnlockReward; slots left null are rewards with no trial, which
    /// StartTrialMode skips.
    /// </summary>
    private static Action[] _trialInitializers;
    /// <summary>
    /// Fills one action per UnlockReward value: character rewards select that character, and mount
    /// rewards set the trial mount and raise the mount-trial flag. The array is sized from the
    /// enum's name count, so indexing assumes the values run from 0 without gaps.
    /// </summary>
    private static void InitializeTrialMode() {
        int count = Enum.GetNames(typeof(UnlockReward)).Length;
        _trialInitializers = new Action[count];

        _trialInitializers[(int)UnlockReward.APNA_BHEEM]    = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.APNA_BHEEM);
        };

        _trialInitializers[(int)UnlockReward.SWAMIJI] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.SWAMIJI);
        };

        _trialInitializers[(int)UnlockReward.KALIA] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.KALIA);
        };

        _trialInitializers[(int)UnlockReward.DANCER] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.DANCER);
        };

        _trialInitializers[(int)UnlockReward.TRON_BHEEM] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.TRON_BHEEM);
        };

        _trialInitializers[(int)UnlockReward.WONDER_CHUTKI] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.WONDER_CHUTKI);
        };

        _trialInitializers[(int)UnlockReward.SALMAN] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.SALMAN);
        };

        _trialInitializers[(int)UnlockReward.DEEPIKA] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.DEEPIKA);
        };

        _trialInitializers[(int)UnlockReward.AMITABH] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.AMITABH);
        };

        _trialInitializers[(int)UnlockReward.KATRINA] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.KATRINA);
        };

        _trialInitializers[(int)UnlockReward.SRK] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.SRK);
        };

        _trialInitializers[(int)UnlockReward.SUNNY] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.SUNNY);
        };

        _trialInitializers[(int)UnlockReward.RAJNI] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.RAJNI);
        };

        _trialInitializers[(int)UnlockReward.RAJA_BHEEM]    = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.RAJA_BHEEM);
        };

        _trialInitializers[(int)UnlockReward.SWEET_CHUTKI]  = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.SWEET_CHUTKI);
        };

        _trialInitializers[(int)UnlockReward.RANI_CHUTKI]   = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.RANI_CHUTKI);
        };

        _trialInitializers[(int)UnlockReward.SHANDAAR_RAJU] = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.SHANDAAR_RAJU);
        };

        _trialInitializers[(int)UnlockReward.JAGGU]         = () => {
            CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
            cs.SelectCharacter(PlayableCharacter.JAGGU);
        };


        _trialInitializers[(int)UnlockReward.DOG_WITH_SWEATER] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Dog, MountUpgradeType.None);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.DOG_SHIELD] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Dog, MountUpgradeType.Shield);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.AUTO_RICKSHAW] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Rickshaw, MountUpgradeType.None);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.AUTO_SHIELD] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Rickshaw, MountUpgradeType.Shield);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.BUFFALO] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Buffalo, MountUpgradeType.None);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.BUFFALO_SHIELD] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Buffalo, MountUpgradeType.Shield);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.KINGS_CHARIOT] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Elephant, MountUpgradeType.None);
            _mountTrialModeActive = true;
        };

        _trialInitializers[(int)UnlockReward.ROYAL_MOUNT] = () => {
            PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().SetMountForTrialMode(MountType.Elephant, MountUpgradeType.Shield);
            _mountTrialModeActive = true;
        };

        // Built here alongside the initializers, so reward filtering depends on Awake having run.
        InitMountUpgradeFilters();

        _trialModeActive = false;
    }

    /// <summary>
    /// Switches the character back to the one saved in the store, undoing a trial selection.
    /// </summary>
    public static void RestoreSelectedPlayableCharacter() {
        CharacterSwitcher cs = FindObjectOfType<CharacterSwitcher>();
        PlayableCharacter c = NewStoreManager.GetSelectedPlayableCharacter();
        cs.SelectCharacter(c);
    }

    /// <summary>
    /// Rows pair a base mount reward (column 0) with its shield upgrade (column 1); the three rows
    /// cover dog, rickshaw and buffalo only.
    /// </summary>
    private static UnlockReward[,] _mountUpgradeFilter;
    private static void InitMountUpgradeFilters() {
        _mountUpgradeFilter = new UnlockReward[,] {
            { UnlockReward.DOG_WITH_SWEATER,    UnlockReward.DOG_SHIELD     },
            { UnlockReward.AUTO_RICKSHAW,       UnlockReward.AUTO_SHIELD    },
            { UnlockReward.BUFFALO,             UnlockReward.BUFFALO_SHIELD },
        };
    }

    /// <summary>
    /// Both flags are static and cleared by EndTrialMode or InitializeTrialMode.
    /// </summary>
    private static bool _trialModeActive;
    private static bool _mountTrialModeActive;
    public static bool IsTrialModeActive() {
        return _trialModeActive;
    }

    public static bool IsMountTrialModeActive() {
        return _mountTrialModeActive;
    }

    /// <summary>
    /// Ignores NONE and rewards with no initializer. Otherwise it restores the saved character
    /// first, so an earlier trial's character is undone, then applies the trial and restarts
    /// through the game-over manager. Needs InitializeTrialMode and Awake to have run.
    /// </summary>
    public static void StartTrialMode(UnlockReward trialObject) {
        if(trialObject == UnlockReward.NONE) { 
            return;
        }

        int ind = (int)trialObject;
        if(_trialInitializers[ind] == null) {
            return;
        }

        RestoreSelectedPlayableCharacter();
        _trialInitializers[ind]();

        _trialModeActive = true;
        _instance._GOManager.RestartGame();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TryMe:GameOverScreen:" + trialObject.ToString().TrimForGA());
    }

    /// <summary>
    /// Starts the trial mode for Playable Character
    /// </summary>
    /// <param name="character">Character.</param>
    public static void StartTrialMode(PlayableCharacter character) {
        // Selects the character on _bheem, closes the store and start screen, and calls Restart.
        // It then fires OnTransitionToGameStarted as PlayGame does, because Restart does not.
        if(character == PlayableCharacter.NONE ) { 
            return;
        }

        _trialModeActive = true;

        Instance._StartScreenCanvas.SetActive(false);
        FindObjectOfType<StoreScreenController>().CloseStoreScreen();
        _instance._bheem.GetComponent<CharacterSwitcher>().SelectCharacter(character);
        PlayerAnimationController.ResumePlayer();
        _instance.Restart();
        BackButtonHandler.IsGameOverScreenActive = false;
        if(_instance.OnTransitionToGameStarted != null) {
            _instance.OnTransitionToGameStarted();
        }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TryMe:StoreScreen:" + character.ToString().TrimForGA());
    }

    /// <summary>
    /// Starts the trial mode where player must spawn with a mount
    /// </summary>
    /// <param name="mount">Mount.</param>
    /// <param name="upgrade">Upgrade.</param>
    public static void StartTrialMode(MountType mount, MountUpgradeType upgrade) {
        // Sets both flags and resets the upsell priority, then spawns the player with the given
        // mount and upgrade and restarts the run.
        _mountTrialModeActive = true;
        _trialModeActive = true;
        ResetUpsellPriorityForTrialMode();

        Instance._StartScreenCanvas.SetActive(false);
        FindObjectOfType<StoreScreenController>().CloseStoreScreen();
        _instance._bheem.GetComponent<PlayerMountController>().SetMountForTrialMode(mount, upgrade);
        _instance.Restart();
        BackButtonHandler.IsGameOverScreenActive = false;
        if(_instance.OnTransitionToGameStarted != null) {
            _instance.OnTransitionToGameStarted();
        }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TryMe:StoreScreen:" + mount.ToString().TrimForGA() + ":" + upgrade.ToString().TrimForGA());
    }

    /// <summary>
    /// Do post processing after trial mode
    /// </summary>
    public static void EndTrialMode() {
        // Resets the trial mount and clears both flags; the selected character is not restored
        // here.
        PlayerUtil.ThePlayer().GetComponent<PlayerMountController>().ResetMountPostTrialMode();
        _trialModeActive = false;
        _mountTrialModeActive = false;
    }

    /// <summary>
    /// Decides and returns the upsell item based on rank priority and probability of tryable categories
    /// </summary>
    /// <returns>The reward item for trial.</returns>
    public static UnlockReward GetRewardItemForTrial() {
        // Rotates through three strategies using the stored priority. Priority 0 takes the first
        // filtered entry and moves to 1. Priority 1 tries a random D7 character or the entry at
        // lockIndex and moves to 2. Priority 2 makes a weighted choice and returns to 0. If a step
        // yields NONE, the next step runs in the same call.
        int lockIndex = -1;
        // lockIndex marks where the locked part of the list begins, or stays -1 when there is
        // none.
        UnlockReward[] rewardList = RankAndMissionsHandler.GetRewardsAvailableForTrial(out lockIndex);

        UnlockReward toReturn = UnlockReward.NONE;
        // With no rank rewards to try, nothing is offered and the stored priority is left
        // unchanged.
        if(rewardList.Length <= 0) {
            return toReturn;
        }

        NonRankRewardInfo[] nonRankList = NewStoreManager.GetAllNonRankUpTrialObjects();
        if(nonRankList != null && nonRankList.Length > 0) {
            // Merges in rewards outside the rank list and moves lockIndex so it still points at
            // the same reward.
            rewardList = AddAdditionalRewards(rewardList, nonRankList, ref lockIndex);
        }
        int priorityInfo = GetUpsellPriorityForTrial();

        // First option - closest unpurchased object
        if(priorityInfo == 0 && toReturn == UnlockReward.NONE) {
            toReturn = GetNextUnPurchased(rewardList, lockIndex);
            ++priorityInfo;
        }

        // Second option - random D7 character, or the closest locked object
        if(priorityInfo == 1 && toReturn == UnlockReward.NONE) {
            // Defaults to 50 unless a TryMe component on this object sets the D7 probability.
            int d7Prob = 50;
            var tMe = _instance.gameObject.GetComponent<TryMe>();
            if(tMe != null) {
                d7Prob = tMe._D7CharacterProbability;
            }

            toReturn = DailyRewardsHandler.GetRandomD7UnlockedCharacter();
            // Range(0, 100) + 1 gives 1–100, so the locked reward replaces the D7 pick with chance
            // (99 − d7Prob)%. For example, d7Prob 50 passes for 1–49, which is 49%.
            if(UnityEngine.Random.Range(0, 100) + 1 < (100 - d7Prob)  && lockIndex > -1) {
                toReturn = GetNextLocked(rewardList, lockIndex);
            }
            ++priorityInfo;
        }

        // Reached with priority 2, or with a lower priority when the earlier steps left NONE.
        if(priorityInfo > 1 && toReturn == UnlockReward.NONE) {
            toReturn = GetProbabilisticChoice(rewardList, lockIndex);
            priorityInfo = 0;
        }

        SetUpsellPriorityForTrial(priorityInfo);
        return toReturn;
    }

    /// <summary>
    /// Add additional rewards in the list that are not a part of Rank rewards
    /// </summary>
    private static UnlockReward[] AddAdditionalRewards(UnlockReward[] arr, NonRankRewardInfo[] nonRew, ref int lockIndex) {
        // Records which reward sits at lockIndex so its new position can be found after sorting;
        // with no lock, NONE is tracked instead.
        UnlockReward curr = UnlockReward.NONE;
        if(lockIndex >= 0) {
            curr = arr[lockIndex];
        }

        /*
         * Why add additional items with a pseudo priority assigned rather than simple concatenate them?
         * Just in case this feature is used in the future where additional rewards may need to be inserted
         * based on rank priority
         */
        List<NonRankRewardInfo> rankList = new List<NonRankRewardInfo>(nonRew);
        // Each rank reward gets a pseudo-rank equal to its unlock priority, so it can be sorted
        // together with the non-rank entries.
        foreach(UnlockReward reward in arr) {
            NonRankRewardInfo nonRank = new NonRankRewardInfo();
            nonRank._Reward = reward;
            nonRank._PseudoRank = RankAndMissionsHandler.GetUnlockPriorityOfReward(reward);
            rankList.Add(nonRank);
        }

        // Ascending by _PseudoRank. List.Sort is not stable, so entries with equal ranks may come
        // out in either order.
        rankList.Sort(delegate (NonRankRewardInfo x, NonRankRewardInfo y) {
            if(x._PseudoRank < y._PseudoRank) {
                return -1;
            }
            else if(x._PseudoRank > y._PseudoRank) {
                return 1;
            }
            else {
                return 0;
            }
        });

        UnlockReward[] newList = new UnlockReward[rankList.Count];
        // Copies the sorted rewards and moves lockIndex to where the tracked reward landed; if it
        // appears more than once, the last match wins.
        for(int i = 0; i < rankList.Count; ++i) {
            newList[i] = rankList[i]._Reward;
            if(newList[i] == curr) {
                lockIndex = i;
            }
        }

        return newList;
    }

    /// <summary>
    /// Removes a base mount reward when both it and its shield upgrade appear before lockedIndex,
    /// so only the upgrade is offered. Example: [DOG_WITH_SWEATER, DOG_SHIELD, BUFFALO] with
    /// lockedIndex 2 becomes [DOG_SHIELD, BUFFALO]. A negative lockedIndex checks the whole list.
    /// </summary>
    private static UnlockReward[] FilterHigherUpgradeMountRewards(UnlockReward[] arr, int lockedIndex = -1) {
        if(lockedIndex < 0) {
            lockedIndex = arr.Length;
        }

        List<UnlockReward> list = new List<UnlockReward>(arr);
        for(int i = 0, iMax = _mountUpgradeFilter.GetLength(0); i < iMax; ++i) {
            // no need to look further into the list, if the upgrade has already been unlocked 
            int index = list.IndexOf(_mountUpgradeFilter[i, 1]);
            if(index < 0 || index >= lockedIndex) {
                continue;
            }

            index = list.IndexOf(_mountUpgradeFilter[i, 0]);
            if(index < 0 || index >= lockedIndex) {
                continue;
            }

            list.Remove(_mountUpgradeFilter[i, 0]);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Returns the first entry after filtering.
    /// </summary>
    private static UnlockReward GetNextUnPurchased(UnlockReward[] list, int lockedInd) {
        list = FilterHigherUpgradeMountRewards(list, lockedInd);
        return list[0];
    }

    /// <summary>
    /// Filters the whole list, then picks a random index from lockedInd up to the end; the upper
    /// bound is exclusive.
    /// </summary>
    private static UnlockReward GetAnyUnPurchased(UnlockReward[] list, int lockedInd) {
        list = FilterHigherUpgradeMountRewards(list);
        int i = UnityEngine.Random.Range(lockedInd, list.Length);
        return list[i];
    }

    /// <summary>
    /// Returns the reward at the lock boundary, or NONE when there is no lock.
    /// </summary>
    private static UnlockReward GetNextLocked(UnlockReward[] list, int lockedInd) {
        if(lockedInd < 0) {
            return UnlockReward.NONE;
        }

        return list[lockedInd];
    }

    /// <summary>
    /// Picks uniformly from lockedInd to the last entry, or returns NONE when there is no lock.
    /// </summary>
    private static UnlockReward GetAnyLocked(UnlockReward[] list, int lockedInd) {
        if(lockedInd < 0) {
            return UnlockReward.NONE;
        }
        int i = UnityEngine.Random.Range(lockedInd, list.Length);
        return list[i];
    }

    /// <summary>
    /// Splits the roll 0–99 into bands by the three configured weights, each scaled by 100 / total
    /// using integer division. Example: weights 10, 10, 10 give a factor of 3, so r &lt; 30 takes
    /// the next unpurchased reward, r &lt; 60 the next locked one, and otherwise a random locked
    /// one.
    /// </summary>
    private static UnlockReward GetProbabilisticChoice(UnlockReward[] list, int lockedInd) {
        // When the lock index is past the end, the unpurchased path is taken directly without
        // rolling.
        if(lockedInd >= list.Length) {
            return GetAnyUnPurchased(list, lockedInd);
        }

        int r = UnityEngine.Random.Range(0, 100);

        // sum up probabilities
        int totProb = RankAndMissionsHandler.TryFarLockedProbability + 
                      RankAndMissionsHandler.TryFirstLockedProbability +
                      RankAndMissionsHandler.TryNotBoughtProbability;

        // If every weight is zero, nothing is offered.
        if(totProb <= 0) {
            return UnlockReward.NONE;
        }
        
        totProb = 100 / totProb;

        if(r < RankAndMissionsHandler.TryNotBoughtProbability * totProb) {
            return GetNextUnPurchased(list, lockedInd);
        }

        if(r < (RankAndMissionsHandler.TryNotBoughtProbability + RankAndMissionsHandler.TryFirstLockedProbability) * totProb) {
            return GetNextLocked(list, lockedInd);
        }

        return GetAnyLocked(list, lockedInd);
    }

    private static void PrintUnlockArray(UnlockReward[] arr) {
        Debug.Log("Unlock Rewards-----------------------------");
        foreach(UnlockReward r in arr) {
            Debug.Log(r.ToString());
        }
        Debug.Log("Unlock Rewards------------------------- End");
    }

    /// <summary>
    /// Returns the TryMe component's start terrain, or an empty string when the component is
    /// missing.
    /// </summary>
    public static string GetTrialModeStartTerrainName() {
        TryMe obj = _instance.gameObject.GetComponent<TryMe>();
        if(obj == null) {
            return string.Empty;
        }

        return obj._TrialModeStartTerrain;
    }

    /* ====================================
     *  TRIAL MODE CODE ends
     * ====================================
     */

    /* ====================================
     *  PROJECTILE MODE CODE
     * ====================================
     */

    private static bool _projectileModeOn;
    /// <summary>
    /// Static, so the flag survives a restart; Start and Restart both call EndProjectileMode to
    /// clear it.
    /// </summary>
    public static bool IsProjectileModeOn {
        get {
            return _projectileModeOn;
        }
    }

    public void InitializeProjectileMode() {

    }

    /// <summary>
    /// Guarded so ProjectileLauncher.Activate runs only when the mode changes from off to on.
    /// </summary>
    public static void StartProjectileMode() 
    {
        if(_projectileModeOn) {
            return;
        }

        ProjectileLauncher.Activate();
        _projectileModeOn = true;
    }

    /// <summary>
    /// Guarded the same way, so DeActivate runs only when the mode was on.
    /// </summary>
    public static void EndProjectileMode() 
    {
        if(!_projectileModeOn) {
            return;
        }

        ProjectileLauncher.DeActivate();
        _projectileModeOn = false;
    }

    // ====================================
    //*   SETTINGS ANIMATION CODE - STARTS
    // ====================================

    public void ShowSettingsAnimation()
    {
        // Refreshes the music and SFX buttons, then flips the ShowSettings animator flag, so each
        // call opens or closes the settings panel.
        GetComponent<SettingsPanelHandler>().SetMusicAndSFXButtons();
        Animator animator = _SettingsButtonForAnimation.GetComponent<Animator>();
        bool settingsValue = animator.GetBool("ShowSettings");
        if(settingsValue)
        {
            animator.SetBool("ShowSettings", false);
        }
        else
        {
            animator.SetBool("ShowSettings", true);
        }
        
    }

    /// <summary>
    /// Forces the panel closed; PlayGame calls this so settings are not left open during a run.
    /// </summary>
    public void ResetSettingsAnimation()
    {
        Animator animator = _SettingsButtonForAnimation.GetComponent<Animator>();
        animator.SetBool("ShowSettings", false);
    }

    // ================================
    //* SETTINGS ANIMATION CODE - ENDS 
    // ================================

    private void SetStartButtonText() {
        // Outside the tutorial the zero-based rank is shown one-based, so rank 0 shows "1". During
        // the tutorial the tutorial manager's rank is shown as it is.
        if(TutorialModeManager.IsTutorialEnabled()) {
            _LevelText.text = TutorialModeManager.GetPlayerRank().ToString();
        }
        else {
            _LevelText.text = (RankAndMissionsHandler.GetCurrentRank() + 1).ToString();
        }
    }
}
