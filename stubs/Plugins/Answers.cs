// Stand-in for Fabric Answers (Crashlytics analytics): prints each event, sends nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogStartCheckout(decimal totalPrice, string currency, int itemCount)
		{
			Debug.Log("[Answers] StartCheckout " + totalPrice + " " + currency + " x" + itemCount);
		}

		public static void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId)
		{
			Debug.Log("[Answers] Purchase " + price + " " + currency + " success=" + success + " item=" + itemName + "/" + itemType + "/" + itemId);
		}

		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
		{
			var parts = new List<string>();
			if (customAttributes != null)
				foreach (var kv in customAttributes) parts.Add(kv.Key + "=" + kv.Value);
			Debug.Log("[Answers] Custom " + eventName + " {" + string.Join(", ", parts) + "}");
		}
	}
}
