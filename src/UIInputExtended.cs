using UnityEngine;

/// <summary>
/// UIInput.isSelected check added
/// to work well with centralGUI.
/// </summary>

public class UIInputExtended : UIInput
{
	private bool _isSelected;
	
	/// <summary>
	/// This hides the base member rather than overriding it; only callers using this type update
	/// centralGUI.isTyping.
	/// </summary>
	public bool isSelected
	{
		get {
			return _isSelected;
		}
		set{
			_isSelected = value;
			
			centralGUI.isTyping = value;
		}
	}
}
