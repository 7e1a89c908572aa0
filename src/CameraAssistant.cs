/*
 * Holds the scene's three cameras behind static accessors and switches the background and game
 * cameras off while a shop, game-over or bobble screen is showing. Each frame, Update reads screen
 * flags on BackButtonHandler and compares them with the values it stored on the previous frame, so
 * cameras change only when a flag flips. The three checks are independent and keep no count of
 * open screens. Closing any one of them re-enables both cameras whatever the other flags say.
 */
using UnityEngine;

public class CameraAssistant : MonoBehaviour {
private static CameraAssistant _I;

    public Camera _BGCamera;
    public Camera _GameCamera;
    public Camera _UICamera;

    private bool _WasStoreVisible;
    private bool _WasGameOverVisible;
    private bool _WasBobbleVisible;

    private void Awake()
    {
        _I = this;
    }

    public static Camera GameCamera()
    {
        return _I._GameCamera;
    }

    public static Camera BGCamera()
    {
        return _I._BGCamera;
    }

    public static Camera UICamera()
    {
        return _I._UICamera;
    }

    private void DisableGameAndBGCamera()
    {
        _BGCamera.enabled = false;
        _GameCamera.enabled = false;
    }

    private void EnableGameAndBGCamera()
    {
        _BGCamera.enabled = true;
        _GameCamera.enabled = true;
    }

    private void Update()
    {
        // A differing flag means the screen just opened or closed. The stored old value tells
        // which: a false old value means it opened, so the cameras are disabled; a true old value
        // re-enables them.
        if (_WasStoreVisible != BackButtonHandler.IsShoppingScreenActive)
        {
            if (_WasStoreVisible)
            {
                EnableGameAndBGCamera();
            }
            else
            {
                DisableGameAndBGCamera();
            }
            _WasStoreVisible = BackButtonHandler.IsShoppingScreenActive;
        }

        if (_WasGameOverVisible != BackButtonHandler.IsGameOverScreenActive)
        {
            if (_WasGameOverVisible)
            {
                EnableGameAndBGCamera();
            }
            else
            {
                DisableGameAndBGCamera();
            }
            _WasGameOverVisible = BackButtonHandler.IsGameOverScreenActive;
        }

        // Both bobble screens feed one tracked flag. Moving straight from one to the other, with
        // no frame where neither is active, causes no camera change.
        bool bobbleActive = BackButtonHandler.IsBobbleDosAndDontsScreenActive || BackButtonHandler.IsBobbleTheEndScreenActive;
        if (_WasBobbleVisible != bobbleActive)
        {
            if (_WasBobbleVisible)
            {
                EnableGameAndBGCamera();
            }
            else
            {
                DisableGameAndBGCamera();
            }
            _WasBobbleVisible = bobbleActive;
        }
    }

}
