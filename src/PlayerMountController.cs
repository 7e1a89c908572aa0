/*
 * Holds the player's mount and upgrade, saving the pair when a trial starts and restoring it when
 * the trial ends.
 */
using UnityEngine;

// On the player: the mount it rides, and the one it rode before a trial
public class PlayerMountController : MonoBehaviour
{
    public MountType _Mount = MountType.None;
    public MountUpgradeType _MountUpgrade = MountUpgradeType.None;
    public MountType _MountBeforeTrial;
    public MountUpgradeType _MountUpgradeBeforeTrial;
    public bool _InTrialMode;

    public void SetMountForTrialMode( MountType mount, MountUpgradeType upgrade )
    {
        // Only the first call of a trial saves, so a second trial mount set mid-trial still
        // restores the pre-trial pair.
        if( !_InTrialMode )
        {
            _MountBeforeTrial = _Mount;
            _MountUpgradeBeforeTrial = _MountUpgrade;
            _InTrialMode = true;
        }
        _Mount = mount;
        _MountUpgrade = upgrade;
    }

    public void ResetMountPostTrialMode()
    {
        // Outside a trial this returns, so stale saved values never overwrite the mount.
        if( !_InTrialMode )
        {
            return;
        }
        _Mount = _MountBeforeTrial;
        _MountUpgrade = _MountUpgradeBeforeTrial;
        _InTrialMode = false;
    }
}
