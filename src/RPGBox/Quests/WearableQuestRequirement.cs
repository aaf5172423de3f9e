/*
 * Marks the step complete when the item named itemName in the inventory of the being at beingID is
 * attached.
 */
using RPGBox.Beings;
using System.Xml.Serialization;
using System;
namespace RPGBox.Quests
{
	public class WearableQuestRequirement : QuestRequirement
	{	
		private int beingID;
		
		private String itemName = string.Empty;
		
		public WearableQuestRequirement()
		{
			type = REQUIREMENT_TYPE.WEAR;
		}
		
		public override void isComplete()
		{
			if( SYSTEM.AllBeings[beingID].MyInventory.Find(itemName).isAttached)
			{	complete = true;
			}
		}
	}
}
