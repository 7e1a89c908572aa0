/*
 * Mount upgrades with None at 0. Magnet_Shield is its own value 2, not a combination of Magnet and
 * Shield.
 */
using UnityEngine;

public enum MountUpgradeType
{
    None = 0,
    Magnet,
    Magnet_Shield,
    Shield,
};
