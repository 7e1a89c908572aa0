// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4): prints each hit, sends nothing.
using UnityEngine;

public class GoogleAnalyticsV4
{
	static readonly GoogleAnalyticsV4 _instance = new GoogleAnalyticsV4();

	public static GoogleAnalyticsV4 getInstance() { return _instance; }

	// No real property here: a placeholder tracking id.
	public static string GAPropertyID() { return "UA-00000000-0"; }

	public void LogScreen(string title)
	{
		Debug.Log("[GoogleAnalyticsV4] Screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[GoogleAnalyticsV4] Event " + eventCategory + "/" + eventAction + "/" + eventLabel + " = " + value);
	}
}
