/*
 * Fixed starting stats for one character class; startingLvlExp is 1000, the same value as in each
 * of the other classes here.
 */
using UnityEngine;

class Blade_Master {
	
	// Starting Stats for the Blade Master
	public int startingHP = 330;
	public int startingMP = 170;
	public int startingAgility = 35;
	public int startingPhysDefense = 125;
	public int startingMagDefense = 90;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 12;
	public int startingCharisma = 10;
	public int startingStamina = 220;
}
