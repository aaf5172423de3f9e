using UnityEngine;

public class Setup : MonoBehaviour {
	
	public GUISkin guiSkin;
	public Color menuColor = new Color(0.09f,0.77f,1f,1.0f);

	void Awake () {
		// cInput must be initialised before any key or axis is set.
		cInput.Init();												//setup the cInput class
		cGUI.cSkin = guiSkin;										//set the initial theme
		cGUI.bgColor = menuColor;									//set the initial background tint color
		cGUI.windowMaxSize = new Vector2(2560,1440);				//max window width and height for dynamic GUI
		
		/*
		///////////////////////////////
		/////////// CONTROLS //////////
		///////////////////////////////
		// Setup an axis named "Horizontal" to mirror the state of two buttons.
		// Setup an axis named "Vertical" to mirror the state of two buttons.
		// Setup an axis named "Mouse X" to mirror the state of three buttons.
		// Setup an axis named "Mouse Y" to mirror the state of three buttons.
		
		// cInput.SetKey(Name, Default Key 1, Default Key 2);
		
		// Default key 2 is optional
		 */
		cInput.SetKey("Options", "Escape");
		cInput.SetKey("Left", "A", "LeftArrow");
		cInput.SetKey("Right", "D", "RightArrow");
		cInput.SetKey("Up", "W", "UpArrow");
		cInput.SetKey("Down", "S", "DownArrow");
		cInput.SetKey("Jump", "Space");
		cInput.SetKey("Walk", "Numlock");
		cInput.SetKey("Sit", "PageDown");
		cInput.SetKey("Inventory", "I");
		// E is also bound to "Cycle Right", so one press reports both actions.
		cInput.SetKey("Interact", "E");
		cInput.SetKey("Warp Menu", "F1");
		cInput.SetKey("Customize", "F2");
		cInput.SetKey("Flash Mail", "F3");
		cInput.SetKey("Screenshot", "F5");
		cInput.SetKey("Debug", "F8");
		cInput.SetKey("Stats", "C");
		cInput.SetKey("FriendsList", "P");
		cInput.SetKey("Map", "M");
		cInput.SetKey("Get Position", "BackQuote");
		/*
		 Configurable Camera Controls
		 */
		cInput.SetKey("Rotate Left", "Mouse Left");
		cInput.SetKey("Rotate Right", "Mouse Right");
		cInput.SetKey("Rotate Up", "Mouse Up");
		cInput.SetKey("Rotate Down", "Mouse Down");
		cInput.SetKey("Primary Attack", "Mouse0");
		cInput.SetKey("Secondary Attack", "LeftControl");
		// Both Alt keys are also used by "HUD" below, so one press reports both.
		cInput.SetKey("Toggle HUD", "LeftAlt", "RightAlt");
		
		/*
		 Target Controls
		 */
		cInput.SetKey("Target Enemy", "Mouse2");
		cInput.SetKey("Cycle Left", "Q");
		cInput.SetKey("Cycle Right", "E");
		
		cInput.SetKey("Roll", "LeftShift", "RightShift");
		cInput.SetKey("HUD", "LeftAlt", "RightAlt");
		
		/*
		 * Axis
		 */
		cInput.SetAxis("Horizontal", "Left", "Right");
		cInput.SetAxis("Vertical", "Up", "Down");
		cInput.SetAxis("Mouse X", "Rotate Left", "Rotate Right");
		cInput.SetAxis("Mouse Y", "Rotate Up", "Rotate Down");
		
		Debug.Log("FINISHED");
	}
}
