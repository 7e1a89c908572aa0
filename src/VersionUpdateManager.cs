/*
 * Decides whether to prompt the player to update and prepares an update banner. Awake publishes
 * the instance statically. CheckForUpdate posts this build's version number as JSON. A successful
 * reply can mark an update as available, store a nag interval with today's date, schedule a local
 * notification, record the banner URL and download the banner to a fixed file that GetSavedImage
 * turns into a sprite. When the request does not finish, the stored nag interval and date decide
 * instead. Both paths leave the result in static flags, which callers read once IsStatusReady is
 * true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using MiniJSONV;
using BestHTTP;

public class VersionUpdateManager : MonoBehaviour
{
	public string _AppstoreURL = "https://play.google.com/store/apps/details?id=com.pelvivex.cbhaalpha&hl=en";
	/// <summary>
	/// Sent as my_version in the request and compared against the server's current_version.
	/// </summary>
	public int _CurrentUpdateVersion = 100;
	[Range(5,60)]
	public int _TimeOut = 5; //sec
	public string _UpdateNotificationTitle;
	public string _UpdateNotificationBody;
	public string _UpdateNotificationButtonCopy;

	/// <summary>
	/// Used by SetDefaultDaysToNag, which turns a negative value such as -30 into 30 before storing
	/// it.
	/// </summary>
	public int _DefaultDaysToNag = 30;

	private static string _VERSION_NUM_DAYS_TO_NAG_KEY = "VERSION_NUM_DAYS_TO_NAG";
	private static string _VERSION_LAST_INFO_DATE_KEY = "VERSION_LAST_INFO_DATE";
	private static string _VERSION_LAST_VERSION = "VERSION_LAST_VERSION";

	private static string _URL_END_POINT = "https://lsg.backend.example/unglee/promptAt";
	private static string _JSON_KEY_MY_VERSION = "my_version";
	private static string _JSON_KEY_CURRENT_VERSION = "current_version";
	private static string _JSON_KEY_PROMPT_AFTER = "prompt_after";
	private static string _JSON_KEY_BANNER_URL = "banner_url";
	public UnityBridge _UnityBridge = null;

	public static VersionUpdateManager _instance;

	private static bool _updateStatusReady = false;
	private static bool _updateAvailable = false;
	private static string _bannerUrl = "";

	public static string GetAppStoreUrl()
	{
		if(_instance == null)
		{
			return null;
		}

		return _instance._AppstoreURL;
	}

	public static bool IsStatusReady {
		get {
			return _updateStatusReady;
		}
	}

	public static bool IsUpdateAvailable {
		get {
			return _updateAvailable;
		}
	}

	public static string BannerUrl {
		get {
			return _bannerUrl;
		}
	}

	void Awake ()
	{
		_instance = this;
	}

	bool IsFreshInstall ()
	{
		return !ZPlayerPrefs.HasKey (_VERSION_LAST_VERSION);
	}

	void SetDefaultDaysToNag ()
   {
		if(_DefaultDaysToNag < 0)
       {
           _DefaultDaysToNag = Mathf.Abs(_DefaultDaysToNag);
       }

      SetNumberOfDaysToNag (_DefaultDaysToNag);
   }

	void Start ()
	{
		Debug.Log("Not checking for update since it's a Nine Game Build");
	}

   	void CheckForUpdate ()
	{
        // Both flags are cleared first, so readers see no stale result while the request is in
        // flight.
        _updateStatusReady = false;
        _updateAvailable = false;
		
		Dictionary<string, int> dict = new Dictionary<string, int>();
		dict[_JSON_KEY_MY_VERSION] = _CurrentUpdateVersion;
		string json = Json.Serialize (dict);

		HTTPRequest request = new HTTPRequest (new Uri (_URL_END_POINT), HTTPMethods.Post, OnResponse);
		
		request.SetHeader("Content-Type", "application/json");
		request.RawData = Encoding.UTF8.GetBytes (json);
		request.ConnectTimeout = TimeSpan.FromSeconds (_TimeOut);
		request.Timeout = TimeSpan.FromSeconds (_TimeOut);
		request.Send ();
	}

	void OnResponse (HTTPRequest req, HTTPResponse res)
	{
		if (req.Exception != null)
		{
			Debug.LogError (req.Exception);
		}

		// A finished request with status 200 hands its body to CheckInfoForUpdate, while a
		// finished one with any other status changes no flag. Every other state, such as an error
		// or a timeout, falls back to the locally stored nag schedule and marks the status ready.
		switch (req.State)
		{
			case HTTPRequestStates.Finished:
				if (res != null && res.StatusCode == 200)
				{
                    CheckInfoForUpdate(res.DataAsText);
				}
				break;
			default:
                if(CheckForPlayerNagging())
                {
                    _updateAvailable = true;
                }

                _updateStatusReady = true;
				break;
		}
	}

	void CheckInfoForUpdate (string info)
	{
        Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize (info);
		
        if (dict == null)
		{
			Debug.LogError ("CheckInfoForUpdate:: Response string not JSON or Invalid");

			return;
		}

        int currentVersion = _CurrentUpdateVersion;

        if (dict.ContainsKey (_JSON_KEY_CURRENT_VERSION))
        {
            // The unboxing cast succeeds only if the parser boxed the number as a long; the value
            // is then narrowed to int.
            currentVersion = (int)(long)dict [_JSON_KEY_CURRENT_VERSION];

            if (CheckVersionStatus (currentVersion))
            {
                _updateAvailable = true;
            }
        }
       
        int daysToNag = 0;

        if (dict.ContainsKey (_JSON_KEY_PROMPT_AFTER))
        {
            daysToNag = (int)(long)dict [_JSON_KEY_PROMPT_AFTER];

            // Storing the interval also stamps today's date and may schedule a reminder
            // notification.
            SetNumberOfDaysToNag (daysToNag);
        }

		_bannerUrl = (string)dict[_JSON_KEY_BANNER_URL];
        
        _updateStatusReady = true;

		DownloadImage(_bannerUrl);
		
    }

	/// <summary>
	/// Example: an interval of 7 stored 10 days ago gives a difference of 10, which is at least 7,
	/// so this returns true. With no stored interval it returns false.
	/// </summary>
	bool CheckForPlayerNagging ()
	{
		bool updateReady = false;
		
		if (ZPlayerPrefs.HasKey (_VERSION_NUM_DAYS_TO_NAG_KEY))
        {
            string lastInfoDay = ZPlayerPrefs.GetString (_VERSION_LAST_INFO_DATE_KEY);
			// Parsed with the invariant culture, matching how SetNumberOfDaysToNag wrote it, so
			// the round trip does not depend on the device locale.
			DateTime d = DateTime.Parse (lastInfoDay, CultureInfo.InvariantCulture);
            int diff = DateTime.Today.Subtract (d).Days;
            int days = ZPlayerPrefs.GetInt (_VERSION_NUM_DAYS_TO_NAG_KEY);

            if (diff >= days)
            {
				updateReady = true;
            }    
        }

		return updateReady;
	}

    /// <summary>
    /// Only strictly newer versions count: with build 100, a server value of 101 returns true and
    /// 100 returns false.
    /// </summary>
    bool CheckVersionStatus (int newVersion)
    {
        if (newVersion > _CurrentUpdateVersion)
        {
            return true;
        }

        return false;
    }

    void SetNumberOfDaysToNag(int numDays)
    {
        ZPlayerPrefs.SetInt(_VERSION_NUM_DAYS_TO_NAG_KEY , numDays);
        ZPlayerPrefs.SetString(_VERSION_LAST_INFO_DATE_KEY , DateTime.Today.ToString(CultureInfo.InvariantCulture));

		ScheduleNotification(numDays);
    }

   	void DownloadImage (string bannerURL)
	{
        HTTPRequest request = new HTTPRequest (new Uri (bannerURL), HTTPMethods.Get, 
            delegate(HTTPRequest req, HTTPResponse resp)
            {
                if (req.Exception != null)
                {
                    Debug.LogError (req.Exception);
                }

                if (resp != null)
                {
                    // A 304 reply is also accepted, and its data is written as the banner.
                    if (resp.StatusCode == 200 || resp.StatusCode == 304)
                    {
                        // The same fixed path that GetSavedImage reads, so each download replaces
                        // the previous banner.
                        string imagePath = Path.Combine (Application.persistentDataPath, "UpdateImage.png");

                        File.WriteAllBytes (imagePath, resp.Data);
                    }
                }
            }
        );
        
        request.Send ();
    }

    public Sprite GetSavedImage ()
    {
        string imagePath = Path.Combine (Application.persistentDataPath, "UpdateImage.png");

        if (File.Exists (imagePath))
        {
            byte[] data = File.ReadAllBytes (imagePath);

            // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image.
            Texture2D tex = new Texture2D (1, 1); 

            tex.LoadImage (data);

            // The sprite covers the whole texture, with its pivot at the centre.
            return Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
        }

        return null;
    }

	void ScheduleNotification (int days)
	{
		// Intervals beyond 14 days schedule nothing. The largest allowed interval, 14 days, gives
		// 14 × 86,400,000 = 1,209,600,000 ms, which still fits in an int.
		if(days > 14)
		{
			return;
		}

		int time = days * 24 * 60 * 60 * 1000;
		
		ScheduleLocalNotification ((int)PushNotificationIds.Update, time, _UpdateNotificationTitle, _UpdateNotificationBody, _UpdateNotificationTitle, "small_icon", string.Empty, _UpdateNotificationButtonCopy, "version_update" , GoogleAnalyticsV4.GAPropertyID());
	}

	void ScheduleLocalNotification (int id, int time, string title, string body, string ticker, string icon, string image, string buttonCopy, string gaTrackingLabel, string gaPropertyID)
	{
		// Each scheduled notification is counted in analytics before the bridge schedules it.
		GoogleAnalyticsV4.getInstance().LogEvent("PN", "scheduled", gaTrackingLabel, 1);

		_UnityBridge.ScheduleLocalNotification(id,  time,  title,  body,  ticker,  icon,  image,  buttonCopy,  true,  gaTrackingLabel,  gaPropertyID);
	}
}
