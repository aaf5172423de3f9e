/*
 * Two loop modes; loop is zero and so is the default value.
 */
using UnityEngine;

public enum LoopType
{
	loop,
	pingPong		
}
