using System;
using UnityEngine;

public class LaddooController : MonoBehaviour
{
    static string TOTAL_LADDOOS = "TOTAL_LADDOOS";

    // Laddoos collected in the present run; added to the purse at game over
    private static int _LaddoosThisRun;

    // Raised whenever the purse grows
    public Action _LaddooIncreasedHandlers;

    public static int GetTotalLaddoos()
    {
        return ZPlayerPrefs.GetInt(TOTAL_LADDOOS);
    }

    // Called by the run's collectibles
    public static void AddLaddoosThisRun(int count)
    {
        _LaddoosThisRun += count;
    }

    // Adds this run's laddoos to the purse
    public static void AddLaddoosToTotal()
    {
        int count = _LaddoosThisRun;
        _LaddoosThisRun = 0;
        AddLaddoosToTotal(count, "run");
    }

    public static void AddLaddoosToTotal(int count, string source)
    {
        if (count <= 0)
        {
            return;
        }

        SetTotal(GetTotalLaddoos() + count);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Laddoo:Earned:" + source, count);
        RaiseIncreased();
    }

    public static void AddLaddoosToTotalOnIAP(int count)
    {
        AddLaddoosToTotal(count, "iap");
    }

    // Takes count laddoos from the purse; false and nothing taken when the purse is short
    public static bool ConsumeFromTotalLaddoos(int count, string item, string place)
    {
        int total = GetTotalLaddoos();
        if (count < 0 || total < count)
        {
            return false;
        }

        SetTotal(total - count);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Laddoo:Spent:" + item + ":" + place, count);
        return true;
    }

    public static void ResetLadoos()
    {
        _LaddoosThisRun = 0;
        SetTotal(0);
    }

    private static void SetTotal(int total)
    {
        ZPlayerPrefs.SetInt(TOTAL_LADDOOS, total);
        ZPlayerPrefs.Save();
    }

    private static void RaiseIncreased()
    {
        LaddooController controller = FindObjectOfType<LaddooController>();
        if (controller != null && controller._LaddooIncreasedHandlers != null)
        {
            controller._LaddooIncreasedHandlers();
        }
    }
}
