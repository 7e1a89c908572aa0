/*
 * Back means Escape pressed this frame, which is also Unity's Android back key.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    public bool DidPressBack() {
        return Input.GetKeyDown(KeyCode.Escape);
    }
}
