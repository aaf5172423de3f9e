/*
 * Abstract base holding a skill's shared settings; each subclass supplies what trigger does.
 */
using UnityEngine;
using RPGBox.Items;
using RPGBox.Beings;
namespace RPGBox
{
	public abstract class skill 
	{
		public string name = string.Empty;
		
		public int cost = 1;
		
		public int coolDown = 1;
		
		public int skillLevel = 1;
		
		public SKILL_TYPES type = SKILL_TYPES.PROJECTILE;
		
		public ELEMENTS element;
		protected skill (){}
		
		public abstract void trigger();
	}
}
