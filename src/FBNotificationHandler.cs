/*
 * Keeps a notification entry showing either a Facebook login view or an invite view. It switches
 * to the invite view when FBPopUpController reports a successful login. When GameOverManager
 * reports a button status, it enables or disables the buttons under whichever view is active. A
 * notification click from NotificationHandler opens the Facebook pop-up flow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBNotificationHandler : MonoBehaviour 
{
	public GameObject _FBLogin;
	public GameObject _FBInvite;

	FBHandler _FBHandler;
	FBPopUpController _FBPopUpController;

	void OnEnable()
	{
		// Subscribed only while enabled, so notification clicks are ignored while this object is
		// inactive.
		NotificationHandler.OnClicked += LogInFBFromNotification;
	}

	void OnDisable()
	{
		NotificationHandler.OnClicked -= LogInFBFromNotification;
	}

	void Awake()
	{
        _FBHandler = FindObjectOfType<FBHandler>();
		_FBPopUpController = FindObjectOfType<FBPopUpController>();

		// Removing first keeps UpdateNotification attached at most once.
		_FBPopUpController._SendStatusToFBNotification -= UpdateNotification;
		_FBPopUpController._SendStatusToFBNotification += UpdateNotification;

		// The starting view follows whether Facebook is already configured.
		if(_FBHandler.IsFBConfigured())
		{
			_FBInvite.SetActive(true);
			_FBLogin.SetActive(false);
		}

		else
		{
			_FBInvite.SetActive(false);
			_FBLogin.SetActive(true);
		}

		GameOverManager._Instance._NotifyButtonStatus -= UpdateButton;
		GameOverManager._Instance._NotifyButtonStatus += UpdateButton;
    
	}

	public void LogInFBFromNotification()
	{
		FindObjectOfType<FBPopUpController>().ShowFBPopUp();
		CBHAAnalyticsHandler.ReportUIButtonPress("Notification:" + NotificationType.FACEBOOK.ToString(), "Clicked");
	}

	void UpdateNotification(bool status)
	{
        
		// A failed login (false) changes nothing, so the login view stays shown.
		if(status)
		{
			if(_FBInvite != null)
			{
                Debug.LogWarning("FBInvite not null");
                
    			_FBInvite.SetActive(true);
			}

			if(_FBLogin != null)
			{
				Debug.LogWarning("FBLogin not null");                
                
    			_FBLogin.SetActive(false);
			}	
		}
	}

	void UpdateButton(bool status)
	{
		// Only the active view's direct children are checked, so buttons nested deeper keep their
		// state.
		if(_FBInvite.activeSelf)
		{
			foreach(Transform child in _FBInvite.transform)
			{	
				if(child.GetComponent<Button>() != null)
				{
					child.GetComponent<Button>().interactable = status;
				}

			}
		}

		else
		{
			foreach(Transform child in _FBLogin.transform)
			{
				if(child.GetComponent<Button>() != null)
				{
					child.GetComponent<Button>().interactable = status;
				}
			}
		}
	}

	void OnDestroy()
	{
		// Detaches from the GameOverManager singleton, which can outlive this object.
		GameOverManager._Instance._NotifyButtonStatus -= UpdateButton;
	}
}
