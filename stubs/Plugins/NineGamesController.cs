// Stand-in for the 9Game billing SDK bridge (NineGamesController): no store here, so purchases answer unpaid.
using System;
using UnityEngine;

public static class NineGamesController
{
	// Set only by a test's own call: makes PurchaseSku answer paid. Never set otherwise.
	public static bool TestAnswersPaid;

	public static void InitSDK(Action<bool> onInit)
	{
		Debug.Log("[9Game] InitSDK");
		EngineHost.Post(() => onInit(true));
	}

	public static void PurchaseSku(string skuID, Action<bool, string> onPurchase)
	{
		bool paid = TestAnswersPaid;
		Debug.Log("[9Game] PurchaseSku " + skuID + (paid ? ": paid (test)" : ": not paid"));
		EngineHost.Post(() => onPurchase(paid, paid ? "{\"sku\":\"" + skuID + "\"}" : null));
	}
}
