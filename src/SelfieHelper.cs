/*
 * Shows a live camera feed in a RawImage, then captures one frame, crops it to the area under
 * _CropRef, turns it a quarter turn, saves it as a JPEG and passes that file to
 * UnityBobbleAdapter.Bobblify with the chosen gender. SetupWithCamera must run before
 * ReallyTakePicture, because it creates the WebCamTexture that the capture reads. The capture's
 * caller callback gets one result: either the Bobblify result or a 15-second timeout failure,
 * whichever comes first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using GameAnalyticsSDK;

public class SelfieHelper : MonoBehaviour {

	public Button _SelfieButton;
	public Button _GalleryButton;
	private RectTransform _MyRectTransform;

	public RawImage _WebCamTarget;
	public RectTransform _CropRef;



    public System.Action onSnap = null;

	private WebCamTexture _myWCT;

	private string _Gender = "male";


	// Use this for initialization
	void Awake () {
		_MyRectTransform = GetComponent<RectTransform>();		
		_SelfieButton.enabled = false;
		_GalleryButton.enabled = false;
	}

	void Start () {
		_WebCamTarget.rectTransform.localScale = new Vector3 (-1, 1, 1);
	}

	/// <summary>
	/// This static cache is shared by every instance, so the device list is queried at most once;
	/// -1 means it has not been queried yet.
	/// </summary>
	private static int _CachedCameraDevicesCount = -1;
	public bool CanTakeSelfie () {
		if (_CachedCameraDevicesCount == -1) {
			_CachedCameraDevicesCount = WebCamTexture.devices.Length;
		}
		return _CachedCameraDevicesCount > 0;
	}

	public void SetGenderToMale()
	{
		_Gender = "male";
		CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:TakeSelfie", "ChooseMale");
	}

	public void SetGenderToFemale()
	{
		_Gender = "female";
		CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:TakeSelfie", "ChooseFemale");
	}

	public void SetupWithCamera () {

		_SelfieButton.enabled = true;
		_GalleryButton.enabled = true;
		WebCamDevice[] devices = WebCamTexture.devices;
		int cameraIndex = -1;
		// The first front-facing device wins; if there is none, the last device in the list is
		// used.
		for (int i = 0; i < devices.Length; i++) {
			if (devices [i].isFrontFacing) {
				cameraIndex = i;
				break;
			} else {
				cameraIndex = i;
			}
		}
		
		_WebCamTarget.rectTransform.sizeDelta = new Vector2 (_MyRectTransform.rect.width, _MyRectTransform.rect.height);
        _WebCamTarget.rectTransform.position = Vector3.zero;
        Vector3 postemp = _WebCamTarget.rectTransform.localPosition;
        postemp.z = 0f;
        _WebCamTarget.rectTransform.localPosition = postemp;


		_myWCT = new WebCamTexture (devices [cameraIndex].name);
		_WebCamTarget.texture = _myWCT;

        if (!_myWCT.videoVerticallyMirrored)
        {
            Debug.Log("Video is not vertically mirrored!");
            _WebCamTarget.rectTransform.localScale = new Vector3(-1, 1, 1);
        }

		_myWCT.Play ();
	}

    public void onClick ()
    {
       
        // onClick does nothing but raise onSnap, so the capture itself is left to whoever
        // subscribes.
        if (onSnap!=null) {
            onSnap();
        }
    }


	void Update()
	{
		if (_myWCT != null) {
			
			// This keeps the feed's aspect ratio and fills the parent's height. For example, a
			// 1280x720 feed in a parent 600 high gets a width of about 1066.7.
			float imgRatio = (float)_myWCT.width / (float)_myWCT.height;
			_WebCamTarget.rectTransform.sizeDelta = new Vector2 (imgRatio * _MyRectTransform.rect.height, _MyRectTransform.rect.height);
		}
		// Landscape-left orientation is forced again on every frame.
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}

	public void StopAndClearCamera( ) {
		if (_myWCT != null) {
			_myWCT.Stop ();
			_myWCT = null;
		}
	}

	public void ReallyTakePicture (System.Action<bool, string, string, string> cb) {
		
		_SelfieButton.enabled = false;
		_GalleryButton.enabled = false;

        // The two flags make the result go out once: tcb clears canTimeout so the timer stays
        // silent, and a timer that fires first sets didTimeout so a later Bobblify result is
        // dropped.
        bool canTimeout = true;
        bool didTimeout = false;
        System.Action<bool, string, string, string> tcb = (a1, a2, a3, a4) =>
        {
            if (!didTimeout)
            {
                canTimeout = false;
                cb(a1, a2, a3, a4);
            }
        };

        ThreadingUtils.SetTimerWithDelay(15f, () =>
            {
                if (canTimeout)
                {
                    didTimeout = true;
                    cb(false, "9001", string.Empty, string.Empty);
                }
            });

		// Pausing holds the frame still while its pixels are read one by one.
		_myWCT.Pause ();
		// Create a new Texture2D with the width/height
		Texture2D bigTexture = new Texture2D(_myWCT.width, _myWCT.height);

		//Flip the webcam horizontally
		for(int x = 0; x < _myWCT.width; x++){
			for (int y = 0; y < _myWCT.height; y++){
				// The pixels are mirrored left to right to match the flipped on-screen image.
				bigTexture.SetPixel((_myWCT.width - x - 1), y, _myWCT.GetPixel (x, y));
			}
		}
		
		Vector3[] picCorners = new Vector3[4];
		_WebCamTarget.rectTransform.GetWorldCorners (picCorners);

		Vector3[] cropRef = new Vector3[4];
		_CropRef.GetWorldCorners (cropRef);
		
		Vector3 screenMin = CameraAssistant.UICamera().ViewportToWorldPoint(Vector3.zero);
		Vector3 screenMax = CameraAssistant.UICamera().ViewportToWorldPoint(Vector3.one);
		
		// This turns world units into texture pixels on the assumption that the screen's full
		// height maps to the feed's height.
		float scale = _myWCT.height / Mathf.Abs (screenMin.y - screenMax.y);
		
		Debug.Log ("scale: " + scale);
		
		int xoffset = (int)((cropRef [1].x - picCorners [3].x) * scale);
		int yoffset = (int)((cropRef[1].y - picCorners [3].y) * scale);
		
		int cropTexWidth = (int)((cropRef [3].x - cropRef [1].x) * scale);
		int cropTexHeight = (int)((cropRef [3].y - cropRef [1].y) * scale);
		
		// The offsets are clamped at zero, and the sizes are cut so the crop stays inside the
		// captured texture.
		xoffset = System.Math.Max (0, xoffset);
		yoffset = System.Math.Max (0, yoffset);
		
		cropTexWidth = System.Math.Min (bigTexture.width - xoffset, cropTexWidth);
		cropTexHeight = System.Math.Min (bigTexture.height - yoffset, cropTexHeight);
		
		// Odd sizes are rounded down to even ones, so 301 becomes 300.
		if (cropTexHeight % 2 == 1)
		{
			cropTexHeight--;
		}

		if (cropTexWidth % 2 == 1)
		{
			cropTexWidth--;
		}

		// Copy the cropped pixels, then rotate them into the final texture;
		// Apply () does actually apply all previous SetPixel commands.

		Texture2D badData = new Texture2D (cropTexWidth, cropTexHeight);
		badData.SetPixels(bigTexture.GetPixels(xoffset, yoffset, cropTexWidth, cropTexHeight));

		// Width and height are swapped here because the copy loop below turns the crop a quarter
		// turn.
		Texture2D goodData = new Texture2D (cropTexHeight, cropTexWidth);
		for (int i = 0; i < cropTexWidth; i++) {
			for (int j = 0; j < cropTexHeight; j++) {
				goodData.SetPixel (j, i, badData.GetPixel (cropTexWidth - i - 1, j));
			}
		}

		goodData.Apply();
		byte[] encoded = goodData.EncodeToJPG(100);
		string fpath = Application.persistentDataPath +
			"/pic2bobble.jpg";
		// Every capture overwrites the same file.
		File.WriteAllBytes(fpath, encoded);
		Destroy(bigTexture);
		Destroy(badData);
		Destroy(goodData);

		Debug.Log ("Saved image to " + fpath);

		// On success the callback gets (true, bobbleID, bobblePath, gender). On failure bobblePath
		// is passed in the second place instead.
		UnityBobbleAdapter.Bobblify (fpath, _Gender, (didSucceed, bobblePath, bobbleID) => {
			if (didSucceed) {
				Debug.Log ("Completed with bobbleID " + bobbleID);
				Debug.Log ("bobblePath " + bobblePath);
				GameAnalytics.NewDesignEvent("BobbleGender:"+_Gender);
				tcb(true, bobbleID, bobblePath, _Gender);
			} else {
				tcb(false, bobblePath, string.Empty, string.Empty);
			}
		});
		// The camera is stopped right after the request is sent, without waiting for its callback.
		StopAndClearCamera ();
	}
}
