/*
 * A carousel entry tagged with the character, mount and upgrade it stands for, which passes itself
 * to _OnClickedByUser on a pointer click if a listener is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CarouselItem : MonoBehaviour, IPointerClickHandler
{
    public PlayableCharacter _RepresentedPlayableCharacter;
    public MountType _RepresentedMountType;
    public MountUpgradeType _RepresentedMountUpgradeType;

    public Action<CarouselItem> _OnClickedByUser;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_OnClickedByUser != null)
        {
            _OnClickedByUser(this);
        }
    }
}
