/*
 * Popup outcomes: None is 0 and the default, followed by three button clicks and Closed.
 */
using UnityEngine;


public enum GenericPopupEvent
{
    None = 0,

    BtnClicked_Main,
    BtnClicked_Left,
    BtnClicked_Right,
    Closed
    
};
