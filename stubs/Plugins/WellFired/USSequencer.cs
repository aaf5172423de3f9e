// Stand-in for WellFired uSequencer's USSequencer: a timeline that runs from 0 to Duration while playing; Stop rewinds it.
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public float Duration = 10f;
        public bool IsPlaying { get; private set; }
        public float RunningTime { get; private set; }

        public void Play() { IsPlaying = true; }

        public void Stop() { IsPlaying = false; RunningTime = 0f; }

        void Update()
        {
            if (!IsPlaying) return;
            RunningTime += Time.deltaTime;
            if (RunningTime >= Duration) { RunningTime = Duration; IsPlaying = false; }
        }
    }
}
