/*
 * Asks a backend to schedule or cancel a push notification for this device by POSTing JSON with
 * the push token ID and digest. The static entry points go through the instance stored in Start,
 * so they need Start to have run. Each coroutine sets its busy flag and waits frame by frame until
 * GCMController reports a push token. It then builds and sends the request on a background queue,
 * and the response callback clears the flag on the foreground queue. Only a 404 reply makes
 * GCMController register again.
 */
using BestHTTP;
using System.Collections.Generic;
using System.Text;
using BestHTTP.JSON;
using System.Collections;
using UnityEngine;

public class BulavaClient : MonoBehaviour
{

    static BulavaClient _I;
    GCMController _GC;
    /// <summary>
    /// Busy flags, one per operation: a call made while its flag is set is dropped, not queued. If
    /// two schedule calls overlap, only the first one's tag, body and minutes are sent.
    /// </summary>
    private bool _schedulingPush = false;
    private bool _unschedulingPush = false;
    private string _URIDir = "https://lsg.backend.example/bulava/";
    private string RegisterBulavaEndpoint = "registerBulava";
    private string DeregisterBulavaEndoint = "deregisterBulava";

    // Use this for initialization
    void Start()
    {
        _I = this;
        _GC = FindObjectOfType<GCMController>();
    }

    public static void ReschedulePushNotification(string myTag, string body, int minutes) {
        if (_I._schedulingPush)
        {
            Debug.Log("Request to schedule push came while another was in progress. Dropping.");
            return;
        }
        _I.StartCoroutine(_I.SchedulePush(myTag, body, minutes));
    }

    public static void UnschedulePushNotification()
    {
        if (_I._unschedulingPush)
        {
            Debug.Log("Request to unschedule push came while another was in progress. Dropping.");
            return;
        }
        _I.StartCoroutine(_I.UnschedulePush());
    }

    IEnumerator UnschedulePush()
    {
        _unschedulingPush = true;
        // Polls once per frame with no timeout; until a token exists the flag stays true and every
        // new unschedule call is dropped.
        while (!_GC.HasPushToken)
        {
            yield return null;
        }
        // Token values are read here and captured by the background delegate, which then uses only
        // these copies.
        var tokenID = _GC.TokenID();
        var tokenDigest = _GC.TokenDigest();
        ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
        {
            HTTPRequest request = new HTTPRequest(new System.Uri(_URIDir + DeregisterBulavaEndoint), HTTPMethods.Post,
                delegate (HTTPRequest req, HTTPResponse resp)
                {
                    if (req.Exception != null)
                    {
                        Debug.LogError(req.Exception);
                    }
                    if (resp == null)
                    {
                        Debug.Log("Request for deregister push notification could not be sent");
                    }
                    else
                    {
                        Debug.Log("Request for deregister push notification completed with response code " + resp.StatusCode);
                        // Only a 404 triggers ForceReregistration; any other status is just
                        // logged.
                        if (resp.StatusCode == 404)
                        {
                            _GC.ForceReregistration();
                        }
                    }
                    // Runs after every callback, whether the response was null, failed or
                    // succeeded, so the next unschedule call is accepted.
                    ThreadingUtils.RunOnForegroundQueue(new ThreadingUtils.ThreadedTask(delegate () {
                        _unschedulingPush = false;
                    }));
                }
                        );
            request.AddHeader("Content-Type", "application/json");

            // Body is UTF-8 JSON with exactly two keys, tokenID and tokenDigest.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(
                BestHTTP.JSON.Json.Encode(new Dictionary<string, object>
                {
                    { "tokenID", tokenID },
                    { "tokenDigest", tokenDigest }
                })
                );

            Debug.Log("Sending request for deregister push notification");
            request.Send();
        }));
    }

    IEnumerator SchedulePush(string notificationTag, string notificationBody, int minutes)
    {
        _schedulingPush = true;
        // Same per-frame wait as UnschedulePush; schedule calls are dropped for as long as no
        // token exists.
        while (!_GC.HasPushToken)
        {
            yield return null;
        }
        var tokenID = _GC.TokenID();
        var tokenDigest = _GC.TokenDigest();
        ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
        {
            HTTPRequest request = new HTTPRequest(new System.Uri(_URIDir + RegisterBulavaEndpoint), HTTPMethods.Post,
                delegate (HTTPRequest req, HTTPResponse resp)
                {
                    if (req.Exception != null)
                    {
                        Debug.LogError(req.Exception);
                    }
                    if (resp == null)
                    {
                        Debug.Log("Request for push notification could not be sent");
                    }
                    else
                    {
                        Debug.Log("Request for push notification completed with response code " + resp.StatusCode);
                        if (resp.StatusCode == 404)
                        {
                            _GC.ForceReregistration();
                        }
                    }
                    ThreadingUtils.RunOnForegroundQueue(new ThreadingUtils.ThreadedTask(delegate () {
                        _schedulingPush = false;
                    }));
                }
                        );
            request.AddHeader("Content-Type", "application/json");

            // gcmData nests JSON inside strings. The tag dictionary is encoded to a string, for
            // example {"myTag":"t1"}, and that string becomes the "message" value. The dictionary
            // holding it is encoded again into a string and sent as gcmData inside the outer body,
            // so a reader must decode it three times.
            string jsonGCMMessageData = BestHTTP.JSON.Json.Encode(
                new Dictionary<string, string>
                {
                    { "myTag", notificationTag }
                }
                );
            
            // The notification body fills both subtitle and ticker; the title is fixed.
            string jsonGCMData = BestHTTP.JSON.Json.Encode(
                new Dictionary<string, string>
                {
                    { "message", jsonGCMMessageData },
                    { "title", "Chhota Bheem Himalayan Ski Game" },
                    { "subtitle", notificationBody },
                    { "ticker", notificationBody },
                    { "smallIcon", "small_icon" }
                }
                );
            // minutes passes through unchanged as a number, so ReschedulePushNotification(tag,
            // body, 60) sends minutesFromNow 60.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(
                BestHTTP.JSON.Json.Encode(new Dictionary<string, object>
                {
                    { "tokenID", tokenID },
                    { "tokenDigest", tokenDigest },
                    { "minutesFromNow", minutes},
                    { "gcmData", jsonGCMData }
                })
                );

            Debug.Log("Sending request for push notification");
            request.Send();
        }));
    }
}
