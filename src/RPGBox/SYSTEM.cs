using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using GameLib;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Grid;
using RPGBox.Quests;
using RPGBox.Storage;
using RPGBox.Entities;
namespace RPGBox
{
	public class SYSTEM 
	{	private static double CRAFTING_FAIL_CHANCE = 0;
		public static List<quest> AllQuests { get; set; }
		public static List<entity> AllObjects { get; set; }
		public static List<iActivatable> AllActivateableObjects { get; set; }
		public static List<Being> AllBeings{ get; set; }
		public SYSTEM ()
		{
		}
		
		/// <summary>
		/// Swaps aAmount of aItem from a for bAmount of bItem from b. The receiving side is filled
		/// first, and only then is the giver's stack reduced.
		/// </summary>
		public static void Trade( Being a, ref Item aItem, int aAmount, Being b, ref Item bItem, int bAmount)
		{
			if(a.MyInventory.Find(bItem.name).Empty())
			{	a.MyInventory.Add(bItem);
				// Add places the item as a single unit or adds one to a stack, so the amount is
				// overwritten with the traded quantity.
				a.MyInventory.Items[a.MyInventory.FindPos(bItem.name)].amount = bAmount;
			}
			else
			{	a.MyInventory.Items[a.MyInventory.FindPos(bItem.name)].amount += bAmount;
			}
			
			// Amounts are subtracted without any check, so a stack can fall to zero or below and
			// is not cleared.
			a.MyInventory.Items[a.MyInventory.FindPos(aItem.name)].amount -= aAmount;
			
			if(b.MyInventory.Find(aItem.name).Empty())
			{	b.MyInventory.Add(aItem);
				b.MyInventory.Items[b.MyInventory.FindPos(aItem.name)].amount = aAmount;
			}
			else
			{	b.MyInventory.Items[b.MyInventory.FindPos(aItem.name)].amount += aAmount;
			}
			
			b.MyInventory.Items[b.MyInventory.FindPos(bItem.name)].amount -= bAmount;
		}
		
		/// <summary>
		/// A crafter of at least the required level gets the item once every ingredient is held
		/// in full; only then are they consumed. Otherwise nothing is taken and null is returned.
		/// </summary>
		public static Item Craft( string itemName, int beingID)
		{	if(ITEMLIST.GetItem(itemName).craftingLevelRequirement <= AllBeings[beingID].Level)
			{	
				for ( int i = 0; i < ITEMLIST.GetItem(itemName).craftingRequirements.Count; i++ )
				{	Item held = AllBeings[beingID].MyInventory.Find(ITEMLIST.GetItem(itemName).craftingRequirements[i].name);
					if( held.Empty() || held.amount < ITEMLIST.GetItem(itemName).craftingRequirements[i].amount)
					{	return null;
					}
				}
				for ( int i = 0; i < ITEMLIST.GetItem(itemName).craftingRequirements.Count; i++ )
				{	
					// Each ingredient is a copy from the item list, its amount set to the recipe
					// quantity.
					Item needed = new Item(ITEMLIST.GetItem(ITEMLIST.GetItem(itemName).craftingRequirements[i].name));
					needed.amount = ITEMLIST.GetItem(itemName).craftingRequirements[i].amount;
					Item has = AllBeings[beingID].MyInventory.Find(needed.name);
					
					if( has.Empty())
					{	return null;
					}
					if( has.amount < needed.amount)
					{	return null;
					}
					// An exact match empties the slot.
					if( has.amount == needed.amount)
					{	AllBeings[beingID].MyInventory.Items[AllBeings[beingID].MyInventory.FindPos(needed.name)] = new Item();
					}
					else if( has.amount > needed.amount)
					{	has.amount -= needed.amount;
					}
				}
			}
			else
			{	return null;
			}
			return ITEMLIST.GetItem(itemName);
		}
		
	}
}
