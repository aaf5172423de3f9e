/*
 * Plays the attached AudioSource when PlaySound is called; the AudioSource's Play restarts a clip
 * that is already playing.
 */
using RPGBox;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Items.Properties;
using RPGBox.Items.Instances;
using RPGBox.Items.Types;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    public void PlaySound()
    {
        AudioSource sound = GetComponent<AudioSource>();
        sound.Play();
    }
}
