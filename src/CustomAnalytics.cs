/*
 * Custom Analytics to extensively track:
 * 1) All user actions (like button taps)
 * 2) All game events
 * 
 * Currently logging to our own end point.
 */

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BestHTTP;
using BestHTTP.JSON;
using UnityEngine;

public class CustomAnalytics : MonoBehaviour
{

    /*******************************/
    /**** Public Member Methods ****/
    /*******************************/

    public static void LogEventObject(Dictionary<string, object> eo)
    {

        ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
        {
            if (inMemoryCache.Count <= IN_MEMORY_CACHE_LIMIT)
            {
                eo = EnrichOnLog(eo);
                inMemoryCache.Add(eo);
            }
            else
            {
                Debug.LogWarning("Dropping event because the in memory cache is full!");
            }
        }));
    }
    
    /*
     * Using a builder pattern function to log an event - 
     * SO that consumers don't depend on the structure of the Dictionay directly, and it
     * can be more type safe as people are restricted to call these functions with possibly
     * accepted keys
     * 
     * Will default the time programnmatically
     * 
     */
    public static void LogCatActLab(string cat, string act, string lab = null)
    {
        // Internal details, please use just LogEventObject() along with other builder methods
        var eo = new Dictionary<string, object>();
        eo.Add("cat", cat);
        eo.Add("act", act);
        if (lab != null) {
            eo.Add("lab", lab);
        }
        LogEventObject(eo);
    }

    void Awake()
    {
        if(_I != null)
        {
            Debug.LogWarning("Another instance of custom analytics found. Deactivating myself.");
            base.enabled = false;
            return;
        }

        CustomAnalyticsID1 = SystemInfo.deviceUniqueIdentifier;
        if (ZPlayerPrefs.HasKey(CUSTOM_ID2_KEY))
        {
            CustomAnalyticsID2 = ZPlayerPrefs.GetString(CUSTOM_ID2_KEY);
        }
        else
        {
            CustomAnalyticsID2 = Guid.NewGuid().ToString();
            ZPlayerPrefs.SetString(CUSTOM_ID2_KEY, CustomAnalyticsID2);
            PlayerPrefs.Save();
        }

        LogCatActLab("lifecycle", "launch");
    }

    // Use this for initialization
    void Start ()
    {
        _I = this;
        buildID = Application.version;
        StartCoroutine(PersistInMemoryCacheToFile());

        StartCoroutine(UploadAnalytics());
	}

    private string _URIDir = "https://lsg.backend.example/log/";
    /*
     * The in memory local cache for CustomAnalytics
     * 
     * AVAILABLE INTERNAL
     */
    private static int IN_MEMORY_CACHE_LIMIT = 50;
    private static int ON_DISK_CACHE_LIMIT = 20000;
    private static string CUSTOM_ID2_KEY = "z_player_pref_custom_analytics_instID";
    private static string ANALYTICS_FILE_NAME = "custom_analytics.log";
    private static CustomAnalytics _I = null;
    private static string buildID;
    private volatile bool fileWriterIsDone = true;
    private volatile bool fileReaderIsDone = true;

    private static ArrayList inMemoryCache = new ArrayList();

    // Intentionally keeping the site identifiers as two fields, so that SDK is not tied to this high level API structure, and can be more re-usable.
    private static string CustomAnalyticsID1;
    private static string CustomAnalyticsID2;
    
    /*
     * Constructs the complete payload as per our logging API.
     * 
     * Pass the user defined keys to this
     **/
    private static Dictionary<string, object> EnrichOnLog(Dictionary<string, object> o)
    {
        o.Add ("type", "user_event");
        o.Add("utcLogT", DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
		o.Add("sInfoID", CustomAnalyticsID1);
		o.Add("instID", CustomAnalyticsID2);

        if (buildID != null) {
            o.Add("buildID", buildID);
        }
        return o;
    }

    private IEnumerator PersistInMemoryCacheToFile()
    {
        string fp = Application.persistentDataPath + "/" + ANALYTICS_FILE_NAME;
        while (true) {
            yield return new WaitForSeconds(5);

            // Wait for the reader to be done if there is one
            while (!fileReaderIsDone)
            {
                yield return null;
            }

            fileWriterIsDone = false;

            ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
            {
                if (inMemoryCache.Count > 0)
                {

                    if (!File.Exists(fp))
                    {
                        File.Create(fp).Close();
                    }

                    if (new FileInfo(fp).Length <= ON_DISK_CACHE_LIMIT)
                    {
                        // Dump the in memory cache from 0 to max
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < inMemoryCache.Count; i++)
                        {
                            var l = Json.Encode(inMemoryCache[i] as Dictionary<string, object>);
                            sb.Append(l);
                            sb.Append(",\n");
                        }
                        File.AppendAllText(fp, sb.ToString(), Encoding.UTF8);
                    }
                    else
                    {
                        Debug.LogWarning("Dropping events because the on disk cache is full!");
                    }
                    inMemoryCache.Clear();
                }
                fileWriterIsDone = true;
            }));

            // Wait for the writer to be done
            while (!fileWriterIsDone)
            {
                yield return null;
            }
        }
    }

    private IEnumerator UploadAnalytics()
    {
        string fp = Application.persistentDataPath + "/" + ANALYTICS_FILE_NAME;
        var uri = new Uri(_URIDir + "cbha.v1.log");
        while (true) {
            yield return new WaitForSeconds(15);

            // Wait for the writer to be done if there is one
            while (!fileWriterIsDone)
            {
                yield return null;
            }

            fileReaderIsDone = false;
            ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
            {
                if (File.Exists(fp))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("[");
                    sb.Append(File.ReadAllText(fp));
                    sb.Append(Json.Encode(new Dictionary<string, object>
                        {
                            { "type", "end_of_batch" }
                        }));
                    sb.Append("]");

                    HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post,
                        delegate (HTTPRequest req, HTTPResponse resp)
                        {
                            if (req.Exception != null) {
                                Debug.LogWarning("Exception while processing request. Dropping events!");
                                File.Delete(fp);
                            }
                            if (resp != null)
                            {
                                if (resp.StatusCode != 200)
                                {
                                    Debug.LogWarning("Dropping events because there was an error on pushing them!");
                                }
                                File.Delete(fp);
                            }
                            fileReaderIsDone = true;
                        }
                        );

                    // Add the data to a from form
                    BestHTTP.Forms.HTTPUrlEncodedForm form = new BestHTTP.Forms.HTTPUrlEncodedForm();
                    form.AddField("json", sb.ToString());
                    request.SetForm(form);

                    request.Send();
                }
                else
                {
                    fileReaderIsDone = true;
                }
            }));

            // Wait for the reader to be done
            while (!fileReaderIsDone)
            {
                yield return null;
            }
        }
    }
}
