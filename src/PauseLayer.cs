/*
 * The last PauseLayer to wake is kept statically; ReEnablePause reactivates its pause button,
 * skipping when either is missing.
 */
using UnityEngine;

public class PauseLayer : MonoBehaviour {

    public GameObject _PauseButton;

    private static PauseLayer _instance;

    void Awake() {
        _instance = this;
    }

    public static void ReEnablePause() {
        if (_instance != null && _instance._PauseButton != null) {
            _instance._PauseButton.SetActive(true);
        }
    }
}
