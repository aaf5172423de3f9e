using UnityEngine;

public enum MyEnum
{
    /// <summary>
    /// No member is 0. FirstValue | ThirdValue gives 5.
    /// </summary>
    FirstValue = 1 << 0,      // Most of the times bit-shifting is used when using enum flags.
    SecondValue = 1 << 1,
	ThirdValue = 1 << 2,
    ForthValue = 1 << 3,

}
