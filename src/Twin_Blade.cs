/*
 * Starting stat defaults for one class, with the highest agility (80) and stamina (260) but the
 * lowest defenses (20 each).
 */
using UnityEngine;

class Twin_Blade {
	
	// Starting Stats for the Twin Blade
	public int startingHP = 240;
	public int startingMP = 260;
	public int startingAgility = 80;
	public int startingPhysDefense = 20;
	public int startingMagDefense = 20;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 15;
	public int startingCharisma = 14;
	public int startingStamina = 260;
}
