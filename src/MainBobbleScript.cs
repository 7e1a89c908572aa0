using UnityEngine;

// The bobble screens' own script (and the main bobble object that BobbleHeadReplacer looks for): opens them from
// the Bobble button, takes the picture from the camera or the gallery, and keeps the head the Bobble service makes
public class MainBobbleScript : MonoBehaviour
{
    public SelfieHelper _SelfieHelper;
    public GalleryHelper _GalleryHelper;
    public BobblePrefabChooser _BobblePrefabChooser;
    public GameObject _EndScreen;

    void Awake()
    {
        BobbleRateAppHelper.InitializeBobblePrefs();
        _SelfieHelper.onSnap = () => _SelfieHelper.ReallyTakePicture(OnBobblified);
        _GalleryHelper.onSnap = () => _GalleryHelper.CropPicture(OnBobblified);
        BackButtonHandler.forBobbleScreens = CloseBobbleScreens;
    }

    // The Bobble button: the selfie screen, with the camera when there is one, else on through the gallery
    public void ShowBobbleScreens()
    {
        BackButtonHandler.IsBobbleDosAndDontsScreenActive = true;
        _SelfieHelper.gameObject.SetActive(true);
        if (_SelfieHelper.CanTakeSelfie())
        {
            _SelfieHelper.SetupWithCamera();
        }
        else
        {
            _SelfieHelper._GalleryButton.enabled = true;
        }
    }

    // The selfie screen's Gallery button
    public void ShowGallery()
    {
        _SelfieHelper.StopAndClearCamera();
        _SelfieHelper.gameObject.SetActive(false);
        _GalleryHelper.gameObject.SetActive(true);
        _GalleryHelper.SelectImageFromGallery((didSelect, tex) =>
        {
            if (didSelect)
            {
                _GalleryHelper.SetupWithTexture(tex);
            }
        });
    }

    void OnBobblified(bool didSucceed, string bobbleID, string bobblePath, string gender)
    {
        if (!didSucceed)
        {
            // The user stays on the screen and tries again (the selfie screen starts its camera again)
            if (_SelfieHelper.gameObject.activeSelf)
            {
                ShowBobbleScreens();
            }
            return;
        }
        BobbleHeadManager.SetBobbleID(bobbleID);
        BobbleHeadManager.SetGender(gender);
        BobbleHeadManager.SetBobblePath(bobblePath);
        _BobblePrefabChooser.ChooseBobblePrefab(gender);
        NewStoreManager.SetPlayableCharacterStatus(PlayableCharacter.BOBBLE, (int)CharacterStatus.SELECTED);
        CharacterSwitcher._Instance.SelectCharacter(PlayableCharacter.BOBBLE);
        _SelfieHelper.gameObject.SetActive(false);
        _GalleryHelper.gameObject.SetActive(false);
        BackButtonHandler.IsBobbleDosAndDontsScreenActive = false;
        BackButtonHandler.IsBobbleTheEndScreenActive = true;
        _EndScreen.SetActive(true);
    }

    // The end screen's button: back to the start screen
    public void CloseEndScreen()
    {
        _EndScreen.SetActive(false);
        BackButtonHandler.IsBobbleTheEndScreenActive = false;
    }

    // Back on a bobble screen: the selfie or gallery screen closes with the camera stopped, the end screen as its OK does
    void CloseBobbleScreens()
    {
        _SelfieHelper.StopAndClearCamera();
        _SelfieHelper.gameObject.SetActive(false);
        _GalleryHelper.gameObject.SetActive(false);
        BackButtonHandler.IsBobbleDosAndDontsScreenActive = false;
        CloseEndScreen();
    }
}
