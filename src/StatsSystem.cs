/*
 * Keeps a player's stats in public fields and shows them in an on-screen window. OnGUI draws a
 * button that inverts _statsWindowActivated; while the flag is set it draws the window via
 * StatsWindowFunction, whose close button clears the same flag.
 */
using UnityEngine;

public class StatsSystem : MonoBehaviour {
	
	// Define Starting Variables
	public string playerName;
	public int playerHP;
	public int playerMana;
	public int playerLevel;
	public int maxLevel = 150;
	
	public int playerXP;
	public int playerLvlExp;
	public int playerPhysAtk;
	public int playerMagAtk;
	public int playerAgility;
	public int playerPhysDefense;
	public int playerMagDefense;
	public int playerIntelligence;
	public int playerCharisma;
	public int playerStamina;
	public string playerClass;
	public int defenseBoost;
	public int physAtkBoost;
	public int magAtkBoost;
	
	// GUI Will Be Declared Here
	public bool _statsWindowActivated;
	
	public Rect statsWindowRect = new Rect(0, 0, 270, 250);
	
	public GUISkin guiSkin;
	
	void OnGUI()
	{
		if(GUI.Button (new Rect(50, 550, 100, 40), "CharacterStats"))
		{
			if(_statsWindowActivated)
			{
				_statsWindowActivated = false;
			}
			else if(!_statsWindowActivated)
			{
				_statsWindowActivated = true;
			}
		}
		
		if(_statsWindowActivated)
		{
			// Storing the returned rect back keeps the window's position between frames.
			statsWindowRect = GUI.Window (0, statsWindowRect, StatsWindowFunction, "Player Stats");
		}
	}
	
	void StatsWindowFunction(int windowID)
	{
		// Set on every call, so the labels and button below are styled by guiSkin.
		GUI.skin = guiSkin;
		GUI.Label(new Rect(15, 20, 100, 30), "Name: " + playerName);
		GUI.Label(new Rect(15, 50, 100, 30), "Class: " + playerClass);
		GUI.Label(new Rect(15, 65, 100, 30), "Level: " + playerLevel);
		GUI.Label(new Rect(15, 80, 100, 30), "XP: " + playerXP + "/" + playerLvlExp);
		
		GUI.Label(new Rect(15, 120, 100, 30), "Stats");
		// Attack lines add the boost to the base, e.g. base 40 plus boost 5 shows 45.
		GUI.Label(new Rect (15, 135, 100, 30), "Physical Attack: " + (playerPhysAtk + physAtkBoost));
		GUI.Label(new Rect (15, 150, 100, 30), "Magic Attack: " + (playerMagAtk + magAtkBoost));
		GUI.Label(new Rect (15, 165, 100, 30), "Agility: " + playerAgility);
		// Physical plus magic defense plus boost, e.g. 145 + 60 + 10 shows 215.
		GUI.Label(new Rect (15, 180, 100, 30), "Defense: " + (playerPhysDefense + playerMagDefense + defenseBoost));
		GUI.Label(new Rect (15, 195, 100, 30), "Intelligence: " + playerIntelligence);
		GUI.Label(new Rect (15, 210, 100, 30), "Charisma: " + playerCharisma);
		GUI.Label(new Rect (15, 225, 100, 30), "Stamina: " + playerStamina);
		
		// Sits at the top-right of the 270-wide window; clearing the flag stops OnGUI from drawing
		// it.
		if(GUI.Button (new Rect (229, 1, 40, 20), "X"))
		{
			_statsWindowActivated = false;
		}
	}
}
