/*
 * Starting stat defaults for one class, with the highest magic defense (190) among these classes,
 * paired with low HP.
 */
using UnityEngine;

class Shadow_Warlock {
	
	// Starting Stats for the Shadow Warlock
	public int startingHP = 170;
	public int startingMP = 330;
	public int startingAgility = 20;
	public int startingPhysDefense = 80;
	public int startingMagDefense = 190;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 19;
	public int startingCharisma = 12;
	public int startingStamina = 140;
}
