/*
 * Empty component with no state or behaviour of its own.
 */
using UnityEngine;
using RPGBox.Quests;

public class questGod : MonoBehaviour {
	
	public questGod(){}

}
