/*
 * Plays a locally bundled full-screen ad in place of the game view. Awake registers the latest
 * instance in a static field, and every static entry point goes through it. ShowAd stores the
 * caller's callback, loads the asset bundle once and instantiates its ad prefab under the ad
 * space, then turns the scene cameras off and the ad space on. OnAdPlayComplete or GoToADLink
 * marks the ad complete, which reveals the close button. Closing, by the button or by regaining
 * focus after completion, restores the cameras and passes the completion flag to the callback
 * once.
 */
using System;
using UnityEngine;
using System.Collections;

public class VectorADHandler : MonoBehaviour
{
    /// <summary>
    /// Scene cameras that are switched off while the ad shows and back on when it closes; IsReady
    /// needs at least one.
    /// </summary>
    public Camera[] _CameraReferences = null;
    public GameObject _ADSpaceRef = null;
    public GameObject _ADCanvasRef = null;
    public Camera _ADCameraRef = null;
    public GameObject _BtnCloseRef = null;
    public string _ADBundlePath;

    /// <summary>
    /// Set in Awake; each static method returns quietly while it is null.
    /// </summary>
    private static VectorADHandler _instance = null;

    /// <summary>
    /// Kept after the first successful load, so later ShowAd calls skip loading and reuse the ad
    /// object already placed in the ad space.
    /// </summary>
    private AssetBundle _bundle = null;

    public static void ShowAd(Action<bool> onComplete)
    {
        if(_instance == null)
        {
            return;
        }

        // Stored before loading so that a failed load in LoadAdAsset can still report false
        // through this callback.
        _instance._OnAdClosedHandler = onComplete;

        _instance.StartLoadingAdAsset
        (
            delegate
            {
                _instance._OnAdClosedHandler = onComplete;

                _instance.ShowScene(false);
                _instance.ShowAdSpace(true);

                _instance.ADComplete = false;

                IsADPlaying = true;
            }
        );
    }

    GameObject _AdContentObject = null;

    Action<bool> _OnAdClosedHandler = null;
    bool _adComplete = false;

    /// <summary>
    /// Setting this also shows or hides the close button, so the button is visible only while the
    /// ad counts as complete.
    /// </summary>
    bool ADComplete
    {
        get
        {
            return _adComplete;
        }

        set
        {
            _adComplete = value;
            _BtnCloseRef.gameObject.SetActive(_adComplete);
        }
    }

    /// <summary>
    /// Opens the link even when no instance exists. With an instance, it marks the ad complete so
    /// the close button appears and OnApplicationFocus can close the ad when the player returns.
    /// </summary>
    public static void GoToADLink(string url)
    {
        Application.OpenURL(url);

        if(_instance == null)
        {
            return;
        }

        _instance.ADComplete = true;

		CBHAAnalyticsHandler.ReportUIButtonPress("VectorAD" , "Install");
    }

    /// <summary>
    /// Checks only the instance and its camera list, not whether the bundle has loaded; a failed
    /// load surfaces later through the ShowAd callback.
    /// </summary>
    public static bool IsReady()
    {
        if(_instance == null)
        {
            return false;
        }

        if(_instance._CameraReferences == null || _instance._CameraReferences.Length == 0)
        {
            return false;
        }

        return true;
    }

    public static void OnAdPlayComplete()
    {
        if(_instance == null)
        {
            return;
        }

        _instance.ADComplete = true;
        _instance._BtnCloseRef.gameObject.SetActive(true);
    }

    void Awake()
    {
        _instance = this;
    }

    void ShowScene(bool state)
    {
        foreach (Camera cam in _CameraReferences)
        {
            cam.enabled = state;
        }
    }

    void ShowAdSpace(bool state)
    {
        _ADSpaceRef.SetActive(state);
        _ADCanvasRef.SetActive(state);
        _ADCameraRef.gameObject.SetActive(state);

        // Showing starts the animation, flags the back button handler and reports the screen.
        // Hiding only deactivates the objects, and CloseAd clears the back button flag.
        if(state)
        {
            StartPlayingAD();

            BackButtonHandler.IsVectorAdActive = true;

			CBHAAnalyticsHandler.ReportScreen("VectorAD");
        }
    }

    void StartPlayingAD()
    {
        Animator anim = _AdContentObject.GetComponent<Animator>();

        if (anim == null)
        {
            return;
        }

        anim.Play(0);
    }

