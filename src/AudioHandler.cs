/*
 * Plays the button-click sound effect through SoundManager whenever PlayButtonClick is called.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour {

    public void PlayButtonClick() {
        SoundManager.PlayEffect(SoundEffects.BUTTON_CLICK);
    }
}
