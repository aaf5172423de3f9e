/*
 * Holds a named object's description, health (default 100), integer position and destructibility
 * flag.
 */
using UnityEngine;

namespace RPGBox.Entities{
	public class entity{
		public string name;
		public string description;
		public int health =100;
		public int x;
		public int y;
		public bool isDestructable;
	}
}
