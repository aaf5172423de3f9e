/*
 * Switches an audio mixer snapshot as colliders pass this object's trigger: any collider entering
 * fades toward SnapshotB, and leaving fades back toward SnapshotA.
 */
using RPGBox;

using RPGBox.Items;

using RPGBox.Items.Instances;

using RPGBox.Items.Types;
using UnityEngine;
using UnityEngine.Audio;

public class AudioTransition : MonoBehaviour
{
    /// <summary>
    /// Passed to TransitionTo as the fade time in seconds, so only whole seconds can be set.
    /// </summary>
    public int TimeToReachA;
    public AudioMixerSnapshot SnapshotA;
    public int TimeToReachB;
    public AudioMixerSnapshot SnapshotB;

    public void OnTriggerEnter(Collider e)
    {
        SnapshotB.TransitionTo(TimeToReachB);
    }


    public void OnTriggerExit(Collider e)
    {
        SnapshotA.TransitionTo(TimeToReachA);
    }
}
