// Stand-in for RootMotion Final IK's FullBodyBipedIK and GrounderFBBIK: components that are switched on and off (no IK solving without an animated skeleton).
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FullBodyBipedIK : MonoBehaviour
    {
        /// <summary>Turns the IK component off.</summary>
        public void Disable() { enabled = false; }
    }

    public class GrounderFBBIK : MonoBehaviour
    {
    }
}
