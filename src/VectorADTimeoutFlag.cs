/*
 * Forwards animation-complete calls to VectorADHandler.OnAdPlayComplete.
 */
using UnityEngine;

public class VectorADTimeoutFlag : MonoBehaviour {

    public void OnAnimComplete()
    {
        VectorADHandler.OnAdPlayComplete();
    }
}
