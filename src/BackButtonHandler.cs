/*
 * Turns each back-key press into one action: it raises BackButtonPressed, then checks the static
 * open-screen flags in a fixed priority (Facebook pop-ups, boost bank, bobble screens, daily
 * rewards) and runs the close action of the first flagged one, else beforeGameQuit. The screens
 * set both the flags and the actions, and a flag whose action is null is passed over.
 */
using System;
using UnityEngine;

public class BackButtonHandler : MonoBehaviour {

    // Screens that are open (set by the screens themselves)
    public static bool IsGameScreenActive;
    public static bool IsGameOverScreenActive;
    public static bool IsShoppingScreenActive;
    public static bool IsBobbleDosAndDontsScreenActive;
    public static bool IsBobbleTheEndScreenActive;
    public static bool IsVectorAdActive;
    public static bool IsDailyRewardsScreenActive;
    public static bool IsBoostBankPopUpActive;
    public static bool IsFBLoginPopUpActive;
    public static bool IsFBSuccessPopUpActive;
    public static bool IsFBFailedPopUpActive;
    public static bool IsFBInvitePopUpActive;

    // How each of them closes on back
    public static Action forDailyRewardsScreen;
    public static Action forBoostBankPopUp;
    public static Action forFBLoginPopUp;
    public static Action forFBSuccessPopUp;
    public static Action forFBFailedPopUp;
    public static Action forFBInvitePopUp;
    public static Action forBobbleScreens;

    // Called on back when no screen above closes
    public static Action beforeGameQuit;

    private InputManager _IM;

    void Start() {
        // Adds an InputManager to this object when the scene has none; Update dereferences _IM, so
        // this must run first, which Unity does by calling Start before the first Update.
        _IM = FindObjectOfType<InputManager>();
        if (_IM == null) {
            _IM = gameObject.AddComponent<InputManager>();
        }
    }

    void Update() {
        if (!_IM.DidPressBack()) {
            return;
        }

        SimpleEventManager.RaiseEvent(GameEvents.BackButtonPressed);

        // The short-circuit && stops at the first Close that returns true, e.g. with the login and
        // boost bank pop-ups both open, only the login pop-up's action runs.
        if (!Close(IsFBSuccessPopUpActive, forFBSuccessPopUp)
            && !Close(IsFBFailedPopUpActive, forFBFailedPopUp)
            && !Close(IsFBLoginPopUpActive, forFBLoginPopUp)
            && !Close(IsFBInvitePopUpActive, forFBInvitePopUp)
            && !Close(IsBoostBankPopUpActive, forBoostBankPopUp)
            && !Close(IsBobbleDosAndDontsScreenActive || IsBobbleTheEndScreenActive, forBobbleScreens)
            && !Close(IsDailyRewardsScreenActive, forDailyRewardsScreen)
            && beforeGameQuit != null) {
            beforeGameQuit();
        }
    }

    private static bool Close(bool isActive, Action close) {
        if (!isActive || close == null) {
            return false;
        }
        close();
        return true;
    }
}
