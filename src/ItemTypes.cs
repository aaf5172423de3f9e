/*
 * Serializable three-member item enum; Weapon is zero and so is the default value.
 */
using UnityEngine;


	[System.Serializable]
	public enum ItemTypes
	    {
	        Weapon,
	        Potion,
            Armor
	    }
