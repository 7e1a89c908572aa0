/*
 * Offers a paid revive under a countdown. SetReviveScreen shows the price and starts a timer that,
 * when it runs out, hides the offer and opens the game over screen. A successful ReviveClicked
 * stops the timer, doubles the static price and resumes the game; ResetReviveAmount puts the price
 * back to the first amount.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReviveScreen : MonoBehaviour {

    public GameObject _UIElements;
    public Text _AmountText;

    // Laddoos a revive costs: the first one in a run, doubling with each revive
    const int FIRST_REVIVE_AMOUNT = 50;
    private static int _reviveAmount = FIRST_REVIVE_AMOUNT;
    private Coroutine _countdown;

    public static void ResetReviveAmount() {
        _reviveAmount = FIRST_REVIVE_AMOUNT;
    }

    public static int GetReviveAmount() {
        return _reviveAmount;
    }

    // Offers a revive for amount laddoos during the given seconds; then the game over screen
    public void SetReviveScreen(int amount, float seconds) {
        _reviveAmount = amount;
        _AmountText.text = amount.ToString();
        _UIElements.SetActive(true);
        // An earlier countdown is stopped so it cannot open the game over screen during this
        // offer.
        StopCountdown();
        _countdown = StartCoroutine(Countdown(seconds));
    }

    IEnumerator Countdown(float seconds) {
        yield return new WaitForSeconds(seconds);
        _countdown = null;
        _UIElements.SetActive(false);
        BackButtonHandler.IsGameScreenActive = false;
        GameOverManager._Instance.SetGameOverScreen(false);
    }

    // The revive button
    public void ReviveClicked() {
        // When the laddoos can't be spent, nothing changes and the countdown keeps running.
        if (!LaddooController.ConsumeFromTotalLaddoos(_reviveAmount, "revive", "revivescreen")) {
            return;
        }
        // For example, 50 becomes 100 for the next offer.
        _reviveAmount *= 2;
        _UIElements.SetActive(false);
        SetUIElementsPostRevive();
        PlayerAnimationController.ResumePlayer();
        GameManager.Instance.ReviveGame();
    }

    public void SetUIElementsPostRevive() {
        StopCountdown();
        _AmountText.text = string.Empty;
    }

    private void StopCountdown() {
        if (_countdown != null) {
            StopCoroutine(_countdown);
            _countdown = null;
        }
    }
}
