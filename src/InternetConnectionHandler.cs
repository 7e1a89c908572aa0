using System;
using UnityEngine;

public class InternetConnectionHandler : MonoBehaviour {

    public GameObject _NoInternetPopUp;

    private static InternetConnectionHandler _instance;

    void Awake() {
        _instance = this;
    }

    public static bool HasInternetConnection() {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    // Answers true when online; else shows the no-internet pop-up and answers false
    public static void MaybeShowNoInternetPopup(Action<bool> onChecked) {
        bool hasInternet = HasInternetConnection();
        if (!hasInternet && _instance != null && _instance._NoInternetPopUp != null) {
            _instance._NoInternetPopUp.SetActive(true);
        }
        onChecked(hasInternet);
    }

    // A run started: the no-internet pop-up does not stay over it
    public static void _GameStartedDisableBeacon() {
        if (_instance != null && _instance._NoInternetPopUp != null) {
            _instance._NoInternetPopUp.SetActive(false);
        }
    }

    // The pop-up's close button
    public void ClosePopUp() {
        _NoInternetPopUp.SetActive(false);
    }
}
