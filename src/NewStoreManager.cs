/*
 * Keeps store ownership in ZPlayerPrefs: each character's CharacterStatus as an int, mounts per
 * mount and upgrade, and per-character session counts. Selecting a character demotes any other
 * selected one to BOUGHT, and GetSelectedPlayableCharacter scans in enum order. Unlock rewards map
 * to mounts through two parallel arrays, or to a character by matching enum names. The scene-set
 * instance supplies puppet animations, non-rank trial rewards and the tutorial's free mount.
 */
using System;
using UnityEngine;

public class NewStoreManager : MonoBehaviour
{
    public static NewStoreManager _Instance;

    [Serializable]
    public class PuppetAnimationInfo
    {
        public PlayableCharacter _Character;
        public GameObject _Animation;
    }

    // The puppet animation prefab of each character (set by the scene)
    public PuppetAnimationInfo[] _PuppetAnimations;

    // Trial rewards that no rank unlocks (set by the scene)
    public NonRankRewardInfo[] _NonRankTrialObjects;

    // The mount the tutorial's store offers (set by StoreScreenController.LaunchFromTutorial)
    public MountType _TutorialMount = MountType.Dog;
    public MountUpgradeType _TutorialMountUpgrade = MountUpgradeType.None;

    public Action _PurchaseSuccessHandler;

    static string CHARACTER_STATUS = "CHARACTER_STATUS_";
    static string CHARACTER_SESSIONS = "CHARACTER_SESSIONS_";
    static string MOUNT_STATUS = "MOUNT_STATUS_";

    // The mount each mount reward stands for (as GameManager's trial modes use them)
    static UnlockReward[] _MountRewards = {
        UnlockReward.DOG_WITH_SWEATER, UnlockReward.DOG_SHIELD, UnlockReward.AUTO_RICKSHAW, UnlockReward.AUTO_SHIELD,
        UnlockReward.BUFFALO, UnlockReward.BUFFALO_SHIELD, UnlockReward.KINGS_CHARIOT, UnlockReward.ROYAL_MOUNT };
    /// <summary>
    /// Parallel to _MountRewards by index: even indexes are the plain mount and odd ones its Shield
    /// upgrade, which IsRewardBought relies on.
    /// </summary>
    static MountType[] _RewardMounts = {
        MountType.Dog, MountType.Dog, MountType.Rickshaw, MountType.Rickshaw,
        MountType.Buffalo, MountType.Buffalo, MountType.Elephant, MountType.Elephant };

    void Awake()
    {
        _Instance = this;
        // The default success handler only plays the coin sound.
        _PurchaseSuccessHandler = OnPurchaseSuccess;
    }

    void OnPurchaseSuccess()
    {
        SoundManager.PlayEffect(SoundEffects.COIN_COLLECTION_3);
    }

    public static int GetPlayableCharacterStatus(PlayableCharacter pc)
    {
        // The first character is bought and selected from the start
        int def = pc == PlayableCharacter.BARFILA_BHEEM ? (int)CharacterStatus.SELECTED : (int)CharacterStatus.NOT_BOUGHT;
        // The key is the prefix plus the enum name, e.g. CHARACTER_STATUS_TRON_BHEEM.
        return ZPlayerPrefs.GetInt(CHARACTER_STATUS + pc, def);
    }

    public static void SetPlayableCharacterStatus(PlayableCharacter pc, int status)
    {
        if (status == (int)CharacterStatus.SELECTED)
        {
            // Only one character is selected at a time
            for (PlayableCharacter c = PlayableCharacter.BARFILA_BHEEM; c < PlayableCharacter.NumberOfTypes; c++)
            {
                // This reads through the default-aware getter, so an unsaved BARFILA_BHEEM counts
                // as selected and gets BOUGHT written for it.
                if (c != pc && GetPlayableCharacterStatus(c) == (int)CharacterStatus.SELECTED)
                {
                    ZPlayerPrefs.SetInt(CHARACTER_STATUS + c, (int)CharacterStatus.BOUGHT);
                }
            }
        }
        ZPlayerPrefs.SetInt(CHARACTER_STATUS + pc, status);
        ZPlayerPrefs.Save();
    }

