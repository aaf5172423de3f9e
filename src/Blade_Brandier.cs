/*
 * Plain starting-stat defaults for one character class; it has the highest HP (470) and lowest MP
 * (30) among these classes.
 */
using UnityEngine;

class Blade_Brandier {
	
	// Starting Stats for the Blade Brandier
	public int startingHP = 470;
	public int startingMP = 30;
	public int startingAgility = 15;
	public int startingPhysDefense = 145;
	public int startingMagDefense = 60;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 7;
	public int startingCharisma = 15;
	public int startingStamina = 190;
}
