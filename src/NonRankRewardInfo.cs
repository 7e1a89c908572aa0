using System;

// A trial reward that no rank unlocks; _PseudoRank places it among the rank rewards
[Serializable]
public class NonRankRewardInfo
{
    /// <summary>
    /// Serializable lets Unity store these inside the store manager's array.
    /// </summary>
    public UnlockReward _Reward;
    public int _PseudoRank;
}
