/*
 * Exposes one scene instance's background camera and converts horizontal values between a
 * configured base aspect ratio and that camera's current one. Every static member reads the
 * instance set in Awake, so Awake must run before any static call.
 */
using UnityEngine;

public class AspectRatioHandler : MonoBehaviour {

	public Vector2 _MinAspectRatio;
	public Vector2 _MaxAspectRatio;
	public Vector2 _BaseAspectRatio;
	
	public Vector2 _BaseScreenSize;
	public Camera _BgCamera;

	private static AspectRatioHandler _instance = null;

	void Awake() {
		_instance = this;
	}

	void Start () {
	}

	float GetCurrentAspectRatio() {
		return _BgCamera.aspect;
	}

	float GetBaseAspectRatio() {
		return _BaseAspectRatio.x / _BaseAspectRatio.y;
	}

	public static Camera GetRefCamera () {
		return _instance._BgCamera;
	}

	public static Vector2 AdjustPointForResolution (Vector2 point) {
		float bc = _instance._BaseAspectRatio.x / _instance._BaseAspectRatio.y;
		// Shifts x by 60 units per unit of aspect difference: base 16:9 (about 1.78) with a camera
		// aspect of 2.0 moves x by about -13.3.
		point.x += bc * 60;

		point.x -= _instance._BgCamera.aspect * 60;

		return point;
	}

	public static float ScaleXToAspect ( float xval){
		
		float bc = _instance.GetBaseAspectRatio();
		
		xval *= _instance.GetCurrentAspectRatio () / bc;
		
		return xval;
	}

}
