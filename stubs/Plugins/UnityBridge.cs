// Stand-in for the game's Android native bridge (UnityBridge): records local notifications; the gallery is a picture named by SKI_GALLERY_PICTURE.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UnityBridge : MonoBehaviour
{
	public record Notification(int Id, int DelayMs, string Title, string Body, string Ticker, string Icon, string Image,
		string ButtonCopy, bool Flag, string GATrackingLabel, string GAPropertyID);

	// Every notification scheduled in this process, in order.
	public static readonly List<Notification> Scheduled = new List<Notification>();

	public void ScheduleLocalNotification(int id, int delayMs, string title, string body, string ticker, string icon,
		string image, string buttonCopy, bool flag, string gaTrackingLabel, string gaPropertyID)
	{
		var n = new Notification(id, delayMs, title, body, ticker, icon, image, buttonCopy, flag, gaTrackingLabel, gaPropertyID);
		lock (Scheduled) Scheduled.Add(n);
		Debug.Log("[UnityBridge] Notification scheduled: " + n);
	}

	public void SelectPhotoFromGallery(Action<bool, string> onSelect)
	{
		string path = Environment.GetEnvironmentVariable("SKI_GALLERY_PICTURE");
		bool ok = !string.IsNullOrEmpty(path) && File.Exists(path);
		Debug.Log("[UnityBridge] Gallery: " + (ok ? path : "no picture"));
		EngineHost.Post(() => onSelect(ok, ok ? path : null));
	}
}
