using UnityEngine;

public class SettingsPanelHandler : MonoBehaviour {

    // Shown over the music and SFX buttons while they are off
    public GameObject _MusicOff;
    public GameObject _SFXOff;

    public void SetMusicAndSFXButtons() {
        _MusicOff.SetActive(!SoundManager.GetMusicState());
        _SFXOff.SetActive(!SoundManager.GetSFXState());
    }

    // The music button
    public void ToggleMusic() {
        bool on = !SoundManager.GetMusicState();
        SoundManager.SetMusic(on);
        if (on) {
            SoundManager.PlayEffect(SoundEffects.UI_MUSIC);
        }
        SetMusicAndSFXButtons();
    }

    // The SFX button
    public void ToggleSFX() {
        SoundManager.SetSFX(!SoundManager.GetSFXState());
        SetMusicAndSFXButtons();
    }
}
