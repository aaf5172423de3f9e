/*
 * Three named answers; TRUE is zero and so is the default value.
 */
using UnityEngine;

public enum ANSWER{
	TRUE, FALSE, NO_ANSWER
}
