/*
 * Drives the Facebook pop-ups: it picks a login prompt, a direct login or the invite panel, runs
 * login behind a loading overlay, then shows a success or failure panel. Each show or close method
 * sets its panel and the matching BackButtonHandler flag together. Start registers the close
 * methods with BackButtonHandler so the back key can dismiss them. Login results go out through
 * _SendStatusToFBNotification. Start must run before ShowFBPopUp or LogInToFB, because it looks up
 * the FBHandler, invites handler and store manager they use.
 */
using UnityEngine.UI;
using UnityEngine;

public class FBPopUpController : MonoBehaviour 
{

	FBHandler _FBHandler;
	FBInvitesHandler _FBInvites;
    NewStoreManager _NewStoreManager;

	public GameObject _LoginPopUp;
	public GameObject _InvitePopUp;
	public GameObject _LoadingOverlay;
	public GameObject _LoginSuccessPopUp;
	public GameObject _LoginFailedPopUp;
	public GameObject _SwamijiImage;
	public Text _ButtonText;

	/// <summary>
	/// Receives true after a successful login and false after a failed one.
	/// </summary>
	public delegate void FBLoginStatus(bool status);
	public FBLoginStatus _SendStatusToFBNotification;

	public static FBPopUpController _Instance;

	public GameObject _AnimatedPuppet;

	void Awake () 
  {
		// Points at the controller that woke most recently.
		_Instance = this;
	}
	
	void Start () 
  {
        _FBHandler = FindObjectOfType<FBHandler>();
		_FBInvites = FindObjectOfType<FBInvitesHandler>();
        _NewStoreManager = FindObjectOfType<NewStoreManager>();


        // Plain assignments, so each replaces any earlier back-key handler for that pop-up.
        BackButtonHandler.forFBLoginPopUp = ()=>{CloseLoginPopUp();};
		BackButtonHandler.forFBSuccessPopUp = ()=>{CloseLoginSuccessPopUp();};
		BackButtonHandler.forFBFailedPopUp = ()=>{CloseLoginFailedPopUp();};
		BackButtonHandler.forFBInvitePopUp = ()=>{CloseInvitePopUp();};

		// Remove-then-add keeps ToggleLoadingOverlay attached to _ReallyLogin at most once.
		_FBHandler._ReallyLogin -= ToggleLoadingOverlay;
		_FBHandler._ReallyLogin += ToggleLoadingOverlay;
	}
	
	void Update () 
  {
		
	}

	public void ShowFBPopUpFromMainScreen()
	{
		CBHAAnalyticsHandler.ReportUIButtonPress("StartScreen", "SocialButton");
		ShowFBPopUp();
	}

	public void ShowFBPopUp()
	{
		// When Facebook is not configured, the prompt appears only while TRON_BHEEM is still
		// pending purchase; otherwise login starts at once.
		if(!_FBHandler.IsFBConfigured())
		{
			if(NewStoreManager.IsPlayableCharacterPendingPurchase(PlayableCharacter.TRON_BHEEM))
			{
				ShowLoginPopUp();
			}

			else
			{
				LogInToFB();
			}
		}

		else
		{
			ShowInvitePopUp();
		}
	}

	public void LogInToFB()
	{
		InternetConnectionHandler.MaybeShowNoInternetPopup((bool hasInternet) =>{
			if(hasInternet)
			{
				// Closes the prompt and raises the overlay only if the overlay is not already up.
				if(!_LoadingOverlay.activeSelf)
				{
					CloseLoginPopUp();
					_LoadingOverlay.SetActive(true);
				}

				// The login call starts 0.3 seconds later through RunLater, with the overlay
				// already active.
				this.RunLater(0.3f, () =>{
					// The callback reports whether login worked and whether to unlock the
					// character, and the overlay is hidden in both cases before the result pop-up.
					_FBHandler.LoginToFBFromUI((bool didLogin, bool shouldUnlockCharacter)=>{
						if(_LoadingOverlay.activeSelf)
						{
							_LoadingOverlay.SetActive(false);
						}
						if(didLogin)
						{
							ShowSuccessPopUp(shouldUnlockCharacter);

							if(_SendStatusToFBNotification != null)
							{
								_SendStatusToFBNotification(true);
							}
                            
						}

						else if (!didLogin)
						{
							ShowLoginFailedPopUp();

							if(_SendStatusToFBNotification != null)
							{
								_SendStatusToFBNotification(false);
							}
						}
					});
				});

				// Reported once the login is scheduled, before its result is known.
				CBHAAnalyticsHandler.ReportUIButtonPress("FB:LoginPopUp", "Login");
			}
			else
			{
				// Without internet the prompt closes and no login is tried.
				CloseLoginPopUp();		
			}

		});
	}

