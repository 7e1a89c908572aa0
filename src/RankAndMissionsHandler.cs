using System;
using System.Collections.Generic;
using UnityEngine;

// Ranks and their missions. The player at rank i collects the letters of _Ranks[i]._MissionWord;
// the last letter completes the mission: the player goes up to rank i + 1 and _Ranks[i]._Reward is unlocked.
public class RankAndMissionsHandler : MonoBehaviour
{
    [Serializable]
    public class RankInfo
    {
        public string _MissionWord;
        public UnlockReward _Reward;
    }

    // The ranks in order (set by the scene)
    public RankInfo[] _Ranks;

    // Chances of the upsell categories of the trial mode (set by the scene; best summing to 100)
    public int _TryNotBoughtProbability = 50;
    public int _TryFirstLockedProbability = 30;
    public int _TryFarLockedProbability = 20;

    /// <summary>
    /// These are the saved progress keys; renaming one loses that value for existing players.
    /// </summary>
    static string PLAYER_RANK = "PLAYER_RANK";
    static string MISSION_WORD = "MISSION_WORD";
    static string MISSION_PROGRESS = "MISSION_PROGRESS";
    static string MISSION_SESSIONS = "MISSION_SESSIONS";

    private static RankAndMissionsHandler _Instance;

    void Awake()
    {
        // The last handler to wake wins; static calls made before any Awake fall back to the
        // lookup in Ranks.
        _Instance = this;
    }

    /// <summary>
    /// FindObjectOfType finds only an active handler. With none, every caller sees zero ranks, an
    /// empty word and a mission already achieved.
    /// </summary>
    private static RankInfo[] Ranks()
    {
        if (_Instance == null)
        {
            _Instance = FindObjectOfType<RankAndMissionsHandler>();
        }
        if (_Instance == null || _Instance._Ranks == null)
        {
            return new RankInfo[0];
        }
        return _Instance._Ranks;
    }

    public static int GetCurrentRank()
    {
        return ZPlayerPrefs.GetInt(PLAYER_RANK);
    }

    public static int LoadCurrentRank()
    {
        return GetCurrentRank();
    }

    public static int GetTotalRanks()
    {
        return Ranks().Length;
    }

    public static int LoadActiveMissionWord()
    {
        return ZPlayerPrefs.GetInt(MISSION_WORD);
    }

    public static int LoadActiveMissionProgress()
    {
        return ZPlayerPrefs.GetInt(MISSION_PROGRESS);
    }

    public static void HardSetPlayerRank(int rank)
    {
        ZPlayerPrefs.SetInt(PLAYER_RANK, rank);
        SaveProgress();
    }

    public static void HardSetMissionWord(int wordIndex)
    {
        ZPlayerPrefs.SetInt(MISSION_WORD, wordIndex);
        SaveProgress();
    }

    public static void HardSetMissionProgress(int progress)
    {
        ZPlayerPrefs.SetInt(MISSION_PROGRESS, progress);
        SaveProgress();
    }

    // A new player starts at the first rank with no letters
    public static void ResetPlayerRankForTutorial()
    {
        ZPlayerPrefs.SetInt(PLAYER_RANK, 0);
        ZPlayerPrefs.SetInt(MISSION_WORD, 0);
        ZPlayerPrefs.SetInt(MISSION_PROGRESS, 0);
        ZPlayerPrefs.SetInt(MISSION_SESSIONS, 0);
        SaveProgress();
    }

    // The word of the active mission; empty when all missions are done
    public static string GetPresentMissionWord()
    {
        RankInfo[] ranks = Ranks();
        int wordIndex = LoadActiveMissionWord();
        // An index past the last rank means every mission is done.
        if (wordIndex < 0 || wordIndex >= ranks.Length || ranks[wordIndex]._MissionWord == null)
        {
            return string.Empty;
        }
        return ranks[wordIndex]._MissionWord;
    }

    public static bool IsMissionAchieved()
    {
        string word = GetPresentMissionWord();
        // An empty word counts as achieved, so MissionProgress does nothing after the last rank.
        // BHEEM is achieved at progress 5.
        return word.Length == 0 || LoadActiveMissionProgress() >= word.Length;
    }

