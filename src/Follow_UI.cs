/*
 * Draws two fixed text labels through immediate-mode GUI every frame.
 */
using UnityEngine;

public class Follow_UI : MonoBehaviour {
	
	private void OnGUI () {
		GUILayout.Label("Bear revenge!!");
		GUILayout.Label("Basic follow script, with randomized animator.speed to unsync followers");
	}
	
}
