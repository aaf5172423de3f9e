using UnityEngine;
namespace RPGBox.Factions{
	// Faction rating is a double 
	// from -1 = Opposite of alignment
	// to   +1	= In agreement of alignment

[System.Serializable]
	public class faction{
		public string name;
		public double rating;
		public faction(string _name, double _rating){
			this.name = _name;
			this.rating = _rating;
		}
	}
[System.Serializable]
	public class factionRelationship{
		/// <summary>
		/// Every faction starts neutral at 0; Monster and Player overwrite these with ratings
		/// inside -1 to +1.
		/// </summary>
		public faction Human = new faction("Human", 0.0f);
		public faction Monster = new faction("Monster", 0.0f);
		public faction Elf = new faction("Elf", 0.0f);
		public faction GOD = new faction("GOD", 0.0f);
		public faction Beast = new faction("Beast", 0.0f);
	}
}
