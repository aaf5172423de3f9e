/*
 * Holds a quest's steps and rewards. checkRequirements re-evaluates every step of an accepted
 * quest. complete pays out every reward only once all steps are done, and the completed flag keeps
 * the payout to a single time.
 */
using System;
using System.Collections.Generic;
using RPGBox.Beings;
using System.Xml.Serialization;
namespace RPGBox.Quests
{ 
	[System.Serializable]
	public class quest
	{	public int id;
		public bool isRepeatable;
		public int currentStep;
		public bool questAccepted;
		public int owner;
		
		public bool completed;
		public int level;
		
		public String name = "The Journey of Default";
		public String description = "A default quest.";
		
		public List<QuestReward> rewards = new List<QuestReward>();
		public List<QuestRequirement> questSteps = new List<QuestRequirement>();
		
		
		
		public quest()
		{
		}
		
		public void checkRequirements()
		{	if(!questAccepted)
			{	return;
			}
			for ( int i = 0; i < questSteps.Count; i++)
			{	questSteps[i].isComplete();
				if(questSteps[i].complete)
				{	currentStep = i+1;
				}
			}
		}
		
		public void complete()
		{	if(completedRequirements() && !completed)
			{	for ( int i = 0; i < rewards.Count; i++)
				{	rewards[i].give(owner);
				}
				completed = true;
			}
		}
		
		public bool completedRequirements()
		{	for ( int i = 0; i < questSteps.Count; i++)
			{	if(!questSteps[i].complete)
				{	return false;
				}
			}
			return true;
		}
	}
}
