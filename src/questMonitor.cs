/*
 * Each late frame, checks the player's unfinished quests and completes those whose requirements
 * are met, using its own QuestList as the quest store.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using RPGBox.Quests;

[AdvancedInspector(InspectDefaultItems = true)]
public class questMonitor : MonoBehaviour {
	
	int posCount;
	public npcChat[] NPCList;

	public List<quest> QuestList = new List<quest>();
	
	void LateUpdate(){
		if (GOD.mainPlayer){
            if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog == null){return;}
            // Position i of the QuestLog is paired with position i of QuestList, so both lists
            // must hold quests in the same order.
            for (int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog.Count; i++)
            {
				if (!GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].completed)
                {
					QuestList[i].checkRequirements();
                    if (QuestList[i].completedRequirements())
                    {
						QuestList[FindQuest(QuestList[i].name)].complete();
					}
				}
			}
		}
	}
	
	public void OnLevelWasLoaded(int level){
		NPCList = FindObjectsOfType<npcChat>();
	}
	
	public void Copy(questMonitor original){
		// Shares the original's list object rather than copying its quests.
		QuestList = original.QuestList;
		
	}

	public int FindQuest(string questName){
		for (int i = 0; i < QuestList.Count; i++){
			if (QuestList[i].name == questName){
				return i;}
		}
		return -1;
	}
}
