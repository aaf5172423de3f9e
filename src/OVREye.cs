/*
 * Left and Right index arrays of length Count; Center, at minus one, does not.
 */
using UnityEngine;
using VR = UnityEngine.VR;


public enum OVREye
{
    Center = - 1,
    Left = 0,
    Right = 1,

    Count = 2
};
