/*
 * Shows a rate-the-app pop-up with a random prompt chosen by context and handles its rate and
 * close buttons; _Instance holds the last instance to wake.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateAppController : MonoBehaviour {

    public static RateAppController _Instance;

    public GameObject _RatePopUp;
    public Text _RateText;

    void Awake() {
        _Instance = this;
    }

    public void ShowRateTheAppWithContext(ContextType context) {
        // Any context other than BeatFriends or RankUp falls back to the Rate_Bobble texts.
        TextMessageType type = TextMessageType.Rate_Bobble;
        if (context == ContextType.BeatFriends) {
            type = TextMessageType.Rate_BeatFriends;
        }
        else if (context == ContextType.RankUp) {
            type = TextMessageType.Rate_RankUp;
        }
        _RateText.text = FindObjectOfType<TextPrompts>().GetRandomText(type);
        _RatePopUp.SetActive(true);
    }

    // The rate button: opens the store page
    public void RateClicked() {
        Application.OpenURL(VersionUpdateManager.GetAppStoreUrl());
        _RatePopUp.SetActive(false);
    }

    // The later / close button
    public void CloseClicked() {
        _RatePopUp.SetActive(false);
    }
}
