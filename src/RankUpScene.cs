using UnityEngine;
using UnityEngine.UI;

// On GameManager's object: the scene shown when the player ranks up
public class RankUpScene : MonoBehaviour
{
    public GameObject _RankUpScene;
    public Text _RankText;
    public Button _RankUpButton;

    // After a mission is done (the rank is already up): shows the new rank; the button goes on to the game over screen
    public void SetRankUpScene()
    {
        Show( RankAndMissionsHandler.GetCurrentRank() + 1 );
        _RankUpButton.onClick.RemoveAllListeners();
        _RankUpButton.onClick.AddListener( CloseRankUpScene );
        EnableButtonOnRankUp();
    }

    // The tutorial's rank up: the button comes later (EnableButtonOnRankUp)
    public void RankUpForTutorial()
    {
        Show( TutorialModeManager.GetPlayerRank() + 1 );
        _RankUpButton.interactable = false;
    }

    public void EnableButtonOnRankUp()
    {
        _RankUpButton.interactable = true;
    }

    public void CloseRankUpScene()
    {
        _RankUpScene.SetActive( false );
        BackButtonHandler.IsGameScreenActive = false;
        GameOverManager._Instance.SetGameOverScreen( false );
    }

    void Show( int rank )
    {
        _RankUpScene.SetActive( true );
        if( _RankText != null )
        {
            _RankText.text = rank.ToString();
        }
    }
}
