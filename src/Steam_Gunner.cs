/*
 * Starting stat defaults for one class; physical and magic defense are equal at 75, and charisma 8
 * is the lowest here.
 */
using UnityEngine;

class Steam_Gunner {
	
	// Starting Stats for the Steam Gunner
	public int startingHP = 260;
	public int startingMP = 240;
	public int startingAgility = 30;
	public int startingPhysDefense = 75;
	public int startingMagDefense = 75;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 17;
	public int startingCharisma = 8;
	public int startingStamina = 240;
}
