/*
 * Stores the chosen bobble head's ID, asset path and gender as strings in ZPlayerPrefs and reads
 * them back. The getters return null when a key is absent, except gender, which falls back to a
 * default.
 */
using UnityEngine;

public class BobbleHeadManager : MonoBehaviour {

    private static string GENDER = "GENDER_OF_BOBBLE";

	private static string BOBBLE_ID = "BOBBLE_ID_FOR_BOBBLE";

	private static string BOBBLE_PATH = "BOBBLE_PATH_FOR_BOBBLE";

	public static void SetBobbleID(string bobbleId) {
		ZPlayerPrefs.SetString (BOBBLE_ID, bobbleId);
		PlayerPrefs.Save ();
	}

	public static void SetBobblePath(string bobblePath) {
		ZPlayerPrefs.SetString (BOBBLE_PATH, bobblePath);
		PlayerPrefs.Save ();
        // BobbleHeadReplacer is notified only after the new path has been stored.
        BobbleHeadReplacer.HeadReplaced();
    }

	public static string GetBobbleID() {
		if (ZPlayerPrefs.HasKey (BOBBLE_ID)) {
			return ZPlayerPrefs.GetString (BOBBLE_ID);
		} 
		return null;
	}

	public static bool IsBobbleConfigured() {
		// Only the ID counts, so a stored path without an ID still reports false.
		return GetBobbleID () != null;
	}

	public static string GetBobblePath() {
		if (ZPlayerPrefs.HasKey (BOBBLE_PATH)) {
			return ZPlayerPrefs.GetString (BOBBLE_PATH);
		} 
		return null;
	}

    public static void SetGender (string gender) {
        ZPlayerPrefs.SetString (GENDER, gender);
        PlayerPrefs.Save ();
    }

    public static string GetGender () {
        if (ZPlayerPrefs.HasKey (GENDER)) {
            return ZPlayerPrefs.GetString (GENDER);
        }
        // With no saved gender the fallback is "female", the same branch BobblePrefabChooser takes
        // for any value other than "male".
        return "female";
    }
}
