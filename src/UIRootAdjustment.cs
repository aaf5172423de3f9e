using UnityEngine;

/// <summary>
/// UIRootAdjustment script
/// </summary>

[RequireComponent(typeof(UIRoot))]
public class UIRootAdjustment : MonoBehaviour {
	private UIRoot mRoot;
	// height is fixed in landscape mode. if you want change this edit it.
	public int targetHeight = 720;
	void Awake () 
	{
		//cache UIRoot component
		mRoot = GetComponent<UIRoot>();
	}
	
	/// <summary>
	/// This runs every frame so that rotation or resize updates the UI scale.
	/// </summary>
	void Update () 
	{
		// landscape check.
		if(Screen.width > Screen.height){ // landscape
			// Screens that are square count as portrait.
			mRoot.manualHeight = targetHeight;
		}
		else{ // portrait
		//  target Height / (width / height) ex) return 720 / (1600/ 900);
			mRoot.manualHeight = Mathf.RoundToInt(targetHeight * ((float)Screen.height/(float)Screen.width));
		}
	}
}
