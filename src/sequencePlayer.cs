/*
 * Plays the sequence at start and restarts it whenever Space is released.
 */
using UnityEngine;
using WellFired;

public class sequencePlayer : MonoBehaviour {
	public USSequencer mySequence;
	
	void Start () {
		mySequence.Play();
	}
	
	void Update () {
		if(Input.GetKeyUp(KeyCode.Space)){
			mySequence.Stop();
			mySequence.Play();
		}
	}
}
