/*
 * Turns every mesh renderer under this object on or off to match optionGUI.grassOn, acting only on
 * frames where the setting differs from the state last applied.
 */
using UnityEngine;

public class GrassToggle : MonoBehaviour {
	
	/// <summary>
	/// Starts true, so the renderers are left as they are until grassOn is first seen false.
	/// </summary>
	bool IsOn = true;
	
	// Update is called once per frame
	void Update () {
        if (optionGUI.grassOn && !IsOn)
        {
            IsOn = true;
            MeshRenderer[] children = gameObject.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer child in children)
            {
                child.enabled = true;
            }
        } else if (!optionGUI.grassOn && IsOn)
        {
            IsOn = false;
            MeshRenderer[] children = gameObject.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer child in children)
            {
                child.enabled = false;
            }
        }
	}
}
