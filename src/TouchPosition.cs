using UnityEngine;

/// <summary>
/// Holds no state; GameStarted is an empty static hook.
/// </summary>
public class TouchPosition : MonoBehaviour {

    // Where the player touches is not used in this build
    public static void GameStarted() {
    }
}
