/*
 * Drives an orthographic camera's size and position from the player's height above ground, with
 * overrides for focusing on an object and for a brief shake. Each frame, Update computes a
 * normalised height and passes it to the current _UpdateCamera mode (start screen, transition or
 * game). SetCameraSize eases a zoom factor toward that height, and ZoomCamera turns the factor
 * into the targets _leadZoom and _leadPosition. Setup waits for PlayLoop's first play, and
 * GameManager events then switch the mode. While a focus delegate is set, it replaces this normal
 * path until EndCameraFocus lets it finish.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraZoom : MonoBehaviour {
	private static CameraZoom _instance = null;
	public static CameraZoom GetInstance() {
		return _instance;
	}
	public static void ShakeCamera() {
		if (_instance == null) {
			return;
		}
		_instance.StartCameraShake();
	}

	public float _MaxHeight = 100.0f;
	public float _MaxYOffset = 10.0f;
	public float _MaxXOffset = 10.0f;

	public float _DefaultCameraSize;
	public float _ZoomOutSpeed = 1.0f;
	public float _ZoomInSpeed = 5.0f;
	public float _MinCameraSize;
	public float _MaxCameraSize;
	public LayerMask _TerrainLayerMask;

	public float _ShakeAmount = 0.5f;
	public float _ShakeDuration = 0.25f;

	private float _zoom;
	private Camera _MyCamera;
	private GameManager _GameManager;

	private Vector3 _defaultCameraPosition;

	private System.Action<float> _UpdateCamera;

	public float _leadZoom;
	public Vector3 _leadPosition;

	private bool _firstPlaySetup = false;

    private bool _IsCameraSizeFrozenForBackflipTutorial = false;

	void Awake(){
		_instance = this;
		_firstPlaySetup = false;
		// The camera and GameManager are resolved here on first play, and GameManager's events are
		// hooked so they swap the per-frame update mode.
		PlayLoop.OnFirstPlay(()=>{
			_MyCamera = GetComponent<Camera>();
			_GameManager = FindObjectOfType<GameManager>();
			_GameManager.OnTransitionToGameStarted+= () =>{
				_UpdateCamera = UpdateCameraForTransition;
			};
			_GameManager.OnGameStarted+= ()=>{
				_UpdateCamera = UpdateCameraForGame;
			};

			Initialize();
			_UpdateCamera = UpdateCameraForStartScreen;
			// This flag makes the next repeat-play callback skip its reset, which keeps the
			// start-screen state just configured.
			_firstPlaySetup = true;
		});
		
		PlayLoop.OnRepeatPlay(()=>{
			_UpdateCameraShake = null;
			_UpdateCameraFocus = null;
			
			if(_firstPlaySetup){
				_firstPlaySetup = false;
				return;
			}

			// On later repeat plays, zoom 0 sets the targets to _MinCameraSize with zero x and y
			// offset, and game mode resumes.
			_zoom = 0.0f;
			ZoomCamera(_zoom);
			_UpdateCamera = UpdateCameraForGame;
		});
	}

	public void ShowHome() {
		Initialize();
		_UpdateCamera = UpdateCameraForStartScreen;
		_firstPlaySetup = true;
	}

	void UpdateCameraForTransition(float d){
		SetCameraSize(d);
		// Closes one twentieth of the remaining gap per frame; for example, size 5 heading to
		// target 7 becomes 5.1.
		_MyCamera.orthographicSize += (_leadZoom - _MyCamera.orthographicSize)/20.0f;
		transform.position += (_leadPosition - transform.position)/20.0f;
	}

	void UpdateCameraForGame(float d){
		SetCameraSize(d);
		_MyCamera.orthographicSize = _leadZoom;
		transform.position = _leadPosition;

        if (_UpdateCameraShake != null)
        {
            // Shake runs after the snap to the targets, so its random offset is added on top of
            // this frame's position only.
            _UpdateCameraShake();
        }
	}

	void UpdateCameraForStartScreen(float d){
		_MyCamera.orthographicSize = _leadZoom;
		transform.position = _leadPosition;
	}

	void Initialize (){
		_UpdateCameraFocus = null;
		
		// Only z comes from the current transform. x and y come from SetDefaultCamPos, or stay
		// zero if it was never called.
		_defaultCameraPosition.z = transform.position.z;
		
		_leadPosition = _defaultCameraPosition;
		_leadZoom = _DefaultCameraSize;
		_zoom = 0.0f;
	}

	public void SetDefaultCamPos (Vector2 posOffset) {
		_defaultCameraPosition.x = posOffset.x;
		_defaultCameraPosition.y = posOffset.y;
		Initialize();
	}

	void ApplyDefaultCameraPosition () {
		_MyCamera.transform.position = _defaultCameraPosition;
	}

	void InterpolateCameraPosition(Vector3 pos) {
		pos += (transform.position - pos) / 2.0f;
		_MyCamera.transform.position = pos;
	}

    public void FreezeCameraForBackflipTutorial()
    {
        _IsCameraSizeFrozenForBackflipTutorial = true;
    }

    public void UnfreezeCameraForBackflipTutorial()
    {
        _IsCameraSizeFrozenForBackflipTutorial = false;
    }

	void Update(){	

		if(_UpdateCameraFocus != null){
			_UpdateCameraFocus();
			return;
		}

        if (_IsCameraSizeFrozenForBackflipTutorial)
        {
            return;
        }

		// Subtracts 3 and divides by _MaxHeight; with _MaxHeight 100, a height of 53 gives 0.5.
		// SetCameraSize clamps the eased factor to the range 0 to 1.
		float height = (PlayerUtil.HeightFromGround()-3.0f)/_MaxHeight;

		_UpdateCamera (height);
	}
	
	void SetCameraSize(float dist){
		float speed = _ZoomOutSpeed;
		// A target below the current factor uses _ZoomInSpeed; otherwise _ZoomOutSpeed is used.
		// Each call closes 1% of the gap per unit of speed, so speed 5 moving from 0 toward 1
		// gives 0.05.
		if (Mathf.Sign (dist-_zoom) < 0) {
			speed = _ZoomInSpeed;
		}
		_zoom = Mathf.Lerp (_zoom, dist, 0.01f * speed);
		_zoom = Mathf.Clamp (_zoom, 0f, 1f);

		ZoomCamera(_zoom);
	}

	public float ZoomFactor {
		get{
			return _zoom;
		}
	}

	void ZoomCamera(float zoom){
		// Linear mapping: with min 5, max 9 and zoom 0.5, the target size is 7. The offsets grow
		// with zoom, with x moving right and y moving down, while z is kept.
		_leadZoom = _MinCameraSize + (_MaxCameraSize - _MinCameraSize) * zoom;
		
		float y = - _MaxYOffset * zoom;
		float x =   _MaxXOffset * zoom;
		
		Vector3 pos = transform.position;
		pos.y = y;
		pos.x = x;
		_leadPosition = pos;
	}


	private System.Action _UpdateCameraFocus;
	public void StartCameraFocus (GameObject targetObj, float camFocusSize, float camFocusSpeed, bool camLock, Vector2 camOffset) {

		// With camLock set, the target position follows the object's position plus camOffset;
		// otherwise the current target position is kept and only the size changes.
		if (camLock) {
			_leadPosition.x = targetObj.transform.position.x + camOffset.x;
			_leadPosition.y = targetObj.transform.position.y + camOffset.y;
		}
		_leadZoom = camFocusSize;

		_UpdateCameraFocus = () => {

			// Uses unscaled time, so focus keeps moving whatever Time.timeScale is. Each frame
			// closes camFocusSpeed times the frame time of the remaining gap.
			float lerpFact = camFocusSpeed * Time.unscaledDeltaTime;
			float zoomDiff = _leadZoom - _MyCamera.orthographicSize;
			Vector3 posDiff = _leadPosition - transform.position;

			// Linear
			_MyCamera.orthographicSize += zoomDiff * lerpFact;
			transform.position += posDiff * lerpFact;

			// Completion needs both size and position within 0.1 of their targets. Before
			// EndCameraFocus sets the callback, reaching the target changes nothing and focus
			// stays in control.
			if (Mathf.Abs(zoomDiff) <= 0.1f && posDiff.magnitude <= 0.1f) {
				if (_OnFocusTranistionComplete != null) {
					_OnFocusTranistionComplete();
				}
			}
		};
	}

	private System.Action _OnFocusTranistionComplete;
	public void EndCameraFocus () {
		// Retargets size and position from the current player height, so the still-running focus
		// delegate eases back toward the normal view. Once it arrives, the callback clears itself
		// and the focus delegate, and Update returns to its regular path.
		float height = (PlayerUtil.HeightFromGround()-3.0f)/_MaxHeight;
		SetCameraSize(height);
		_OnFocusTranistionComplete = () => {
			_OnFocusTranistionComplete = null;
			_UpdateCameraFocus = null;
		};
	}

	private System.Action _UpdateCameraShake;
	private void StartCameraShake () {
		// A shake that is already running is neither restarted nor extended.
		if (_UpdateCameraShake != null) {
			return;
		}
		_UpdateCameraShake = () => {
			Vector3 pos = transform.position;
			// The integer Range excludes its upper bound, so each axis moves by -1, 0 or +1 times
			// _ShakeAmount.
			pos.x += Random.Range(-1,2) * _ShakeAmount;
			pos.y += Random.Range(-1,2) * _ShakeAmount;
			transform.position = pos;
		};

		this.RunLater (_ShakeDuration, () => {
			_UpdateCameraShake = null;
		});
	}

}
