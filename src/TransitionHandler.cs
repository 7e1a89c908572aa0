using System;
using System.Collections;
using UnityEngine;

public class TransitionHandler : MonoBehaviour {

    public Action _OnTransitionFinish;
    public Action _OnGameOverTransitionFinishHandler;
    public float _FadeTime = 0.5f;

    // The start screen fades in; then onComplete, and the home screen is shown
    public void TitleScreenFadeIn(Action onComplete) {
        StartCoroutine(Fade(GameManager.Instance._StartScreenCanvas, 0f, 1f, () => {
            if (onComplete != null) {
                onComplete();
            }
            SimpleEventManager.RaiseEvent(GameEvents.Main_Menu_Shown);
        }));
    }

    // The start screen fades out and the game's UI comes; then _OnTransitionFinish
    public void TitleScreenFadeOut() {
        StartCoroutine(Fade(GameManager.Instance._StartScreenCanvas, 1f, 0f, () => {
            GameManager.Instance.UIElements.SetActive(true);
            if (_OnTransitionFinish != null) {
                _OnTransitionFinish();
            }
        }));
    }

    public void MissionPanelInGameFadeIn() {
        Transform panel = GameManager.Instance.UIElements.transform.FindChild("MissionsPanel");
        if (panel == null) {
            return;
        }
        panel.gameObject.SetActive(true);
        StartCoroutine(Fade(panel.gameObject, 0f, 1f, null));
    }

    // Moves the object's CanvasGroup alpha (if it has one) from one value to the other over _FadeTime
    private IEnumerator Fade(GameObject obj, float from, float to, Action onDone) {
        CanvasGroup group = obj.GetComponent<CanvasGroup>();
        float t = 0f;
        do {
            if (group != null) {
                group.alpha = Mathf.Lerp(from, to, t / _FadeTime);
            }
            yield return null;
            t += Time.deltaTime;
        } while (t < _FadeTime);

        if (group != null) {
            group.alpha = to;
        }
        if (onDone != null) {
            onDone();
        }
    }
}
