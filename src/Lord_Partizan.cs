/*
 * Starting stat defaults for one class: physical defense 300 is the highest and agility 5 the
 * lowest among these classes.
 */
using UnityEngine;

class Lord_Partizan {
	
	// Starting Stats for the Lord Partizan
	public int startingHP = 420;
	public int startingMP = 80;
	public int startingAgility = 5;
	public int startingPhysDefense = 300;
	public int startingMagDefense = 35;
	public int startingLvlExp = 1000;
	public int startingIntelligence = 14;
	public int startingCharisma = 12;
	public int startingStamina = 200;
}
