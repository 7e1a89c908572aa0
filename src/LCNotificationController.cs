using System;
using UnityEngine;
using UnityEngine.UI;

public class LCNotificationController : MonoBehaviour {

    public static LCNotificationController _Instance;

    public GameObject _LCCanvas;
    public Text _WordText;
    public Text _ProgressText;

    private Action<bool> _onAnswer;

    void Awake() {
        _Instance = this;
    }

    // The letter-collect pop-up: the mission word and how many of its letters are collected
    public void ShowLCPopUp(string word, int progress, Color color, Action<bool> onAnswer) {
        _onAnswer = onAnswer;
        _WordText.text = word;
        _WordText.color = color;
        _ProgressText.text = progress + "/" + word.Length;
        _LCCanvas.SetActive(true);
    }

    // The pop-up's yes button: the rewarded video, answered with whether it was watched
    public void YesClicked() {
        HeyZapHandler.ShowIncentivizedAd(new Action<bool>(Answer));
    }

    // The pop-up's no (close) button
    public void NoClicked() {
        Answer(false);
    }

    private void Answer(bool yes) {
        Action<bool> onAnswer = _onAnswer;
        _onAnswer = null;
        if (onAnswer != null) {
            onAnswer(yes);
        }
    }

    public void Reset() {
        _onAnswer = null;
        _LCCanvas.SetActive(false);
    }
}
