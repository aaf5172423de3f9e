/*
 * Gives each enemySoundEffect value its own AudioSource, created in Start and loaded with the clip
 * at the same index in sound, so the enum's order must match the order of clips in that array.
 */
using UnityEngine;

public enum enemySoundEffect { Hurt1, Hurt2, Hurt3, Attack1, Attack2, Attack3, Death }
[RequireComponent(typeof(AudioSource))]
public class SoundControllerEnemy : MonoBehaviour {

	/// <summary>
	/// Seven slots, one per enum value; they stay null until Start runs, so a Play call made before
	/// then has no source to play.
	/// </summary>
	private AudioSource[] enemySoundEffects = new AudioSource[7];
	public AudioClip[] sound = new AudioClip[7];
	
	private void Start()
	{
		for(int i = 0; i < enemySoundEffects.Length; ++i)
		{
			enemySoundEffects[i] = gameObject.AddComponent<AudioSource>();
			enemySoundEffects[i].clip = sound[i];
		}
	}
	
	public void Play(enemySoundEffect sfxChoice)
	{
		enemySoundEffects[(int)sfxChoice].Play();
	}
	
	public void Play(enemySoundEffect sfxChoice, float volume)
	{
		// Volume, bypass and loop settings stay on the source, so a later call to a shorter
		// overload reuses whatever was last set.
		enemySoundEffects[(int)sfxChoice].volume = volume;
		enemySoundEffects[(int)sfxChoice].Play();
	}
	
	public void Play(enemySoundEffect sfxChoice, float volume, bool bypassEffects)
	{
		enemySoundEffects[(int)sfxChoice].bypassEffects = bypassEffects;
		enemySoundEffects[(int)sfxChoice].volume = volume;
		enemySoundEffects[(int)sfxChoice].Play();
	}
	
	public void Play(enemySoundEffect sfxChoice, float volume, bool bypassEffects, bool loop)
	{
		enemySoundEffects[(int)sfxChoice].loop = loop;
		enemySoundEffects[(int)sfxChoice].bypassEffects = bypassEffects;
		enemySoundEffects[(int)sfxChoice].volume = volume;
		enemySoundEffects[(int)sfxChoice].Play();
	}
	
	public void Stop(enemySoundEffect sfxChoice)
	{
		enemySoundEffects[(int)sfxChoice].Stop();
	}
}
