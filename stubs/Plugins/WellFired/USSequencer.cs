// Stand-in for WellFired uSequencer's USSequencer: a timeline component started and stopped by the scripts (nothing is animated).
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        bool playing;

        public void Play() { playing = true; }

        public void Stop() { playing = false; }
    }
}
