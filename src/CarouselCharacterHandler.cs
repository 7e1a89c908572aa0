/*
 * Links the items of a CarouselHandler on the same GameObject to playable characters. Callers can
 * center the carousel on a character and hear which character ends up centered. Awake must run
 * before either clamp method because it hooks the handler's center event and builds the
 * character-to-item lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarouselCharacterHandler : MonoBehaviour
{
    CarouselHandler _Handler;
    /// <summary>
    /// Built once in Awake, and each character may back only one item, because a second Add with
    /// the same key throws.
    /// </summary>
    Dictionary<PlayableCharacter, CarouselItem> _MyDic;
    public PlayableCharacter _CurrentCharacterInCenter;

    public Action<PlayableCharacter> _OnNewPlayableCharacterInCenter;
    
    void Awake()
    {
        _Handler = GetComponent<CarouselHandler>();
        _Handler._OnNewItemInCenter += (CarouselItem it) => {
            
            _CurrentCharacterInCenter = it._RepresentedPlayableCharacter;
            
            if (_OnNewPlayableCharacterInCenter != null)
            {
                _OnNewPlayableCharacterInCenter(_CurrentCharacterInCenter);
            }
        
        };
        _MyDic = new Dictionary<PlayableCharacter, CarouselItem>();
        foreach (CarouselItem l_it in _Handler.GetAllCarouselItems())
        {
            _MyDic.Add(l_it._RepresentedPlayableCharacter, l_it);
        }
    }

    public void ClampToPlayableCharacter(PlayableCharacter pc)
    {
        // Throws KeyNotFoundException when no carousel item represents pc.
        CarouselItem l_toClamp = _MyDic[pc];
        _Handler.ClampToItem(l_toClamp);
    }

    public void InstantClampToPlayableCharacter(PlayableCharacter pc)
    {
        CarouselItem l_toClamp = _MyDic[pc];
        _Handler.InstantClampToItem(l_toClamp);
        
        if (_OnNewPlayableCharacterInCenter != null)
        {
            _OnNewPlayableCharacterInCenter(pc);
        }
    }
}
