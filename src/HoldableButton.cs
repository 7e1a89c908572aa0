/*
 * Tracks press state from the event system's pointer down and up events, and Update polls that
 * flag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A button that calls _OnHeldDelegate each frame while it is pressed
public class HoldableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Action _OnHeldDelegate;
    private bool _isHeld;

    public void OnPointerDown( PointerEventData eventData )
    {
        _isHeld = true;
    }

    public void OnPointerUp( PointerEventData eventData )
    {
        _isHeld = false;
    }

    /// <summary>
    /// Clears the hold on disable, since a pointer up while inactive would not arrive and the
    /// delegate would keep firing after re-enabling.
    /// </summary>
    void OnDisable()
    {
        _isHeld = false;
    }

    void Update()
    {
        if( _isHeld && _OnHeldDelegate != null )
        {
            _OnHeldDelegate();
        }
    }
}
