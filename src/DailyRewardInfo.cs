/*
 * Holds one carousel item's reward data and toggles its glow, check, lock and coupon overlays, and
 * each toggle skips an overlay left unassigned, so an item may omit any of them. The lock state is
 * also kept in _IsLocked, so IsLocked still answers when there is no lock object.
 */
using UnityEngine;

// One item of the daily rewards carousel
public class DailyRewardInfo : MonoBehaviour
{
    public PlayableCharacter _Character;
    public UnlockReward _UnlockReward;
    public string _TextDescription = string.Empty;
    public string _CouponURL = string.Empty;
    public string _CouponName = string.Empty;

    public GameObject _Glow;
    public GameObject _Check;
    public GameObject _Lock;
    public GameObject _Coupon;
    public GameObject _CouponEnabled;

    private bool _IsLocked;

    public void EnableGlow(bool state)
    {
        Show(_Glow, state);
    }

    public void EnableCheck(bool state)
    {
        Show(_Check, state);
    }

    public void SetLocked(bool state)
    {
        _IsLocked = state;
        Show(_Lock, state);
    }

    public bool IsLocked()
    {
        return _IsLocked;
    }

    public void ShowCoupon(bool state)
    {
        Show(_Coupon, state);
    }

    public void EnableCoupon(bool state)
    {
        Show(_CouponEnabled, state);
    }

    private static void Show(GameObject obj, bool state)
    {
        if (obj != null)
        {
            obj.SetActive(state);
        }
    }
}
