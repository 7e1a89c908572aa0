/*
 * Lets the player pick a photo, scale and rotate it on screen, bake those edits into the texture,
 * crop the area under a reference frame and submit the result to UnityBobbleAdapter with a chosen
 * gender. SelectImageFromGallery loads the chosen file and returns the texture through a callback.
 * SetupWithTexture sizes and shows the image and records its width. Held buttons adjust scale and
 * rotation, onClick bakes them into the pixels and records the new width, and CropPicture crops,
 * saves as JPEG and submits. Widths from both earlier steps feed the scale limits after a failed
 * submission.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using GameAnalyticsSDK;

public class GalleryHelper : MonoBehaviour {

	public float _RotationIncrementAngle = 1.0f;
	private string _Gender = "male";
	public float _ScaleMax;
	public float _ScaleMin;
	public float _GalleryZoomVelocity = 1.0f;
	public HoldableButton _EnlargeInGallery;
	public HoldableButton _ReduceInGallery;
	public HoldableButton _RotateLeft;
	public HoldableButton _RotateRight;
	private MoveWithMouse _MoveWithMouse;
	/// <summary>
	/// Mirrors the image's x scale after each held-button step and is compared with _TempMin and
	/// _TempMax.
	/// </summary>
	private float _ScaleTracker;
	private float _OriginalGalleryWidth;
	/// <summary>
	/// Active scale limits. OnEnable resets them to _ScaleMax and _ScaleMin, and a failed
	/// CropPicture rescales them.
	/// </summary>
	private float _TempMax;
	private float _TempMin;
	private float _NewGalleryWidth;

	public RawImage _GalleryPicTarget;
	public RectTransform _CropRef;
	public UnityBridge _UnityBridge;

    public System.Action onSnap = null;

    // Use this for initialization
    void Awake () {
        _MoveWithMouse = FindObjectOfType<MoveWithMouse>();
        _EnlargeInGallery._OnHeldDelegate += ClickToEnlarge;
        _ReduceInGallery._OnHeldDelegate += ClickToReduce;
        _ScaleTracker = 1.0f;
        if (_RotateLeft != null)
        {
            // Rotation handlers are assigned, replacing any existing delegate, whereas scale
            // handlers are added to theirs.
            _RotateLeft._OnHeldDelegate = RotateImageLeft;
        }
        if (_RotateRight != null)
        {
            _RotateRight._OnHeldDelegate = RotateImageRight;
        }
    }

    void OnEnable()
    {
        _TempMax = _ScaleMax;
        _TempMin = _ScaleMin;

    }

    void OnDisable()
    {
        // Clears the visual transform, so the next session starts unrotated and at unit scale.
        _GalleryPicTarget.rectTransform.localRotation = Quaternion.identity;
        _GalleryPicTarget.rectTransform.localScale = Vector3.one;
    }

    void Update()
    {
        // Reasserts landscape orientation every frame while this component is active.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void SetGenderToMale()
    {
        _Gender = "male";
        CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:Gallery", "ChooseMale");
    }

    public void SetGenderToFemale()
    {
        _Gender = "female";
        CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:Gallery", "ChooseFemale");
    }

    public void ClickToReduce()
    {
        // The step is speed times the smoothed frame time, so holding the button shrinks the image
        // steadily. The limit is checked before stepping, so scale can pass _TempMin by up to one
        // step.
        float inc = _GalleryZoomVelocity * Time.smoothDeltaTime;
        if (_ScaleTracker > _TempMin)
        {
            RectTransform rt = _GalleryPicTarget.rectTransform;
            rt.localScale = rt.localScale - new Vector3(inc, inc, 0);
            _ScaleTracker = _GalleryPicTarget.rectTransform.localScale.x;
        }
        CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:Gallery", "ScaleDown");
    }

    public void ClickToEnlarge()
    {
        float inc = _GalleryZoomVelocity * Time.smoothDeltaTime;
        if (_ScaleTracker < _TempMax)
        {

            RectTransform rt = _GalleryPicTarget.rectTransform;
            rt.localScale = rt.localScale + new Vector3(inc, inc, 0);
            _ScaleTracker = _GalleryPicTarget.rectTransform.localScale.x;
        }
        CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:Gallery", "ScaleUp");
    }

    void RotateImageLeft()
    {
        Rotate(1.0f);
        CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:Gallery", "RotateLeft");
    }

    void RotateImageRight()
    {
        Rotate(-1.0f);
        CBHAAnalyticsHandler.ReportUIButtonPress("Bobble:Gallery", "RotateRight");
    }

    void Rotate(float f)
    {
        // Left passes +1 and right passes -1, each scaled by _RotationIncrementAngle, once per
        // call while the button is held.
        _GalleryPicTarget.rectTransform.Rotate(Vector3.forward, f * _RotationIncrementAngle);
    }

    public void SelectImageFromGallery(System.Action<bool, Texture2D> cb)
    {
        _UnityBridge.SelectPhotoFromGallery((didSelect, photoPath) =>
        {
            if (didSelect)
            {
                Debug.Log("Received photoPath = " + photoPath);
                ThreadingUtils.RunOnForegroundQueue(() =>
                {
                    // LoadImage replaces the initial 2x2 size with the image file's own
                    // dimensions.
                    var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                    tex.LoadImage(File.ReadAllBytes(photoPath));
                    cb.Invoke(true, tex);
                });
            }
            else
            {
                cb.Invoke(false, null);
            }
        });
    }
	public void SetupWithTexture(Texture2D tex){
        float imgRatio = (float)tex.width / tex.height;
        // Height is fixed at 576, and width follows the picture's ratio; for example, a 1200x800
        // image becomes 864x576.
        _GalleryPicTarget.rectTransform.sizeDelta = new Vector2(imgRatio * 576.0f, 576f);
		_GalleryPicTarget.texture = tex;
		// Pixel width before edits, later compared with the baked width to rescale the limits.
		_OriginalGalleryWidth = _GalleryPicTarget.texture.width;
	}

    public void onClick()
    {
       
        _MoveWithMouse._ShouldMouseMove = false;
        TransformTexture(_GalleryPicTarget.texture as Texture2D);
        // Recorded after baking, so it holds the transformed texture's pixel width.
        _NewGalleryWidth = _GalleryPicTarget.texture.width;
        if (onSnap != null)
        {
            onSnap();
        }
    }

    void TransformTexture(Texture2D tex)
    {
        // Rotation is baked before scale. Each step reads its transform value, resets it to
        // identity and passes the value to the texture's Rotate or Scale extension.
        tex = ApplyRotation(tex);
        tex = ApplyScale(tex);
		_GalleryPicTarget.texture = tex;
    }

    Texture2D ApplyScale(Texture2D tex)
    {
        Vector2 scale = _GalleryPicTarget.rectTransform.localScale;

        Vector2 originalSize = _GalleryPicTarget.rectTransform.sizeDelta;
        // Folds the scale into sizeDelta so the shown size is kept once localScale is reset; for
        // example, 864x576 at scale 1.5 becomes 1296x864.
        _GalleryPicTarget.rectTransform.sizeDelta = new Vector2(originalSize.x * scale.x,
                                           originalSize.y * scale.y);
        _GalleryPicTarget.rectTransform.localScale = Vector3.one;

        Texture2D newTex = tex.Scale(scale.x, scale.y);

        return newTex;
    }

    Texture2D ApplyRotation(Texture2D tex)
    {
        // Z angle in degrees, as reported by eulerAngles.
        float rotation = _GalleryPicTarget.rectTransform.localRotation.eulerAngles.z;
        _GalleryPicTarget.rectTransform.localRotation = Quaternion.identity;

        Texture2D newTex = tex.Rotate(rotation);

        return newTex;
    }

    public void CropPicture(System.Action<bool, string, string, string> cb)
    {
        bool canTimeout = true;
        bool didTimeout = false;
        // The wrapper and the 15-second timer share two flags: whichever runs first answers cb and
        // makes the other do nothing.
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
                    // A timeout reports failure with the code "9001" and empty strings.
                    cb(false, "9001", string.Empty, string.Empty);
                }
            });

        Vector3[] picCorners = new Vector3[4];
        _GalleryPicTarget.rectTransform.GetWorldCorners(picCorners);
        // GetWorldCorners orders corners bottom-left, top-left, top-right, bottom-right. The axes
        // are crossed here: texture width is scaled against the world y extent and texture height
        // against the world x extent.
        float frameHeight = (picCorners[3].y - picCorners[1].y);
        float frameWidth = (picCorners[3].x - picCorners[1].x);

        //Create final file
        Texture2D bigTexture = (Texture2D)_GalleryPicTarget.texture;
        float heightScale = bigTexture.width / frameHeight;
        float widthScale = bigTexture.height / frameWidth;

        Vector3[] cropRef = new Vector3[4];
        _CropRef.GetWorldCorners(cropRef);
        int xoffset = (int)((cropRef[0].y - picCorners[1].y) * heightScale);
        int yoffset = (int)((picCorners[0].x - cropRef[3].x) * widthScale);


        int cropTexWidth = (int)((cropRef[1].y - cropRef[3].y) * heightScale);
        int cropTexHeight = (int)((cropRef[3].x - cropRef[1].x) * widthScale);

        //Clamp ROI based on image source size;
        xoffset = System.Math.Max(0, xoffset);
        yoffset = System.Math.Max(0, yoffset);

        cropTexWidth = System.Math.Min(bigTexture.width - xoffset, cropTexWidth);
        cropTexHeight = System.Math.Min(bigTexture.height - yoffset, cropTexHeight);

        // Odd dimensions drop by one to become even; for example, 301x451 becomes 300x450.
        if (cropTexHeight % 2 == 1)
        {
            cropTexHeight--;
        }

        if (cropTexWidth % 2 == 1)
        {
            cropTexWidth--;
        }
        Texture2D croppedTexture = new Texture2D(cropTexWidth, cropTexHeight);
        croppedTexture.SetPixels(bigTexture.GetPixels(xoffset,
                                                        yoffset,
                                                        cropTexWidth,
                                                        cropTexHeight));
        croppedTexture.Apply();
        // Encoded at JPG quality 100 and written to a fixed file name, so each crop overwrites the
        // last.
        byte[] encoded = croppedTexture.EncodeToJPG(100);
        string fpath = Application.persistentDataPath +
            "/pic2bobble.jpg";

        File.WriteAllBytes(fpath, encoded);
        Debug.Log("Saved image to " + fpath);

        UnityBobbleAdapter.Bobblify(fpath, _Gender, (didSucceed, bobblePath, bobbleID) =>
            {
                if (didSucceed)
                {
                    Debug.Log("Completed with bobbleID " + bobbleID);
                    Debug.Log("bobblePath " + bobblePath);
                    GameAnalytics.NewDesignEvent("BobbleGender:" + _Gender);
                    tcb(true, bobbleID, bobblePath, _Gender);
                }
                else
                {
                    // Keeps the limits relative to the original picture after scale was baked into
                    // the pixels: original width 1000, new width 2000 and _ScaleMax 3 give a limit
                    // of 1.5.
                    _TempMax = _OriginalGalleryWidth * _ScaleMax / _NewGalleryWidth;
                    _TempMin = _OriginalGalleryWidth * _ScaleMin / _NewGalleryWidth;
                    tcb(false, bobblePath, string.Empty, string.Empty);
                }
            });
    }




}
