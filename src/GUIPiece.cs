/*
 * Describes one immediate-mode GUI element (a button, label, text field or password field) and
 * draws it each time makeElement is called during an OnGUI pass. The constructors and setGUIPiece
 * overloads set the element's type and callbacks. For buttons and labels they also size the rect
 * from the texture divided by sizeDivision, unless holdDimensions is set. A button runs doThis on
 * a left click and rightClick on a right click, tints grey for 0.2 seconds as feedback, and writes
 * its buttonNumber to the shared static activeButton. Text and password fields write their edits
 * back into text on every call.
 */
using UnityEngine;

[System.Serializable]
public class GUIPiece
{
	public Texture2D myGUITexture;
	public string TextureName = " ";
	/// <summary>
	/// The initializer gives a 16x16 rect at the origin. The parameterless constructor zeroes it,
	/// and text-field constructors keep 16x16 because they skip the texture-based sizing.
	/// </summary>
	public Rect myTextureRect = new Rect(0,0,16,16);
	public guiType myType;
	public EventDelegate doThis;
	public EventDelegate rightClick;
	public EventDelegate onHover;
	/// <summary>
	/// Time of the last click or hover. makeElement returns the tint to white once more than 0.2
	/// seconds have passed since then.
	/// </summary>
	private float curTime = 0f;
	public string text = "default";
	
	public bool holdDimensions;
	
	/// <summary>
	/// Tint written to the global GUI.color before drawing, so it also applies to anything drawn
	/// after this element in the same GUI pass.
	/// </summary>
	private Color defaultColor = Color.white;
	
	/// <summary>
	/// Integer divisor for the texture size; with integer division, a texture 65 pixels wide
	/// divided by 2 gives 32.
	/// </summary>
	private int sizeDivision = 1;
	
	private int buttonNumber = 0;
	
	/// <summary>
	/// Static, so every piece shares it; it holds the buttonNumber of whichever button was clicked
	/// last.
	/// </summary>
	public static int activeButton = 0;
	
	public GUIPiece()
	{
		TextureName = " ";
		myGUITexture = null;
		myTextureRect = new Rect(0f,0f,0f,0f);
		myType = guiType.isLabel;
		defaultColor = Color.white;
		sizeDivision = 1;
		text = "default";
	}
	
