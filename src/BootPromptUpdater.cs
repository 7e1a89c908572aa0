/*
 * Fetch new boot prompts from the backend.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using BestHTTP;
using System.Collections;

/// <summary>
/// Only runs when _UpdateBootPromptsFromServer is set; otherwise Start does nothing and the local
/// prompts file is never fetched or replaced.
/// </summary>
public class BootPromptUpdater : MonoBehaviour
{
    public bool _UpdateBootPromptsFromServer = false;
    private string _URIDir = "https://lsg.backend.example/ar/";
    private string _FileName = "boot-prompts.txt";

    // Use this for initialization
    void Start()
    {
        if(_UpdateBootPromptsFromServer)
        {
            StartCoroutine(UpdateBootPromptsFromBackend());
        }
    }

    /// <summary>
    /// After a 15-second wait it sends a GET for _URIDir plus _FileName from a background queue. A
    /// 200 or 304 reply has its body saved under persistentDataPath with the same file name.
    /// </summary>
    IEnumerator UpdateBootPromptsFromBackend()
    {
        // Set this to approximately start after the splash video scene.
        yield return new WaitForSeconds(15.0f);

        ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
        {
            HTTPRequest request = new HTTPRequest(new Uri(this._URIDir + this._FileName), HTTPMethods.Get,

            delegate (HTTPRequest req, HTTPResponse resp)
            {
                // A logged exception doesn't stop the checks below; a write happens only when a
                // response object exists with status 200 or 304.
                if (req.Exception != null)
                {
                    Debug.LogError(req.Exception);
                }

                if (resp != null)
                {
                    if (resp.StatusCode == 200 || resp.StatusCode == 304)
                    {
                        // The path is built on the foreground queue, and only the file write is
                        // handed back to the background queue.
                        ThreadingUtils.RunOnForegroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
                        {
                            string fp = Application.persistentDataPath + "/" + this._FileName;
                            ThreadingUtils.RunOnBackgroundQueue(new ThreadingUtils.ThreadedTask(delegate ()
                            {
                                // Replaces the whole file with the response text on every success.
                                File.WriteAllText(fp, resp.DataAsText);
                            }));
                        }));
                    }
                }
            }
            );

            request.Send();
        }));
    }
}
