/*
 * Four mouse inputs; None is zero and so is the default value.
 */
using UnityEngine;

public enum MouseCodeEnum
{
	None,ScrollWheel,X,Y
}
