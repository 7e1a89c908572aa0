// Music and sound effects state (this build plays no audio)
public class SoundManager {

    static string MUSIC_STATE = "MUSIC_STATE";
    static string SFX_STATE = "SFX_STATE";

    public static bool GetMusicState() {
        return !ZPlayerPrefs.HasKey(MUSIC_STATE) || ZPlayerPrefs.GetInt(MUSIC_STATE) == 1;
    }

    public static bool GetSFXState() {
        return !ZPlayerPrefs.HasKey(SFX_STATE) || ZPlayerPrefs.GetInt(SFX_STATE) == 1;
    }

    public static void SetMusic(bool on) {
        ZPlayerPrefs.SetInt(MUSIC_STATE, on ? 1 : 0);
        ZPlayerPrefs.Save();
    }

    public static void SetSFX(bool on) {
        ZPlayerPrefs.SetInt(SFX_STATE, on ? 1 : 0);
        ZPlayerPrefs.Save();
    }

    public static void PlayEffect(SoundEffects effect) {
    }

    // Stops the sound effects; the music goes on
    public static void StopEffects() {
    }

    // A UI screen is up: the UI music plays
    public static void HandleUI() {
        StopEffects();
        PlayEffect(SoundEffects.UI_MUSIC);
    }

    // Back to the game: the game's music plays
    public static void UnHandleUI() {
        PlayEffect(SoundEffects.BG_MUSIC);
    }
}