    // One letter is missing from the word
    public static bool IsLastButOneWord()
    {
        // E.g. BHEEM at progress 4.
        return !IsMissionAchieved() && LoadActiveMissionProgress() == GetPresentMissionWord().Length - 1;
    }

    // One more letter of the word collected; the last one ranks the player up
    public void MissionProgress()
    {
        if (IsMissionAchieved())
        {
            return;
        }

        int progress = LoadActiveMissionProgress() + 1;
        // E.g. BHEEM at progress 4 becomes 5, which equals the length, so the player ranks up
        // instead of storing 5.
        if (progress < GetPresentMissionWord().Length)
        {
            // Unlike the HardSet methods, this writes without SaveProgress.
            ZPlayerPrefs.SetInt(MISSION_PROGRESS, progress);
            return;
        }

        // The rank and the word index move up together, and progress and sessions restart at 0.
        // The event reports the new rank.
        ZPlayerPrefs.SetInt(PLAYER_RANK, GetCurrentRank() + 1);
        ZPlayerPrefs.SetInt(MISSION_WORD, LoadActiveMissionWord() + 1);
        ZPlayerPrefs.SetInt(MISSION_PROGRESS, 0);
        ZPlayerPrefs.SetInt(MISSION_SESSIONS, 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Mission:RankUp:" + GetCurrentRank());
    }

    public static void SaveProgress()
    {
        ZPlayerPrefs.Save();
    }

    // The mission starts counting its sessions
    public static void StartMission()
    {
        ZPlayerPrefs.SetInt(MISSION_SESSIONS, 0);
        SaveProgress();
    }

    // One more session played on the active mission
    public static void AddSessionNumber()
    {
        ZPlayerPrefs.SetInt(MISSION_SESSIONS, ZPlayerPrefs.GetInt(MISSION_SESSIONS) + 1);
    }

    // Rewards not bought yet: those of the ranks passed first, then the locked ones from lockIndex on (-1: none locked)
    public static UnlockReward[] GetRewardsAvailableForTrial(out int lockIndex)
    {
        RankInfo[] ranks = Ranks();
        int rank = GetCurrentRank();
        List<UnlockReward> list = new List<UnlockReward>();
        lockIndex = -1;
        for (int i = 0; i < ranks.Length; i++)
        {
            UnlockReward reward = ranks[i]._Reward;
            // Skips NONE, rewards already listed and rewards already bought, so each reward
            // appears once.
            if (reward == UnlockReward.NONE || list.Contains(reward) || NewStoreManager.IsRewardBought(reward))
            {
                continue;
            }
            // Marks where the locked part starts. At rank 2 with nothing bought, the list is [r0,
            // r1, r2, ...] and lockIndex is 2.
            if (i >= rank && lockIndex < 0)
            {
                lockIndex = list.Count;
            }
            list.Add(reward);
        }
        return list.ToArray();
    }

    // The rank whose mission unlocks the reward; after all ranks when none does
    public static int GetUnlockPriorityOfReward(UnlockReward reward)
    {
        RankInfo[] ranks = Ranks();
        int i = Array.FindIndex(ranks, x => x._Reward == reward);
        // A reward that no rank unlocks sorts after every rank.
        return i < 0 ? ranks.Length : i;
    }

    // Each chance is the setting, or 0 when its category is empty
    public static int TryNotBoughtProbability
    {
        get
        {
            int lockIndex;
            // GetRewardsAvailableForTrial runs first and, through Ranks, looks _Instance up before
            // it is read. The chance is nonzero when an unbought reward of a passed rank comes
            // first.
            return GetRewardsAvailableForTrial(out lockIndex).Length > 0 && lockIndex != 0 ? _Instance._TryNotBoughtProbability : 0;
        }
    }

    public static int TryFirstLockedProbability
    {
        get
        {
            int lockIndex;
            GetRewardsAvailableForTrial(out lockIndex);
            return lockIndex >= 0 ? _Instance._TryFirstLockedProbability : 0;
        }
    }

    public static int TryFarLockedProbability
    {
        get
        {
            int lockIndex;
            int count = GetRewardsAvailableForTrial(out lockIndex).Length;
            // This needs at least two locked rewards: one beyond the first.
            return lockIndex >= 0 && count > lockIndex + 1 ? _Instance._TryFarLockedProbability : 0;
        }
    }
}
