using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour {

    public static GameOverManager _Instance;

    // Told whether the game over screen's buttons can be pressed
    public Action<bool> _NotifyButtonStatus;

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
        EnableWholeLayer(!layerBlocked);
        SimpleEventManager.RaiseEvent(GameEvents.Game_Over_Show);
        BobbleRateAppHelper.CheckIfBobblePlayed();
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
