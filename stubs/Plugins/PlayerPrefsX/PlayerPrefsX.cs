// Stand-in for the PlayerPrefsX community helper: booleans stored in PlayerPrefs as the ints 1 and 0.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        try { PlayerPrefs.SetInt(name, value ? 1 : 0); }
        catch { return false; }
        return true;
    }

    /// <summary>True only if the int stored under name is 1 (a missing key reads as false).</summary>
    public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;

    /// <summary>The stored value, or defaultValue when name was never saved.</summary>
    public static bool GetBool(string name, bool defaultValue) => PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue;
}
