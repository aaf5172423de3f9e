/// <summary>
/// Three key states; Click is zero and so is the default value.
/// </summary>
public enum KeyState
{
	Click,Down,Up
}
