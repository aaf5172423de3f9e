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
		/// owner is the quest owner's index; the quest is in the main player's log, so the main player
		/// is paid (SYSTEM.AllBeings is never filled).
		/// </summary>
		public override void give(int owner)
		{	GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Exp += exp;
		}
	}
}
