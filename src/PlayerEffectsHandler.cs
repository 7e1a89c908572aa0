using UnityEngine;

// On the player: the Tron trail, on while Tron Bheem is the character on the player
public class PlayerEffectsHandler : MonoBehaviour
{
    public GameObject _TronTrail;
    public bool _TronTrailEnabled;

    public void EnableTronTrail()
    {
        CharacterSwitcher cs = GetComponent<CharacterSwitcher>();
        _TronTrailEnabled = cs != null && cs._SelectedCharacter == PlayableCharacter.TRON_BHEEM;
        if( _TronTrail != null )
        {
            _TronTrail.SetActive( _TronTrailEnabled );
        }
    }
}
