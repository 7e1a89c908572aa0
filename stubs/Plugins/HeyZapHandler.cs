// Stand-in for the HeyZap ads bridge (HeyZapHandler): no ad network here, so rewarded videos answer "not watched".
using System;
using UnityEngine;

public static class HeyZapHandler
{
	// Set only by a test's own call: makes ShowIncentivizedAd answer "watched".
	public static bool TestAdWatched;

	public static bool IsHeyzapAvailable() { return true; }

	public static void ShowIncentivizedAd(Action<bool> onComplete)
	{
		bool watched = TestAdWatched;
		Debug.Log("[HeyZap] ShowIncentivizedAd: " + (watched ? "watched (test)" : "not watched"));
		EngineHost.Post(() => onComplete(watched));
	}
}
