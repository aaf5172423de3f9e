using UnityEngine;

public class numericKeyHelper : MonoBehaviour
{

	/**
	Returns the number for keypad and numeric keys.
	if numeric 1 is pressed, the function will return 0 so it matches the index of an array
	also returns if "0" is pressed the function return 9
	**/

	public static int lastPressed { get; set; }

	/// <summary>
	/// Key 3 sets lastPressed to 2. With several digits down in one frame, 0 wins, then the lowest
	/// digit. On false, lastPressed keeps its old value.
	/// </summary>
	public static bool didPressNumericKey()
	{
		if (Input.GetKeyDown ("0")) {
						lastPressed = 9;
						return true;
				} else {
						//1-9 if loop
						for(int i = 1; i < 10; i++)
						{
								if(Input.GetKeyDown(i.ToString()))
								{
										lastPressed = i-1;
										return true;
								}
						}
						return false;
				}

	}
}
