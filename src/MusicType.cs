/*
 * Single-member enum, so every value of this type defaults to Battle.
 */
using UnityEngine;

public enum MusicType
{
		Battle		
}
