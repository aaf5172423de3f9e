/*
 * Gives this object an AudioListener only while it is enabled.
 */
using UnityEngine;

public class AudioAddRemove : MonoBehaviour 
{
	void OnEnable()
	{
		gameObject.AddComponent<AudioListener>();
	}
	public void OnDisable()
	{
		Destroy( GetComponent<AudioListener>());
	}
}
