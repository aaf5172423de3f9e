/*
 * Starting stat defaults for one class, with the lowest HP (140) and the highest MP (360) and
 * intelligence (21) here.
 */
using UnityEngine;

class Harvest_Cleric {
	
	// Starting Stats for the Harvest Cleric
	public int startingHP = 140;
	public int startingMP = 360;
	public int startingAgility = 40;
	public int startingPhysDefense = 50;
	public int startingMagDefense = 110;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 21;
	public int startingCharisma = 10;
	public int startingStamina = 140;
}
