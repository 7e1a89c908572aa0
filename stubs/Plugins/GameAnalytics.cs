// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): prints each event, sends nothing.
using UnityEngine;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Here Start is 0; the GameAnalytics SDK's enum also has Undefined (0) and Fail.
	/// </summary>
	public enum GAProgressionStatus { Start, Complete }

	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("[GameAnalytics] Design " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("[GameAnalytics] Design " + eventName + " = " + eventValue);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("[GameAnalytics] Business " + amount + " " + currency + " " + itemType + ":" + itemId + " cart=" + cartType);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01)
		{
			Debug.Log("[GameAnalytics] Progression " + status + " " + progression01);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
		{
			Debug.Log("[GameAnalytics] Progression " + status + " " + progression01 + ":" + progression02);
		}
	}
}
