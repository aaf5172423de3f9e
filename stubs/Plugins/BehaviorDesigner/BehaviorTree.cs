// Stand-in for Behavior Designer's BehaviorTree: the component src switches with EnableBehavior/DisableBehavior
// (its tasks are not part of src, so there is nothing to run).
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        /// <summary>Start the tree again once it completes.</summary>
        public bool RestartWhenComplete;

        public void EnableBehavior() { }

        public void DisableBehavior() { }
    }
}
