/*
 * Marks the step complete once the main player stands within 2 units of position; being farther
 * away leaves the flag unchanged.
 */
using RPGBox.Beings;
using System.Xml.Serialization;
using UnityEngine;
namespace RPGBox.Quests
{
	public class GOTOQuestRequirement : QuestRequirement
	{	
		public Vector3 position;
		
		public GOTOQuestRequirement()
		{	type = REQUIREMENT_TYPE.GOTO;
		}
		public override void isComplete()
		{	if( Vector3.Distance(GOD.mainPlayer.transform.position, position) <= 2f)
			{	complete = true;
			}
		}
	}
}
