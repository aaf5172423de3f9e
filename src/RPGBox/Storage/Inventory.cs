/*
 * Keeps a being's bag as a fixed list of slots, where an empty Item marks a free slot, plus an
 * array of equipment slots indexed by attach slot. Adding first stacks onto a matching stackable
 * entry, or else fills the first free slot with a copy and works out armour or weapon stats.
 * Equipping runs the item's use action and puts a copy in its slot. Removing an attached item runs
 * its use action again and clears that slot.
 */
using System.Collections.Generic;
using UnityEngine;
using RPGBox;
using RPGBox.Items;
using System.Xml.Serialization;
using System;
namespace RPGBox.Storage
{
	[System.Serializable]
	public class Inventory 
	{	private const int DefaultSize = 100;
		private const int DefaultWeight = 100;
		public const int DefaultEquipmentSlots = 12;
		
		[SerializeField]
		private int gold = 0; 
		
		/// <summary>
		/// The slot count never changes after construction; removal writes an empty Item in place,
		/// so positions stay stable.
		/// </summary>
		public List<Item> Items = new List<Item>(DefaultSize); 
		public  int Size = DefaultSize;
		public  int Weight = DefaultWeight;
		
		[SerializeField]
		private Item[] Equipped = new Item[DefaultEquipmentSlots];
		
		/// <summary>
		/// Every bag and equipment slot starts as an empty Item, so Add finds room and the
		/// slot lookups never meet null.
		/// </summary>
		public Inventory()
		{	for(int i = 0; i < DefaultSize; i++)
			{	Items.Add(new Item());
			}
			for(int i = 0; i < Equipped.Length; i++)
			{	Equipped[i] = new Item();
			}
		}
		
		
		public int Gold
		{	get
			{	return gold;
			}
			// Every assignment, including += from quest rewards, calls GOD.saveGP straight after
			// storing the value.
			set
			{	gold = value;
				GOD.saveGP();
			}
		}
		
        /// <summary>
        /// Copies the item into its slot and runs its use action only when that slot is empty; the
        /// bag is not touched.
        /// </summary>
        public void AddEquip(Item _item) 
		{	if(Equipped[(int)_item.equipmentSlot].Empty())
			{	Equipped[(int)_item.equipmentSlot] = new Item(_item);
            	Equipped[(int)_item.equipmentSlot].use[Equipped[(int)_item.equipmentSlot].type]();
			}
		}
		
		/// <summary>
		/// The use action runs on a copy, which non-consumables keep in their slot, then one
		/// unit is taken from the bag.
		/// </summary>
		public void Equip(int pos)
		{	Item equipping = new Item(Items[pos]);
			equipping.use[ equipping.type]();
			
			// Consumables are used up without taking a slot. Anything else overwrites its slot, so
			// a previous occupant is replaced without going back to the bag.
			if(Items[pos].type != RPGBox.Items.ITEMTYPE.CONSUMABLE)
			{	Equipped[(int)Items[pos].equipmentSlot] = equipping;	
			}
			
			Remove(pos,1);
		}
		
		/// <summary>
		/// pos is an equipment slot index. Weapons and armour are despawned before their use action
		/// toggles them off, and the item then returns to the bag. With no room in the bag it
		/// stays equipped.
		/// </summary>
		public void Dequip(int pos)
		{	if(IsFull(Equipped[pos].name))
			{	return;
			}
			// An empty slot skips both despawning and the use action but still reaches the Add and
			// reset below.
			if(!Equipped[pos].Empty())
			{	if(Equipped[pos].type == RPGBox.Items.ITEMTYPE.WEAPON || Equipped[pos].type == RPGBox.Items.ITEMTYPE.ARMOR)
				{	GOD.systemHolder.DespawnWeapon(Equipped[pos]);	
				}
			}
			if(!Equipped[pos].Empty())
			{	Equipped[pos].use[Equipped[pos].type]();	
			}
			// Add either bumps a stackable entry by one or stores a copy, so resetting the slot
			// next leaves the bag entry intact.
			Add(Equipped[pos]);
			Equipped[pos] = new Item();
		}
		
		/// <summary>
		/// Does for every slot what Dequip does for one, including adding empty slots back to the
		/// bag; an item with no room in the bag stays equipped.
		/// </summary>
		public void DequipAll()
		{
			// IsFull is checked slot by slot, so earlier slots can fill the bag and leave later
			// ones equipped.
			for(int i = 0; i < Equipped.Length; i++)
			{	if(IsFull(Equipped[i].name))
				{	continue;
				}
				if(!Equipped[i].Empty())
				{	if( Equipped[i].type == RPGBox.Items.ITEMTYPE.WEAPON || Equipped[i].type == RPGBox.Items.ITEMTYPE.ARMOR)
					{	GOD.systemHolder.DespawnWeapon(Equipped[i]);	
					}
				}
				if(!Equipped[i].Empty())
				{	Equipped[i].use[Equipped[i].type]();
				}
				Add(Equipped[i]);
				Equipped[i] = new Item();	
			}
		}
		
