/*
 * Shows a box with two buttons that cycle the frog's material through mats, wrapping at either
 * end. Start applies mats[index] with index at its initial 0, so mats needs at least one entry.
 */
using UnityEngine;

public class MaterialChange : MonoBehaviour {

	public Material[] mats;
	public GameObject frog;

	private int index;

	// Use this for initialization
	void Start () {

		frog.GetComponent<Renderer>().material = mats[index];
	
	}
	
	public void OnGUI(){
		GUILayout.BeginArea(new Rect(Screen.width/2 -100,Screen.height - 160,200,50));
		
		GUI.Box(new Rect(10,10,190,40),"");

		GUI.Label(new Rect(62,20,100,20), "Expression" + (index + 1));
		if(GUI.Button(new Rect(15,15,30,30),"<<")){
			
			index -= 1;
			// Going back from the first material wraps to the last, so with 3 materials index goes
			// from 0 to 2.
			if(index < 0){index = mats.Length - 1;}
		frog.GetComponent<Renderer>().material = mats[index];
		}
		if(GUI.Button(new Rect(165,15,30,30),">>")){
			
			index += 1;
			if(index > mats.Length - 1){index = 0;}
			frog.GetComponent<Renderer>().material = mats[index];
		}
		GUILayout.EndArea();
	}
}
