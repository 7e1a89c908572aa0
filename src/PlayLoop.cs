using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayLoop : MonoBehaviour {

    private static List<Action> _firstPlayActions = new List<Action>();
    private static List<Action> _repeatPlayActions = new List<Action>();
    private static List<Action> _playStartedActions = new List<Action>();
    private static bool _firstPlayDone;

    // Run once, when the loop first starts (the game's start screen)
    public static void OnFirstPlay(Action action) {
        _firstPlayActions.Add(action);
    }

    // Run each time a run starts
    public static void OnRepeatPlay(Action action) {
        _repeatPlayActions.Add(action);
    }

    // Run each time a run starts, after the repeat-play actions
    public static void OnPlayStarted(Action action) {
        _playStartedActions.Add(action);
    }

    void Start() {
        FirstPlay();
    }

    private static void FirstPlay() {
        if (_firstPlayDone) {
            return;
        }
        _firstPlayDone = true;
        RunAll(_firstPlayActions);
    }

    private static void RunAll(List<Action> actions) {
        foreach (Action a in actions.ToArray()) {
            a();
        }
    }

    public void PlayStarted() {
        FirstPlay();
        RunAll(_repeatPlayActions);
        RunAll(_playStartedActions);
        SimpleEventManager.RaiseEvent(GameEvents.GamePlay_Started);
    }

    // A new run from the end of the last one, the player shown again (the store hides it)
    public void ResetGame() {
        if (ScoreManager.GetInstance() != null) {
            ScoreManager.GetInstance().ResetDisplay();
        }
        CharacterSwitcher._Instance.ToggleCharacterVisibility(true);
        PlayStarted();
    }

    public void ShowHome() {
        if (ScoreManager.GetInstance() != null) {
            ScoreManager.GetInstance().ResetDisplay();
        }
        PlayerAnimationController.ResetPlayerForHome();
        CameraZoom.GetInstance().ShowHome();
        GameManager.Instance.ShowHome();
    }

    public void GamePaused() {
        GameManager.SetTimeScale(0f);
    }

    public void GameResumed() {
        GameManager.SetTimeScale(1f);
    }

    // The actions belong to this scene's objects
    void OnDestroy() {
        _firstPlayActions.Clear();
        _repeatPlayActions.Clear();
        _playStartedActions.Clear();
        _firstPlayDone = false;
    }
}