		/// <summary>
		/// Sums size over occupied slots only and ignores amount, so a stack of 10 counts once.
		/// </summary>
		public int GetSize()
		{	int result = 0;
			for(int i = 0; i < Items.Count; i++)
			{	if(!Items[i].Empty())
				{	result += Items[i].size;
				}
			}
			return result;
		}
		
		public bool Contains(string name)
		{
			for(int i = 0; i < Items.Count; i++)
			{	if(Items[i].name == name)
				{	return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the live slot object, so changing its amount writes straight into the bag; a
		/// miss returns a fresh empty Item instead of null.
		/// </summary>
		public Item Find(string name)
		{
			for(int i = 0; i < Items.Count; i++)
			{	if(Items[i].name == name)
				{	return Items[i];
				}
			}
			return new Item();
		}
		public Item FindEquip(ATTACH_SLOT aSlot)
		{
			if(!Equipped[(int)aSlot].Empty())
			{	return Equipped [ (int)aSlot];
			}
			
			return Equipped[(int)aSlot];
		}
		
		/// <summary>
		/// Returns a copy of the first non-empty weapon in slot order, or null when none is
		/// equipped.
		/// </summary>
		public Item GetEquippedWeapon()
		{
			for( int i = 0; i < Equipped.Length; i++)
			{	if(Equipped[i].type == ITEMTYPE.WEAPON && !Equipped[i].Empty())
				{	return new Item(Equipped[i]);
				}
			}
			return null;
		}
		
		/// <summary>
		/// A bag match returns 0 or more. A match found only in equipment slot i returns -(i+2), so
		/// slot 0 gives -2 and slot 3 gives -5, which keeps -1 for not found.
		/// </summary>
		public int FindPos(string _name)
		{	for(int i =0; i < Items.Count; i++)
			{	if(Items[i].name == _name)
				{	return i;	
				}
			}
			for(int i =0; i < Equipped.Length; i++)
			{	if(Equipped[i].name == _name)
				{	return 0-i-2;	
				}
			}
			
			return -1;
		}
		public int FindPos(string _name, int blessing, RARITY rarity)
		{	for(int i =0; i < Items.Count; i++)
			{	if(Items[i].name == _name && Items[i].blessing == blessing && Items[i].rarity == rarity)
				{	return i;	
				}
			}
			return -1;
		}
		
		/// <summary>
		/// A stackable match gains exactly one, whatever _item.amount is. Otherwise the first empty
		/// slot gets a copy, and false means no match and no room.
		/// </summary>
		public bool Add(Item _item)
		{	
			for(int i = 0; i < Items.Count; i++)
			{	if(Items[i].name == _item.name && Items[i].stacks == true)
				{	Items[i].amount++;
					return true;
				}
			}
			for(int i =0; i< Items.Count; i++)
			{	if(Items[i].Empty())
				{	Items[i] = new Item(_item);
					if(Items[i].type == ITEMTYPE.ARMOR)
					{	Items[i].CalculateArmorStats();
					}
					else if(Items[i].type == ITEMTYPE.WEAPON)
					{	Items[i].CalculateWeaponStats();
					}
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Stacks addAmount onto a stackable match, or else builds from the ITEMLIST template into
		/// a free slot. An unknown name or a full bag returns false.
		/// </summary>
		public bool Add(string itemName, int addAmount)
		{
			for(int i = 0; i < Items.Count; i++)
			{	if(Items[i].name == itemName && Items[i].stacks == true)
				{	Items[i].amount+=addAmount;
					return true;
				}
			}
			for(int i =0; i< Items.Count; i++)
			{	if(Items[i].Empty())
				{	Item item = ITEMLIST.GetItem(itemName);
					if(!item.Empty())
					{	Items[i] = new Item(item);
						Items[i].amount = addAmount;
						if(Items[i].type == ITEMTYPE.ARMOR)
						{	Items[i].CalculateArmorStats();
						}
						else if(Items[i].type == ITEMTYPE.WEAPON)
						{	Items[i].CalculateWeaponStats();
						}
						return true;
					}
				}
			}			
			return false;
		}
		
		/// <summary>
		/// A stack must also match blessing and rarity, and a new entry is given both before its
		/// stats are calculated.
		/// </summary>
		public bool Add(string itemName, int addAmount, int blessing, RARITY rarity = RARITY.COMMON)
		{
			for(int i = 0; i < Items.Count; i++)
			{	if(Items[i].name == itemName && Items[i].blessing == blessing && Items[i].rarity == rarity && Items[i].stacks == true)
				{	Items[i].amount += addAmount;
					return true;
				}
			}
			for(int i =0; i< Items.Count; i++)
			{	if(Items[i].Empty())
				{	Item item = ITEMLIST.GetItem( itemName );
					if(!item.Empty())
					{	Items[i] = new Item(item);
						Items[i].amount = addAmount;
						Items[i].blessing = blessing;
						Items[i].rarity = rarity;
						if(Items[i].type == ITEMTYPE.ARMOR)
						{	Items[i].CalculateArmorStats();
						}
						else if(Items[i].type == ITEMTYPE.WEAPON)
						{	Items[i].CalculateWeaponStats();
						}
						return true;
					}
				}
			}			
			return false;
		}
		
		public int AddPos(string itemName, int addAmount = 1)
		{
			for(int i = 0; i < Items.Count; i++)
			{	if(Items[i].name == itemName && Items[i].stacks == true)
				{	Items[i].amount += addAmount;
					return i;
				}
			}
			for(int i =0; i< Items.Count; i++)
			{	if(Items[i].Empty())
				{	Item item = RPGBox.Items.ITEMLIST.GetItem(itemName);
					if(!item.Empty())
					{	Items[i] = new Item(item);
						Items[i].amount = addAmount;
						if(Items[i].type == ITEMTYPE.ARMOR)
						{	Items[i].CalculateArmorStats();
						}
						else if(Items[i].type == ITEMTYPE.WEAPON)
						{	Items[i].CalculateWeaponStats();
						}
						return i;
					}
				}
			}			
			return -1;
		}
		
		/// <summary>
		/// An attached item has its use action run again and its equipment slot cleared before the
		/// bag slot is emptied.
		/// </summary>
		public void Remove(int pos)
		{	if(Items[pos].isAttached)
			{	Items[pos].use[Items[pos].type]();
				Equipped[ (int)Items[pos].equipmentSlot] = new Item();
			}
			Items[pos] = new Item();
		}
		
		public bool Remove(string tName)
		{
			for(int i =0; i < Items.Count; i++)
			{	if( Items[i].name == tName)
				{	if(Items[i].isAttached)
					{	Items[i].use[Items[i].type]();
						Equipped[ (int)Items[i].equipmentSlot] = new Item();
					}
					Items[i] = new Item();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Asking for at least the held amount empties the slot, so 5 of 3 clears it; a smaller
		/// request subtracts, so 2 of 5 leaves 3.
		/// </summary>
		public bool Remove(int pos, int removeAmount)
		{
			if(Items[pos].amount <= removeAmount)
			{	if(Items[pos].isAttached)
				{	Items[pos].use[Items[pos].type]();
					Equipped[ (int)Items[pos].equipmentSlot] = new Item();
				}
				Items[pos] = new Item();
				return true;
			}
			else if(Items[pos].amount > removeAmount)
			{	Items[pos].amount-= removeAmount;	
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Acts on the first slot named tName, emptying or subtracting as the positional overload
		/// does; it returns false only when no slot has that name.
		/// </summary>
		public bool Remove(string tName, int removeAmount)
		{
			for(int i =0; i < Items.Count; i++)
			{	if( Items[i].name == tName && Items[i].amount <= removeAmount)
				{	if(Items[i].isAttached)
					{	Items[i].use[Items[i].type]();
						Equipped[ (int)Items[i].equipmentSlot] = new Item();
					}
					Items[i] = new Item();
					return true;
				}
				else if( Items[i].name == tName && Items[i].amount > removeAmount)
				{	Items[i].amount -= removeAmount;
					return true;
				}
			}
			return false;
		}
		
		public bool Remove( string tName, int blessing, RARITY rarity)
		{	for(int i =0; i < Items.Count; i++)
			{	if( Items[i].name == tName && Items[i].blessing == blessing && Items[i].rarity == rarity)
				{	if(Items[i].isAttached)
					{	Items[i].use[Items[i].type]();
						Equipped[ (int)Items[i].equipmentSlot] = new Item();
					}
					Items[i] = new Item();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Full means no empty slot, even when a stackable entry could still grow.
		/// </summary>
		public bool IsFull()
		{	for( int i = 0; i< Items.Count; i++)
			{	if(Items[i].Empty())
				{	return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Not full if any slot is empty or a stackable entry of that name can grow; &amp;&amp;
		/// binds tighter than ||.
		/// </summary>
		public bool IsFull(string itemName)
		{	for( int i = 0; i< Items.Count; i++)
			{	if(Items[i].Empty() || Items[i].name == itemName && Items[i].stacks == true)
				{	return false;
				}
			}
			return true;
		}
		public bool IsWeaponEquipped()
		{ 	return !Equipped[  (int)ATTACH_SLOT.RIGHT_HAND].Empty() || !Equipped[ (int)ATTACH_SLOT.LEFT_HAND].Empty();
		}
		
	}
}
