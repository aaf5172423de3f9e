/*
 * Looks up items by name in the static AllItems array, which must be assigned first; misses return
 * a new Item or -1.
 */
using UnityEngine;
using RPGBox.Items;

namespace RPGBox.Items{
	public struct ITEMLIST{

		public static Item[] AllItems;
		
		public static Item GetItem(string name){
			for(int i=0; i<AllItems.Length; i++){
				if(AllItems[i].name == name){
					return AllItems[i];
				}
			}
			return new Item();
		}

		public static int GetItemId(string name){
			for(int i=0; i<AllItems.Length; i++){
				if(AllItems[i].name == name){
					return i;
				}
			}
			return -1;
		}
	}
}
