using UnityEngine;

public class TouchPosition : MonoBehaviour {

    // Where the player last touched the screen in this run, and whether he did
    public static Vector3 _LastTouch;
    public static bool _Touched;

    public static void GameStarted() {
        _LastTouch = Vector3.zero;
        _Touched = false;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            _LastTouch = Input.mousePosition;
            _Touched = true;
        }
    }
}