	/// <summary>
	/// Buttons and labels take the texture's full pixel size, so a 64x32 texture gives a 64x32 rect
	/// at the origin. Text and password fields keep the 16x16 initializer size.
	/// </summary>
	public GUIPiece(guiType _myType, Texture2D _myGUITexture, EventDelegate _doThis)
	{
		myType = _myType;
		doThis = _doThis;
		myGUITexture = _myGUITexture;

		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width;
			myTextureRect.height = myGUITexture.height;
		}
	}
	
	/// <summary>
	/// Same as the three-argument constructor but scales the rect down: a 100x50 texture with
	/// division 3 gives a 33x16 rect.
	/// </summary>
	public GUIPiece(guiType _myType, Texture2D _myGUITexture, EventDelegate _doThis, int _sizeDivision)
	{
		myType = _myType;
		doThis = _doThis;
		myGUITexture = _myGUITexture;
		sizeDivision = _sizeDivision;
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width/sizeDivision;
			myTextureRect.height = myGUITexture.height/sizeDivision;
		}
	}
	
	/// <summary>
	/// Must run inside OnGUI since it draws with GUI calls at the fixed rect. Fields return the
	/// edited text, which is stored back on each call so typing persists across frames.
	/// </summary>
	public void makeElement()
	{
		GUI.color = defaultColor;
		if(myType == guiType.isButton)
		{
			if(myGUITexture != null)
			{
				if(GUI.Button(myTextureRect,myGUITexture))
				{
					// Records which button fired and tints it grey; curTime below starts the 0.2
					// second window before the tint reverts.
					activeButton = this.buttonNumber;
					defaultColor = Color.grey;
					// Button 0 is the left mouse button and 1 the right; a right click does
					// nothing when no rightClick delegate is set.
					if(Event.current.button == 0)
						doThis.Execute();
					else if(Event.current.button == 1 && rightClick != null)
						rightClick.Execute();
					curTime = Time.time;
				}
				else if((Time.time - curTime) > 0.2f)
					defaultColor = Color.white;
				
			}
			else
			{
				if(GUI.Button(myTextureRect,text))
				{
					activeButton = this.buttonNumber;
					defaultColor = Color.grey;
					if(Event.current.button == 0)
						doThis.Execute();
					else if(Event.current.button == 1 && rightClick != null)
						rightClick.Execute();
					curTime = Time.time;
				}
				else if((Time.time - curTime) > 0.2f)
					defaultColor = Color.white;
			}
					
		}
		else if(myType == guiType.isLabel)
		{
			if(myGUITexture != null)
				GUI.Label(myTextureRect, myGUITexture);
			else
				GUI.Label(myTextureRect, text);
		}
		
		else if(myType == guiType.isPasswordField)
		{
			// The mask character is '*', taken from a one-character string, and input is capped at
			// 25 characters.
			text = GUI.PasswordField(myTextureRect, text, "*"[0], 25);
		}
						
		else
		{
			// Any type not handled above, such as isTextField, is drawn as a plain text field.
			text = GUI.TextField(myTextureRect, text);	
		}
	}
	
	/// <summary>
	/// Styled variant: buttons are laid out with GUILayout inside an area at the rect, so the given
	/// style is used at the rect's exact width and height. It adds a hover tint, and for text
	/// buttons an onHover callback.
	/// </summary>
	public void makeElement(GUIStyle _loginStyle)
	{
		GUI.color = defaultColor;
		if(myType == guiType.isButton)
		{
			if(myGUITexture != null)
			{
				GUILayout.BeginArea(myTextureRect);
				if(GUILayout.Button(myGUITexture, _loginStyle, GUILayout.Width(myTextureRect.width), GUILayout.Height(myTextureRect.height)))
				{
					activeButton = this.buttonNumber;
					defaultColor = Color.grey;
					if(Event.current.button == 0)
						doThis.Execute();
					else if(Event.current.button == 1 && rightClick != null)
						rightClick.Execute();
					curTime = Time.time;
				}
				// GetLastRect returns a valid rect only during the Repaint event, so the hover
				// test runs only then.
				if(Event.current.type == EventType.Repaint)
				{
					Rect lastRect = GUILayoutUtility.GetLastRect();
					if(lastRect.Contains(Event.current.mousePosition))
					{
						// Hovering sets a lighter grey and refreshes curTime on each repaint, so
						// the tint stays until the mouse has been away for 0.2 seconds.
						defaultColor = new Color(0.7f, 0.7f, 0.7f);
						curTime = Time.time;
					}
				}
				if((Time.time - curTime) > 0.2f)
					defaultColor = Color.white;
				GUILayout.EndArea();
			}
			else
			{
				GUILayout.BeginArea(myTextureRect);
				
				if(GUILayout.Button(text, _loginStyle, GUILayout.Width(myTextureRect.width), GUILayout.Height(myTextureRect.height)))
				{
					activeButton = this.buttonNumber;
					defaultColor = Color.grey;
					if(Event.current.button == 0)
					{
						// Text buttons allow a null left-click action.
						if(doThis != null)
							doThis.Execute();
					}
					else if(Event.current.button == 1 && rightClick != null)
						rightClick.Execute();
					curTime = Time.time;
				}
				if(Event.current.type == EventType.Repaint)
				{
					Rect lastRect = GUILayoutUtility.GetLastRect();
					if(lastRect.Contains(Event.current.mousePosition))
					{
						// Runs on every repaint while the mouse is over the button, not once per
						// entry.
						if(onHover != null)
							onHover.Execute();
						defaultColor = new Color(0.7f, 0.7f, 0.7f);
						curTime = Time.time;
					}
				}
				if((Time.time - curTime) > 0.2f)
					defaultColor = Color.white;
				
				GUILayout.EndArea();
					
			}
		}
		else if(myType == guiType.isLabel)
		{
			if(myGUITexture != null)
				GUI.Label(myTextureRect, myGUITexture, _loginStyle);
			else
				GUI.Label(myTextureRect, text, _loginStyle);
		}
		
		else if(myType == guiType.isPasswordField)
		{
			text = GUI.PasswordField(myTextureRect, text, '*', 25, _loginStyle);
		}
						
		else
		{
			text = GUI.TextField(myTextureRect, text, _loginStyle);	
		}
	}

	/// <summary>
	/// Resizes from the texture already assigned to myGUITexture and keeps the current
	/// holdDimensions.
	/// </summary>
	public void setGUIPiece(guiType _myType, EventDelegate _doThis)
	{
		myType = _myType;
		doThis = _doThis;
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width;
			myTextureRect.height = myGUITexture.height;
		}
	}
	
	public void setGUIPiece(guiType _myType, EventDelegate _doThis, int _sizeDivision)
	{
		myType = _myType;
		doThis = _doThis;
		sizeDivision = _sizeDivision;
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width/sizeDivision;
			myTextureRect.height = myGUITexture.height/sizeDivision;
		}
	}
	
	public void setGUIPiece(guiType _myType, EventDelegate _doThis, int _sizeDivision, bool _holdDimensions)
	{
		myType = _myType;
		doThis = _doThis;
		// holdDimensions is stored before the check, so passing true keeps the existing rect size.
		holdDimensions = _holdDimensions;
		sizeDivision = _sizeDivision;
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width/sizeDivision;
			myTextureRect.height = myGUITexture.height/sizeDivision;
		}
	}
	
	public void setGUIPiece(guiType _myType, EventDelegate _doThis, int _sizeDivision, bool _holdDimensions, int _buttonNumber)
	{
		myType = _myType;
		doThis = _doThis;
		holdDimensions = _holdDimensions;
		buttonNumber = _buttonNumber;
		sizeDivision = _sizeDivision;
		// In this overload a division of 0 skips the resize and leaves the rect unchanged.
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions && _sizeDivision != 0)
		{
			myTextureRect.width = myGUITexture.width/sizeDivision;
			myTextureRect.height = myGUITexture.height/sizeDivision;
		}
	}
	
	public void setGUIPiece(guiType _myType, EventDelegate _doThis, EventDelegate _rightClick, int _sizeDivision, bool _holdDimensions, int _buttonNumber)
	{
		myType = _myType;
		doThis = _doThis;
		rightClick = _rightClick;
		holdDimensions = _holdDimensions;
		buttonNumber = _buttonNumber;
		sizeDivision = _sizeDivision;
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width/sizeDivision;
			myTextureRect.height = myGUITexture.height/sizeDivision;
		}
	}
	
	/// <summary>
	/// Also stores onHover, which only the styled makeElement calls, and only for text buttons.
	/// </summary>
	public void setGUIPiece(guiType _myType, EventDelegate _doThis, EventDelegate _rightClick, EventDelegate _onHover, int _sizeDivision, bool _holdDimensions, int _buttonNumber)
	{
		myType = _myType;
		doThis = _doThis;
		onHover = _onHover;
		rightClick = _rightClick;
		holdDimensions = _holdDimensions;
		buttonNumber = _buttonNumber;
		sizeDivision = _sizeDivision;
		if(_myType != guiType.isTextField && _myType != guiType.isPasswordField && !holdDimensions)
		{
			myTextureRect.width = myGUITexture.width/sizeDivision;
			myTextureRect.height = myGUITexture.height/sizeDivision;
		}
	}
}
