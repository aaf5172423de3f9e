/*
 * Base types for quest steps. A requirement sets complete when isComplete runs; a reward is a
 * Unity component whose give takes an owner number.
 */
using System;
using RPGBox.Items;

namespace RPGBox.Quests
{
    [Serializable]
    public class QuestRequirement
    {
        public string description = string.Empty;
        public REQUIREMENT_TYPE type;

        public bool complete;

        public virtual void isComplete()
        {

        }
    }

    [Serializable]
    public abstract class QuestReward : UnityEngine.MonoBehaviour
    {
        public abstract void give(int owner);
    }
}
