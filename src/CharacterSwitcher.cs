using UnityEngine;

// On the player: which character is shown and whether it is visible
public class CharacterSwitcher : MonoBehaviour
{
    public static CharacterSwitcher _Instance;

    // Each character's object, at the index of its PlayableCharacter (set by the scene; may be left empty)
    public GameObject[] _Characters;

    public PlayableCharacter _SelectedCharacter = PlayableCharacter.NONE;
    public bool _IsVisible = true;

    void Awake()
    {
        _Instance = this;
    }

    void Start()
    {
        if( _SelectedCharacter == PlayableCharacter.NONE )
        {
            SelectCharacter( NewStoreManager.GetSelectedPlayableCharacter() );
        }
    }

    public void SelectCharacter( PlayableCharacter character )
    {
        _SelectedCharacter = character;
        ShowCharacter();
    }

    public void ToggleCharacterVisibility( bool state )
    {
        _IsVisible = state;
        ShowCharacter();
    }

    // After a fall: the selected character's puppet is set up again as it was
    public void ResetPuppetToolCharacter()
    {
        ShowCharacter();
    }

    void ShowCharacter()
    {
        if( _Characters == null )
        {
            return;
        }
        for( int i = 0; i < _Characters.Length; i++ )
        {
            if( _Characters[i] != null )
            {
                _Characters[i].SetActive( _IsVisible && i == (int)_SelectedCharacter );
            }
        }
    }
}
