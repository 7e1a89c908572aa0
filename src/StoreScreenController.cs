using UnityEngine;

public class StoreScreenController : MonoBehaviour
{
    // The store screen's root object
    public GameObject _StoreScreen;

    // The characters and the mounts carousels of the store
    public CarouselCharacterHandler _CharactersCarousel;
    public CarouselMountsHandler _MountsCarousel;

    // The Try buttons of the two carousels (shown while the item in the centre is not bought), and those items
    public GameObject _TryCharacterButton;
    public GameObject _TryMountButton;
    PlayableCharacter _CharacterInCenter;
    MountType _MountInCenter;
    MountUpgradeType _MountUpgradeInCenter;

    void Awake()
    {
        // The subscriptions are made in Awake, so the centre items keep their field defaults until
        // each carousel first reports.
        _CharactersCarousel._OnNewPlayableCharacterInCenter += (pc) => {
            _CharacterInCenter = pc;
            ShowTryButtons();
        };
        // The mount and its upgrade always arrive together, so the stored pair stays consistent.
        _MountsCarousel._OnNewMountInCenter += (mount, upgrade) => {
            _MountInCenter = mount;
            _MountUpgradeInCenter = upgrade;
            ShowTryButtons();
        };
    }

    // Both, as a purchase since the last report may have changed either
    void ShowTryButtons()
    {
        // The character button follows "pending purchase", while the mount button follows "not
        // bought".
        _TryCharacterButton.SetActive(NewStoreManager.IsPlayableCharacterPendingPurchase(_CharacterInCenter));
        _TryMountButton.SetActive(!NewStoreManager.IsMountBought(_MountInCenter, _MountUpgradeInCenter));
    }

    /// <summary>
    /// Uses whatever the carousel last reported, or the field default if no report has come yet.
    /// </summary>
    public void TryCharacterClicked()
    {
        GameManager.StartTrialMode(_CharacterInCenter);
    }

    public void TryMountClicked()
    {
        GameManager.StartTrialMode(_MountInCenter, _MountUpgradeInCenter);
    }

    public void LaunchStoreScreenFromMainScreen()
    {
        Show(true);
        _CharactersCarousel.InstantClampToPlayableCharacter(NewStoreManager.GetSelectedPlayableCharacter());
        CBHAAnalyticsHandler.ReportScreen("Store");
    }

    // The tutorial opens the store on the mount it gives
    public void LaunchFromTutorial(MountType mount, MountUpgradeType upgrade)
    {
        // Without a store manager the tutorial mount is not recorded, but the screen still opens
        // and reports.
        if (NewStoreManager._Instance != null)
        {
            NewStoreManager._Instance._TutorialMount = mount;
            NewStoreManager._Instance._TutorialMountUpgrade = upgrade;
        }
        Show(true);
        if (_MountsCarousel != null)
        {
            _MountsCarousel.InstantClampToMount(mount, upgrade);
        }
        CBHAAnalyticsHandler.ReportScreen("Store:Tutorial");
    }

    public void CloseStoreScreen()
    {
        Show(false);
    }

    /// <summary>
    /// Keeps the back-button handler's shopping flag in step with the screen being shown.
    /// </summary>
    private void Show(bool state)
    {
        _StoreScreen.SetActive(state);
        BackButtonHandler.IsShoppingScreenActive = state;
    }
}
