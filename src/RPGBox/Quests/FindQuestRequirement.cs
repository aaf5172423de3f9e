/*
 * Marks the step complete once the being at beingID in SYSTEM.AllBeings holds any inventory slot
 * named itemName; this check only ever sets the flag true.
 */
using RPGBox.Beings;
using RPGBox.Items;
using System.Xml.Serialization;
namespace RPGBox.Quests
{
	public class FindQuestRequirement : QuestRequirement
	{
		public int beingID;
		public string itemName = string.Empty;
		
		public FindQuestRequirement()
		{	type = REQUIREMENT_TYPE.FIND;
		}
		public override void isComplete()
		{	isComplete( SYSTEM.AllBeings[beingID]);
		}
		public void isComplete(Being b)
		{
			for (int i = 0; i < b.MyInventory.Items.Count; i++)
			{	if(b.MyInventory.Items[i].name == itemName)
				{	complete = true;
				}
			}
		}
	}
}