    /// <summary>
    /// The callback receives ADComplete before it is reset at the end, and is cleared so that a
    /// second close does not call it again.
    /// </summary>
    public void OnCloseClicked()
    {
        CloseAd();

        if(_OnAdClosedHandler != null)
        {
            _OnAdClosedHandler(ADComplete);

            _OnAdClosedHandler = null;
        }

        if (ADComplete)
        {
			CBHAAnalyticsHandler.ReportUIButtonPress("VectorAD" , "Close:Complete");
        }
        else
        {
			CBHAAnalyticsHandler.ReportUIButtonPress("VectorAD" , "Close:NotComplete");
        }

        ADComplete = false;
    }

    void OnApplicationFocus(bool state)
    {
        // Fires when focus returns after the ad is complete, for example after GoToADLink opened a
        // link. OnCloseClicked resets ADComplete, so this fires once per ad. IsADPlaying is set in
        // ShowAd and cleared only here, one second later.
        if (state && ADComplete)//hack over hack
        {
            OnCloseClicked();

            this.RunLater(1.0f, 
                delegate 
                {
                    IsADPlaying = false;
                }
            );
        }
    }

    void CloseAd()
    {
        ShowAdSpace(false);
        ShowScene(true);

        BackButtonHandler.IsVectorAdActive = false;
    }

    /// <summary>
    /// The child is detached before Destroy, which takes effect at frame end, so the ad space has
    /// no stale first child in the meantime.
    /// </summary>
    void CleanupAdSpace()
    {
        GameObject content = _ADSpaceRef.transform.GetChild(0).gameObject;
        content.transform.parent = null;
        GameObject.Destroy(content);
    }

    private void StartLoadingAdAsset( Action onLoad)
    {
        if(_bundle != null)
        {
            if(onLoad != null)
            {
                onLoad();
            }

            return;
        }

        StartCoroutine(LoadAdAsset(onLoad));
    }

    IEnumerator LoadAdAsset(Action onLoad)
    {
        string bundlePath = "file://"+Application.dataPath + "/VectorADBundles/" + _ADBundlePath;
        // This assignment replaces the one above, so the bundle is read from streaming assets with
        // an _android suffix.
        bundlePath = Application.streamingAssetsPath + "/" + _ADBundlePath + "_android";
        Debug.Log(bundlePath);

        // With the version fixed at 1, a bundle already in Unity's cache is reused instead of
        // being read again.
        WWW www = WWW.LoadFromCacheOrDownload(bundlePath, 1);

        yield return www;

        if(www.error != null)
        {
            Debug.LogError(www.error);
        }

        // If the download failed, a null bundle skips instantiation and leads to the failure
        // report below.
        _bundle = www.assetBundle;

        if(_bundle != null)
        {
            if(InstantiateFromBundle(_bundle))
            {
                if(onLoad != null)
                {
                    onLoad();
                }
            }
            else
            {
                // Unloading with true also frees the assets loaded from the bundle, and clearing
                // the field lets the next ShowAd try the load again.
                _bundle.Unload(true);
                _bundle = null;
            }
        }

        if(_bundle == null && _OnAdClosedHandler != null)
        {
            _OnAdClosedHandler(false);
        }

        www.Dispose();
    }

    private bool InstantiateFromBundle(AssetBundle bundle)
    {
        string[] names = bundle.GetAllAssetNames();

        if(names != null && names.Length > 0)
        {
            //there should be only one asset in the VectorAD bundle
            int index = Array.FindIndex
            (
                names, delegate (string x)
                {
                    if(x.IndexOf("adobject.prefab") < 0)
                    {
                        return false;
                    }

                    return true;
                }
            );

            if(index < 0)
            {
                return false;
            }

            GameObject prefabObj = _bundle.LoadAsset(names[index]) as GameObject;

            GameObject content = (GameObject)Instantiate(prefabObj);
            content.transform.parent = _ADSpaceRef.transform;
            // Applied recursively, so every child of the instance ends up on the ad space's layer.
            content.SetLayerRecursively(_ADSpaceRef.layer);
            content.transform.localPosition = Vector3.zero;
			content.transform.localRotation = Quaternion.identity;

            _AdContentObject = content;

            // Destroys the loaded prefab asset itself; the instance created above stays.
            DestroyImmediate(prefabObj , true);

            return true;
        }

        return false;
    }

    public static bool IsADPlaying;
}
