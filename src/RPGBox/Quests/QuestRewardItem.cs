using RPGBox;
using RPGBox.Storage;
using RPGBox.Beings;

namespace RPGBox.Quests
{
	public class QuestRewardItem : QuestReward
	{	public string item;
		public RPGBox.Quests.REWARD_TYPE rewardType = RPGBox.Quests.REWARD_TYPE.ITEM;
		
		public QuestRewardItem()
		{
		}
		
		/// <summary>
		/// The argument is the quest owner's index; one of the item goes to the main player.
		/// </summary>
		public override void give(int owner)
		{	GOD.mainPlayer.GetComponent<Player>().MyInventory.Add( item, 1);
		}
	}
}
