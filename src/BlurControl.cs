/*
 * Lets the Up and Down buttons raise or lower this object's material blur value between 0 and 10,
 * and shows it on screen.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour {
	
	private float value;
	
	void Start ()
	{
		value = 0.0f;
		GetComponent<Renderer>().material.SetFloat ("_blurSizeXY", value);
	}
	
	void Update () 
	{
		// Steps 0.01 per frame while held, so the rate follows frame rate; Up wins when both are
		// held.
		if (Input.GetButton ("Up")) {
			value += 0.01f;
			if(value > 10.0f) {
				value = 10.0f;
			}
			GetComponent<Renderer>().material.SetFloat ("_blurSizeXY", value);
			Debug.Log(value);
		} else if(Input.GetButton ("Down")) {
			value = (value - 0.01f) % 10;
			if(value < 0.0f) {
				value = 0.0f;
			}
			GetComponent<Renderer>().material.SetFloat ("_blurSizeXY", value);
		}
	}
	
	
	void OnGUI() {
		GUI.TextArea(new Rect(10, 10, 200, 50), "Press the 'Up' and 'Down' arrows \nto interact with the blur plane\nCurrent value: " + value);
	}
}
