using RPGBox;
using RPGBox.Storage;
using System;
using RPGBox.Beings;
namespace RPGBox.Quests
{
	public class QuestRewardPerk : QuestReward
	{	
		public String perk;
		public int tree;
		public RPGBox.Quests.REWARD_TYPE rewardType = RPGBox.Quests.REWARD_TYPE.PERK;
		
		public QuestRewardPerk()
		{
		}
		
		/// <summary>
		/// owner is the quest owner's index; the main player, whose log holds the quest, gets the perk,
		/// activated by name within the given tree.
		/// </summary>
		public override void give(int owner)
		{
			GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Perks.forceActivatePerk(perk, tree);
		}
	}
}
