/*
 * Holds one aspect-ratio entry with its scale, a realign flag and a position offset.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct AspectScalerInfo
{
    public float _AspectRatio;
    public Vector2 _Scale;
    public bool _ShouldReAlign;
    public Vector3 _PositionOffset;

	
};
