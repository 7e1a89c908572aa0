/*
 * Shows or hides a quit-confirmation panel whenever BackButtonHandler's beforeGameQuit hook runs,
 * and gives the panel's buttons quit and dismiss actions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClosePopUpHanlder : MonoBehaviour {

    public GameObject _ClosePopUp;

    void Awake()
    {
		// Uses = rather than +=, so it replaces any handler set on the hook before.
		BackButtonHandler.beforeGameQuit = ToggleClosePopUpPanel;
    }

	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    private void ToggleClosePopUpPanel()
    {
        if(!_ClosePopUp.activeSelf)
        {
            _ClosePopUp.SetActive(true);
        }
        else
        {
            _ClosePopUp.SetActive(false);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void DontQuitGame()
    {
        _ClosePopUp.SetActive(false);
    }
}
