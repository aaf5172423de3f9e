/*
 * Feeds two extra lights from this object's Light, scaling intensity and copying colour. A flag
 * chooses whether the main light or the pair is lit; this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WC_secondDirLight : MonoBehaviour {
	public Light down, angle;
	public float downInt = 0.7f, angleInt = 0.6f;
	public bool enable = true;
	
	void Update () {
		down.intensity = GetComponent<Light>().intensity * downInt;
		angle.intensity = GetComponent<Light>().intensity * angleInt;
		down.color = GetComponent<Light>().color;
		angle.color = GetComponent<Light>().color;
		// When enable is true only the main light shines; when false only the pair does.
		if (enable) {
			down.enabled = false;
			angle.enabled = false;
			GetComponent<Light>().enabled = true;
		}else{
			down.enabled = true;
			angle.enabled = true;
			GetComponent<Light>().enabled = false;
		}
	}
}