	void ShowSuccessPopUp(bool shouldUnlockCharacter)
	{
		_LoginSuccessPopUp.SetActive(true);
		BackButtonHandler.IsFBSuccessPopUpActive = true;

		// On unlock, the store manager grants the character and the button is relabelled;
		// otherwise the Swamiji image is hidden and the label reads OK.
		if (shouldUnlockCharacter)
		{
		    _SwamijiImage.SetActive(true);
            _ButtonText.text = "PLAY ROBO BHEEM";
            _NewStoreManager.PurchaseCharacterOnFBLoginSuccess();

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:Login:GotCharacter");
		}

		else
		{
		    _SwamijiImage.SetActive(false);
            _ButtonText.text = "OK";

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:Login:NoCharacter");
		}

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:LoginSuccess");
		CBHAAnalyticsHandler.ReportScreen("FB:LoginSuccess");
	}

	public void InviteFriends()
	{
		InternetConnectionHandler.MaybeShowNoInternetPopup((bool hasInternet)=>
		{
			if(hasInternet)
			{
				_FBInvites.InviteFBFriends();
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:Invite");
				CBHAAnalyticsHandler.ReportUIButtonPress("FB:InvitePopUp", "InviteButton");
			}
			else
			{
				// Without internet the invite panel closes and no invite is sent.
				CloseInvitePopUp();
			}
				
		});  
	}

	public void CloseLoginPopUp()
	{
		_LoginPopUp.SetActive(false);
		BackButtonHandler.IsFBLoginPopUpActive = false;
		CBHAAnalyticsHandler.ReportUIButtonPress("FB:LoginPopUp", "Close");
	}

	public void CloseInvitePopUp()
	{
		_InvitePopUp.SetActive(false);
		BackButtonHandler.IsFBInvitePopUpActive = false;
		CBHAAnalyticsHandler.ReportUIButtonPress("FB:InvitePopUp", "Close");
	}

	public void CloseLoginSuccessPopUp()
	{
		_LoginSuccessPopUp.SetActive(false);
		BackButtonHandler.IsFBSuccessPopUpActive = false;
		CBHAAnalyticsHandler.ReportUIButtonPress("FB:LoginSuccess", "Close");
	}

	public void CloseLoginFailedPopUp()
	{
		_LoginFailedPopUp.SetActive(false);
		BackButtonHandler.IsFBFailedPopUpActive = false;
		CBHAAnalyticsHandler.ReportUIButtonPress("FB:LoginFailed", "Close");
	}

	void ShowLoginPopUp()
	{
		AddSwamiAnimation();
		_LoginPopUp.SetActive(true);
		BackButtonHandler.IsFBLoginPopUpActive = true;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:LoginPopUp");
		CBHAAnalyticsHandler.ReportScreen("FB:LoginPopUp");
	}

	void ShowLoginFailedPopUp()
	{
		_LoginFailedPopUp.SetActive(true);
		BackButtonHandler.IsFBFailedPopUpActive = true;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:LoginFailed");
		CBHAAnalyticsHandler.ReportScreen("FB:LoginFailed");
	}

	void ShowInvitePopUp()
	{
		_InvitePopUp.SetActive(true);
		BackButtonHandler.IsFBInvitePopUpActive = true;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("FB:InvitePopUp");
		CBHAAnalyticsHandler.ReportScreen("FB:InvitePopUp");

	}

    void AddSwamiAnimation()
    {
        // The puppet animation is created once, so later calls find the existing child and return.
        if (_AnimatedPuppet.transform.childCount > 0)
        {
            return;
        }
        
        GameObject l_swamijiPuppetAnim = NewStoreManager._Instance.
            GetPuppetAnimationForItem(PlayableCharacter.TRON_BHEEM);

        Transform l_animObject = Instantiate(
            l_swamijiPuppetAnim.transform, Vector3.zero,
            Quaternion.identity) as Transform;
        l_animObject.SetParent(_AnimatedPuppet.transform);

        Puppet2DHelper.SetSortingLayer(l_animObject.GetComponent<Puppet2D_GlobalControl>(), "bobbleUI");

        // Position and scale are local to _AnimatedPuppet and set after parenting, which overrides
        // the world position kept by SetParent.
        l_animObject.localPosition = new Vector3(0f, 30f, 0f);
        l_animObject.localScale = new Vector3(55f, 55f, 0f);
    }

	public void ToggleLoadingOverlay(bool status)
	{
		_LoadingOverlay.SetActive(status);
	}

    void OnApplicationFocus(bool status)
    {
        // Regaining focus hides the overlay whatever state the login is in.
        if(status)
        {
            if(_LoadingOverlay.activeSelf)
            {
                _LoadingOverlay.SetActive(false);
            }
        }
    }

}
