/*
 * Loads push notification prompt texts and their tags. It uses a persisted push-prompts.json when
 * one exists and falls back to the bundled push-prompts resource. Start stores the instance and
 * starts a coroutine that waits three frames, reads the path and resource on the main thread, then
 * parses on a background queue. Each group of prompts fills a pair of parallel arrays.
 * promptsLoaded is set on the foreground queue only after both groups parse.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP.JSON;
using UnityEngine;

public class PushNotificationProxy : MonoBehaviour
{

    static PushNotificationProxy _I;
    private bool promptsLoaded = false;
    private string[] beforeTutPrompts;
    private string[] beforeTutTags;

    private string[] forNextDayPrompts;
    private string[] forNextDayTags;

    // Use this for initialization
    void Start()
    {
        _I = this;
        StartCoroutine(LoadPushPrompts());
    }

    private IEnumerator LoadPushPrompts() {

        // Just return a few frames, so LoadAsync works, and doesn't start all the scenes at the same time.
        yield return null;
        yield return null;
        yield return null;

        // Both values are read here and captured, so the background delegate works only with plain
        // strings.
        string persistentDataPathOutside = Application.persistentDataPath;
        string pushPrompts = Resources.Load<TextAsset>("push-prompts").ToString();


        ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
        {
            StringReader streader = null;
            string fp = persistentDataPathOutside + "/push-prompts.json";
            // A persisted file fully replaces the bundled text; the two are never merged.
            if (File.Exists(fp)) {
                streader = new StringReader(File.ReadAllText(fp));
                pushPrompts = streader.ReadToEnd();
            }

            try
            {
                // Expected shape: {"beforeTut":[{"body":…,"tag":…}],"forNextDay":[…]}. Entry i
                // lands at index i in both the prompts and tags arrays. A non-string body or tag
                // becomes null without throwing.
                var dict = Json.Decode(pushPrompts) as Dictionary<string, object>;

                var firstLoginPrompts = (dict["beforeTut"] as List<object>);
                beforeTutPrompts = new string[firstLoginPrompts.Count];
                beforeTutTags = new string[firstLoginPrompts.Count];

                for (int i = 0; i < firstLoginPrompts.Count; i++)
                {
                    var item = firstLoginPrompts[i] as Dictionary<string, object>;
                    beforeTutPrompts[i] = item["body"] as string;
                    beforeTutTags[i] = item["tag"] as string;
                }

                var dayZeroPrompts = (dict["forNextDay"] as List<object>);
                forNextDayPrompts = new string[dayZeroPrompts.Count];
                forNextDayTags = new string[dayZeroPrompts.Count];

                for (int i = 0; i < dayZeroPrompts.Count; i++)
                {
                    var item = dayZeroPrompts[i] as Dictionary<string, object>;
                    forNextDayPrompts[i] = item["body"] as string;
                    forNextDayTags[i] = item["tag"] as string;
                }

            }
            catch (System.Exception e)
            {
                Debug.LogError("Error parsing push-prompts.json. Exception: " + e.Message);
                // A missing key or wrong container type throws, is caught here and returns before
                // promptsLoaded is set. Arrays filled before the failure keep their values.
                return;
            }

            ThreadingUtils.RunOnForegroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
            {
                promptsLoaded = true;
            }));
        }));
    }

    public static void RechedulePushOnCompletingTutorial()
    {
    }
}
