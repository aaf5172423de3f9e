/*
 * Pays a fixed gold amount into the main player's inventory, whose Gold setter saves the new total
 * through GOD.saveGP.
 */
using RPGBox;
using RPGBox.Storage;

namespace RPGBox.Quests
{
	public class QuestRewardGold : QuestReward
	{	public int gold;
		public RPGBox.Quests.REWARD_TYPE rewardType = RPGBox.Quests.REWARD_TYPE.GOLD;
		
		public QuestRewardGold()
		{
		}
		
		public override void give(int owner)
		{	GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold +=gold;
		}
	}
}
