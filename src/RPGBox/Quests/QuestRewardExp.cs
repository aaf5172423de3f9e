using RPGBox;
using RPGBox.Storage;

namespace RPGBox.Quests
{
	public class QuestRewardExp : QuestReward
	{	public RPGBox.Quests.REWARD_TYPE rewardType;
		public int exp;
		
		public QuestRewardExp()
		{
		}
		
		/// <summary>
		/// b is an index into SYSTEM.AllBeings, usually the quest owner.
		/// </summary>
		public override void give(int b)
		{	SYSTEM.AllBeings[b].Exp += exp;
		}
	}
}
