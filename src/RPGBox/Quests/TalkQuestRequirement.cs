/*
 * Marks the step complete when the main player is within 2 units of an NPC in the quest holder's
 * list whose Name equals beingName, and that NPC's CurrentMessage has reached responseRequirement.
 * An empty beingName skips the check entirely.
 */
using RPGBox.Beings;
using System.Xml.Serialization;
using UnityEngine;

namespace RPGBox.Quests
{
	public class TalkQuestRequirement : QuestRequirement
	{	public int responseRequirement;
		public string beingName = string.Empty;
		
		public TalkQuestRequirement()
		{	type = REQUIREMENT_TYPE.TALK;
		}
		public override void isComplete()
		{	if( beingName != string.Empty)
			{
				for (int i = 0; i < GOD.questHolder.NPCList.Length; i++ )
				{	if( GOD.questHolder.NPCList[i].Name == beingName)
					{	if( Vector3.Distance(GOD.mainPlayer.transform.position, GOD.questHolder.NPCList[i].transform.position) <= 2f)
						{	if( GOD.questHolder.NPCList[i].CurrentMessage >= responseRequirement)
							{	complete = true;
								return;
							}
						}
					}
				}
			}
		}
	}
}
