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
		/// b indexes SYSTEM.AllBeings; the perk is activated by name within the given tree.
		/// </summary>
		public override void give(int b)
		{
			SYSTEM.AllBeings[b].Perks.forceActivatePerk(perk, tree);
		}
	}
}
