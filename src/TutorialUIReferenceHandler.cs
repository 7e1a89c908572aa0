using System;
using UnityEngine;
using UnityEngine.UI;

// On the tutorial's UI object: its panels, and what the tutorial does on them
public class TutorialUIReferenceHandler : MonoBehaviour
{
    public GameObject _TutorialTextPanel;           // a UI panel with a child "TutorialText" (Text)
    public GameObject _TutorialFlipProgressbar;
    public GameObject _TutorialMissionTextPanel;    // a Text whose parent is shown while there is mission text
    public GameObject _TutorialPlayerDiePopup;
    public GameObject _TutorialCompletePopup;
    public GameObject _JumpTutorialPopupPanel;
    public Button _JumpTutorialPopupUIButton;       // the jump pop-up's OK
    public Text _JumpTutorialTitleText;
    public GameObject _Finger;
    public GameObject[] _MaskedPanels;              // 0: over the rank-up scene, 1: over the store

    public ItemCheckPanel _LaddooCheckPanel;
    public ItemCheckPanel _FlamesCheckPanel;
    public ItemCheckPanel _WordCheckPanel;
    public ItemCheckPanel _FlamingThaliCheckPanel;

    public Action _OnJumpPopupOkayCallback;

    void Awake()
    {
        _JumpTutorialPopupUIButton.onClick.AddListener( JumpPopupOkayClicked );
    }

    public void JumpPopupOkayClicked()
    {
        if( _OnJumpPopupOkayCallback != null )
        {
            _OnJumpPopupOkayCallback();
        }
    }

    public void ShowTutorialCompletePopup( bool state )
    {
        _TutorialCompletePopup.SetActive( state );
    }

    public void ShowFinger( bool state )
    {
        _Finger.SetActive( state );
    }

    public void ShowMaskedPanel( int index )
    {
        for( int i = 0; i < _MaskedPanels.Length; i++ )
        {
            _MaskedPanels[i].SetActive( i == index );
        }
    }

    public void HideMaskedPanels()
    {
        ShowMaskedPanel( -1 );
    }

    // In the tutorial the rank-up button leads to the store's free mount
    public void UpdateRankUpGetThisButton()
    {
        Button b = TutorialModeManager._rankUpSceneRef._RankUpButton;
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener( FindObjectOfType<TutorialModeManager>().RankupSceneButtonClicked );
    }

    // the mount shown on the store's TV, and the one the store's mask points at: art only, nothing to do here
    public void AddMountAnimationToTV( MountType mount, MountUpgradeType upgrade )
    {
    }

    public void IntializeStoreScreenMask( MountType mount, MountUpgradeType upgrade )
    {
    }
}
