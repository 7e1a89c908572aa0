/*
 * Keeps two 0/1 flags in ZPlayerPrefs so the rate pop-up is offered at most once, the first time
 * the bobble character is the selected one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BobbleRateAppHelper : MonoBehaviour {

	private static string BOBBLE_PLAYED_STATUS = "BOBBLE_PLAYED_STATUS";
	private static string BOBBLE_RATE_STATUS = "BOBBLE_RATE_STATUS";


	/// <summary>
	/// Seeds each flag with 0 only when it is missing, leaving earlier values intact.
	/// </summary>
	public static void InitializeBobblePrefs() {
		if (!ZPlayerPrefs.HasKey (BOBBLE_PLAYED_STATUS)) {
			ZPlayerPrefs.SetInt (BOBBLE_PLAYED_STATUS, 0);
		}

		if (!ZPlayerPrefs.HasKey (BOBBLE_RATE_STATUS)) {
			ZPlayerPrefs.SetInt (BOBBLE_RATE_STATUS, 0);
		}
		ZPlayerPrefs.Save ();
	}

	private static void SetBobblePlayed() {
		ZPlayerPrefs.SetInt (BOBBLE_PLAYED_STATUS, 1);
		ZPlayerPrefs.Save ();
		Debug.Log ("Bobble played status = " + ZPlayerPrefs.GetInt (BOBBLE_PLAYED_STATUS));
	}

	private static bool IsBobblePlayed() {
		// Only the value 1 counts as played; any other stored integer reads as not played.
		if (1 == ZPlayerPrefs.GetInt (BOBBLE_PLAYED_STATUS)) {
			return true;
		} else
			return false;
	}

	private static void SetBobbleRateDone() {
		ZPlayerPrefs.SetInt (BOBBLE_RATE_STATUS, 1);
        ZPlayerPrefs.Save();
    }

	private static bool IsBobbleRateSeen() {
		if (1 == ZPlayerPrefs.GetInt (BOBBLE_RATE_STATUS)) {
			return true;
		} else
			return false;
	}

    public static void CheckIfBobblePlayed()
    {
        // The played flag gates the rest, so once it is 1 later calls do nothing, even if the
        // pop-up was not shown that time.
        if (NewStoreManager.GetSelectedPlayableCharacter() == PlayableCharacter.BOBBLE && !IsBobblePlayed())
        {
            SetBobblePlayed();
            ShowRatePopUpIfNeccessary();
        }
    }

    private static void ShowRatePopUpIfNeccessary()
    {
        if (!IsBobbleRateSeen()) {
			// Show the custom rate pop up
			RateAppController._Instance.ShowRateTheAppWithContext(ContextType.Bobble);
			// Marked done right after the request to show, whatever the player chooses, so this
			// helper never offers the pop-up again.
			SetBobbleRateDone ();
		}
	}
}
