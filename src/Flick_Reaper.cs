/*
 * Starting stat defaults for one class; its agility of 50 is second only to Twin_Blade's 80 among
 * these classes.
 */
using UnityEngine;

class Flick_Reaper {
	
	// Starting Stats for the Flick Reaper
	public int startingHP = 280;
	public int startingMP = 220;
	public int startingAgility = 50;
	public int startingPhysDefense = 50;
	public int startingMagDefense = 75;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 14;
	public int startingCharisma = 14;
	public int startingStamina = 190;
}
