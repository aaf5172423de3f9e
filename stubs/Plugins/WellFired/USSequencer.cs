// Stand-in for WellFired uSequencer's USSequencer: a timeline component the scripts start and stop (it has nothing to animate here).
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public void Play() { }

        public void Stop() { }
    }
}
