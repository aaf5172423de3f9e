/*
 * Explicit values zero through four; ZeroValue is the default value here.
 */
using UnityEngine;


public enum MyCollectionEnum
{
    ZeroValue = 0,

    FirstValue = 1,

    SecondValue = 2,

    ThirdValue = 3,

    ForthValue = 4,
}
