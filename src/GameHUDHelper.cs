/*
 * Hides the HUD's direct children and later restores each one's own active state. DisableAll
 * records states only while none are saved, so a second call cannot overwrite them with all-false.
 * Restore then clears the record so the next DisableAll can save again.
 */
using System.Collections.Generic;
using UnityEngine;

// On the game's HUD: hides all its children and brings them back as they were
public class GameHUDHelper : MonoBehaviour
{
    private Dictionary<GameObject, bool> _savedStates;

    public void DisableAll()
    {
        if( _savedStates != null )
        {
            return;
        }
        _savedStates = new Dictionary<GameObject, bool>();
        for( int i = 0; i < transform.childCount; i++ )
        {
            GameObject child = transform.GetChild( i ).gameObject;
            _savedStates[ child ] = child.activeSelf;
            child.SetActive( false );
        }
    }

    public void Restore()
    {
        if( _savedStates == null )
        {
            return;
        }
        foreach( KeyValuePair<GameObject, bool> s in _savedStates )
        {
            // Skips children destroyed since they were saved.
            if( s.Key != null )
            {
                s.Key.SetActive( s.Value );
            }
        }
        _savedStates = null;
    }
}
