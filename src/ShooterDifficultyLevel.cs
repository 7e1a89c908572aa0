/*
 * Serializable pair holding the rank up to which a setting holds and an X speed.
 */
using UnityEngine;

[System.Serializable]
public struct ShooterDifficultyLevel
{
    public int _ValidTillRank;
    public float _XSpeed;
};
