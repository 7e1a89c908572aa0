/*
 * Boost kinds numbered from 1, so the default value 0 names no member.
 */
using UnityEngine;

public enum BoostType
{
    Laddoo = 1,
    BackFlip = 2,
    Milestone = 3,
    Laddoo_Thali = 4,
};
