/*
 * Marks a quest requirement complete once an object tagged activation has a matching
 * activationName and reports that it is activated.
 */
using UnityEngine;

namespace RPGBox.Quests
{
    public class ActivationQuestRequirement : QuestRequirement
    {
        public string itemName;

        public ActivationQuestRequirement()
        {
            type = REQUIREMENT_TYPE.ACTIVATION;
        }
    

        /// <summary>
        /// Only ever sets complete to true. Each object tagged activation needs a questActivate
        /// component, because the component is read with no null check.
        /// </summary>
        public override void isComplete()
        {
            GameObject[] activations = GameObject.FindGameObjectsWithTag("activation");

            for (int i = 0; i < activations.Length; i++)
            {
                if (activations[i].GetComponent<questActivate>().activationName == itemName && activations[i].GetComponent<questActivate>().isActivated)
                {
                    complete = true;
                }
            }
        }
    }
}
