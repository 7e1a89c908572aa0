/*
 * Keeps the last ScoreManager to wake for GetInstance, which gives null before any Awake;
 * ResetDisplay shows a score of 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

    private static ScoreManager _instance;

    public Text _ScoreText;

    void Awake() {
        _instance = this;
    }

    public static ScoreManager GetInstance() {
        return _instance;
    }

    public void ResetDisplay() {
        _ScoreText.text = "0";
    }
}