    public static PlayableCharacter GetSelectedPlayableCharacter()
    {
        for (PlayableCharacter c = PlayableCharacter.BARFILA_BHEEM; c < PlayableCharacter.NumberOfTypes; c++)
        {
            if (GetPlayableCharacterStatus(c) == (int)CharacterStatus.SELECTED)
            {
                return c;
            }
        }
        // Reached only if no character reads SELECTED, e.g. once BARFILA_BHEEM is saved as BOUGHT
        // and no other is selected.
        return PlayableCharacter.BARFILA_BHEEM;
    }

    public static bool IsPlayableCharacterPendingPurchase(PlayableCharacter pc)
    {
        return GetPlayableCharacterStatus(pc) == (int)CharacterStatus.NOT_BOUGHT;
    }

    // Facebook sign-in pays for Tron Bheem
    public void PurchaseCharacterOnFBLoginSuccess()
    {
        // Only a not-yet-bought Tron Bheem is granted, as BOUGHT and not selected, so repeated
        // logins neither change its status nor log the event again.
        if (IsPlayableCharacterPendingPurchase(PlayableCharacter.TRON_BHEEM))
        {
            SetPlayableCharacterStatus(PlayableCharacter.TRON_BHEEM, (int)CharacterStatus.BOUGHT);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Store:Bought:TRON_BHEEM:FBLogin");
        }
    }

    // One more session played as the selected character
    public static void AddSessionNumToCharacter()
    {
        string key = CHARACTER_SESSIONS + GetSelectedPlayableCharacter();
        // Unlike the status setters, this does not call ZPlayerPrefs.Save.
        ZPlayerPrefs.SetInt(key, ZPlayerPrefs.GetInt(key) + 1);
    }

    public static bool IsMountBought(MountType mount, MountUpgradeType upgrade)
    {
        // Any status at or above BOUGHT counts, so a SELECTED mount is owned too.
        return ZPlayerPrefs.GetInt(MOUNT_STATUS + mount + "_" + upgrade) >= (int)CharacterStatus.BOUGHT;
    }

    public static bool IsRewardBought(UnlockReward reward)
    {
        int i = Array.IndexOf(_MountRewards, reward);
        if (i >= 0)
        {
            // Example: KINGS_CHARIOT is index 6, giving Elephant with None; ROYAL_MOUNT is index
            // 7, giving Elephant with Shield.
            return IsMountBought(_RewardMounts[i], i % 2 == 0 ? MountUpgradeType.None : MountUpgradeType.Shield);
        }

        PlayableCharacter pc;
        // Other rewards count as characters when the reward's enum name is also a
        // PlayableCharacter name, and anything else reads as not bought.
        if (Enum.TryParse(reward.ToString(), out pc))
        {
            return !IsPlayableCharacterPendingPurchase(pc);
        }
        return false;
    }

    // The trial rewards outside the ranks that are not bought yet
    public static NonRankRewardInfo[] GetAllNonRankUpTrialObjects()
    {
        if (_Instance == null || _Instance._NonRankTrialObjects == null)
        {
            // Gives an empty array rather than null when there is no instance or list.
            return new NonRankRewardInfo[0];
        }
        return Array.FindAll(_Instance._NonRankTrialObjects, x => !IsRewardBought(x._Reward));
    }

    public GameObject GetPuppetAnimationForItem(PlayableCharacter pc)
    {
        // The first entry for the character wins, and the result is null when there is none or no
        // list.
        PuppetAnimationInfo info = _PuppetAnimations == null ? null : Array.Find(_PuppetAnimations, x => x._Character == pc);
        return info == null ? null : info._Animation;
    }

    // The tutorial's store gives its mount for free
    public void BuyClickedFromTutorial(Action<bool> onComplete)
    {
        // Writes BOUGHT directly under the same key IsMountBought reads for this mount and
        // upgrade.
        ZPlayerPrefs.SetInt(MOUNT_STATUS + _TutorialMount + "_" + _TutorialMountUpgrade, (int)CharacterStatus.BOUGHT);
        ZPlayerPrefs.Save();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Store:Bought:" + _TutorialMount + ":" + _TutorialMountUpgrade + ":Tutorial");
        TutorialModeManager.PurchaseSuccessfulPopupClosed();    // no purchase-success pop-up in this build: closed at once

        // onComplete is always answered true, and null is allowed.
        if (onComplete != null)
        {
            onComplete(true);
        }
    }
}
