using UnityEngine;

public class StoreScreenController : MonoBehaviour
{
    // The store screen's root object
    public GameObject _StoreScreen;

    // The characters and the mounts carousels of the store
    public CarouselCharacterHandler _CharactersCarousel;
    public CarouselMountsHandler _MountsCarousel;

    public void LaunchStoreScreenFromMainScreen()
    {
        Show(true);
        _CharactersCarousel.InstantClampToPlayableCharacter(NewStoreManager.GetSelectedPlayableCharacter());
        CBHAAnalyticsHandler.ReportScreen("Store");
    }

    // The tutorial opens the store on the mount it gives
    public void LaunchFromTutorial(MountType mount, MountUpgradeType upgrade)
    {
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

    private void Show(bool state)
    {
        _StoreScreen.SetActive(state);
        BackButtonHandler.IsShoppingScreenActive = state;
    }
}
