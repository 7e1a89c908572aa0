/*
 * Gives the items of a sibling CarouselHandler a mount type plus upgrade level. It tracks the
 * centered pair and reports it through _OnNewMountInCenter. Awake builds a two-level lookup, by
 * mount type and then by upgrade, which both clamp methods read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarouselMountsHandler : MonoBehaviour
{
    CarouselHandler _Handler;
    Dictionary<MountType, Dictionary<MountUpgradeType, CarouselItem>> _MyDic;

    public MountType _CurrentMountTypeInCenter;
    public MountUpgradeType _CurrentMountUpgradeTypeInCenter;

    public Action<MountType, MountUpgradeType> _OnNewMountInCenter;

    void Awake()
    {
        _Handler = GetComponent<CarouselHandler>();
        _Handler._OnNewItemInCenter += (CarouselItem ci) => {
            
            _CurrentMountTypeInCenter = ci._RepresentedMountType;
            _CurrentMountUpgradeTypeInCenter = ci._RepresentedMountUpgradeType;
            
            if (_OnNewMountInCenter != null)
            {
                _OnNewMountInCenter(_CurrentMountTypeInCenter,
                    _CurrentMountUpgradeTypeInCenter);
            }
        
        };
        _MyDic = new Dictionary<MountType, Dictionary<MountUpgradeType, CarouselItem>>();
        foreach (CarouselItem l_it in _Handler.GetAllCarouselItems())
        {
            // Creates the inner dictionary the first time a mount type is seen.
            if (!_MyDic.ContainsKey(l_it._RepresentedMountType))
            {
                _MyDic.Add(l_it._RepresentedMountType, new Dictionary<MountUpgradeType, CarouselItem>());
            }
            // Two items with the same mount type and upgrade make this Add throw.
            _MyDic[l_it._RepresentedMountType].Add(l_it._RepresentedMountUpgradeType, l_it);
        }
    }

    public void ClampToMount(MountType mt, MountUpgradeType mut)
    {
        // There is no fallback here, so an unknown type or upgrade throws KeyNotFoundException.
        CarouselItem l_toClamp = _MyDic[mt][mut];
        _Handler.ClampToItem(l_toClamp);
    }

    public void InstantClampToMount(MountType mt, MountUpgradeType mut)
    {
        // An unknown mount type falls back to Dog with no upgrade, but an unknown upgrade of a
        // known type still throws.
        if (!_MyDic.ContainsKey(mt))
        {
            mt = MountType.Dog;
            mut = MountUpgradeType.None;
        }
        
        CarouselItem l_toClamp = _MyDic[mt][mut];
        _Handler.InstantClampToItem(l_toClamp);
        
        // Passes the possibly substituted pair, so listeners see the fallback mount.
        if (_OnNewMountInCenter != null)
        {
            _OnNewMountInCenter(mt, mut);
        }
    }
}
