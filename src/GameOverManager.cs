using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour {

    public static GameOverManager _Instance;

    // Told whether the game over screen's buttons can be pressed
    public Action<bool> _NotifyButtonStatus;

    // The TryMe button (its text names the item it offers) and that item
    public Button _TryMeButton;
    UnlockReward _TrialReward;

    void Awake() {
        _Instance = this;
    }

    // Shows the game over screen; layerBlocked keeps its buttons off (until EnableWholeLayer(true))
    public void SetGameOverScreen(bool layerBlocked) {
        GameManager gm = GameManager.Instance;
        gm._GameOverScreen.SetActive(true);
        gm._GameState = GameState.IN_END;
        BackButtonHandler.IsGameOverScreenActive = true;
        SoundManager.HandleUI();
        OfferTrial();
        EnableWholeLayer(!layerBlocked);
        SimpleEventManager.RaiseEvent(GameEvents.Game_Over_Show);
        BobbleRateAppHelper.CheckIfBobblePlayed();
    }

    // After a trial run the trial ends (the player's own character and mount come back); else the upsell item is offered
    void OfferTrial() {
        _TrialReward = UnlockReward.NONE;
        if (GameManager.IsTrialModeActive() || DailyRewardsHandler.IsDailyRewardTrialActive()) {
            GameManager.EndTrialMode();
            DailyRewardsHandler.EndDailyRewardTrialMode();
            GameManager.RestoreSelectedPlayableCharacter();
        } else {
            _TrialReward = GameManager.GetRewardItemForTrial();
        }
        _TryMeButton.gameObject.SetActive(_TrialReward != UnlockReward.NONE);
        _TryMeButton.GetComponentInChildren<Text>(true).text = _TrialReward.ToString();
    }

    public void TryMeClicked() {
        GameManager.StartTrialMode(_TrialReward);
    }

    public void RestartGame() {
        BackButtonHandler.IsGameOverScreenActive = false;
        PlayerAnimationController.ResumePlayer();
        GameManager.Instance.Restart();
    }

    public void ShowHome() {
        GameManager.Instance._GameOverScreen.SetActive(false);
        BackButtonHandler.IsGameOverScreenActive = false;
        FindObjectOfType<PlayLoop>().ShowHome();
    }

    public void EnableWholeLayer(bool state) {
        foreach (Button b in GameManager.Instance._GameOverScreen.GetComponentsInChildren<Button>(true)) {
            b.interactable = state;
        }
        if (_NotifyButtonStatus != null) {
            _NotifyButtonStatus(state);
        }
    }
}
