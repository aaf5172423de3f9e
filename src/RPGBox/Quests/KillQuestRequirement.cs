using RPGBox.Beings;
using System.Xml.Serialization;
namespace RPGBox.Quests
{
	public class KillQuestRequirement : QuestRequirement
	{	public int killCount;
		public string killBeing;
		public KillQuestRequirement()
		{	type = REQUIREMENT_TYPE.KILL;
		}
		/// <summary>
		/// Done when the kill tally for killBeing reaches killCount, for example 5 of 5; a being
		/// never killed has no tally yet.
		/// </summary>
		public override void isComplete()
		{	if (Being.BeingsKilled.ContainsKey(killBeing) && Being.BeingsKilled[killBeing] >= killCount)
			{	complete = true;
			}
		}
	}
}
