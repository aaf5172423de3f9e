// Stand-in for Behavior Designer's BehaviorTree: a tree that starts running when enabled and is switched by EnableBehavior/DisableBehavior (its tasks are not part of src).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        /// <summary>Start the tree again once it completes.</summary>
        public bool RestartWhenComplete;

        private bool running = true;

        public void EnableBehavior() { running = true; }

        public void DisableBehavior() { running = false; }
    }
}
