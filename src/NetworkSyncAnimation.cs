/*
 * Stores animator parameter values by name in a fixed-size table and replays the newest received
 * set onto a local Animator. AnimatorValues holds one named value with its type.
 * FauxAnimatorParameters is a table of these: its setters update an existing entry or claim the
 * first unnamed slot, and its getters return defaults for unknown names. NetworkSyncAnimation
 * pushes each state from NewState onto the front of a 20-entry history, and PlayAnimation copies
 * entry 0 onto the Animator of the same object. The static setters skip the buffer and write
 * straight to the main player's Animator.
 */
using UnityEngine;

[System.Serializable]
public class AnimatorValues
{
    public string name = string.Empty;
    public AnimatorControllerParameterType type = AnimatorControllerParameterType.Bool;
    public bool boolValue;
    public int intValue;
    public float floatValue;
    public AnimatorValues()
    {
    }
    /// <summary>
    /// Each overload stores the value only when _type matches its kind, but always sets type and
    /// name. A mismatched call therefore names the slot and leaves its value at the default.
    /// </summary>
    public void CreateValue(string _name, bool value, AnimatorControllerParameterType _type)
    {
        if (_type == AnimatorControllerParameterType.Bool || _type == AnimatorControllerParameterType.Trigger)
        {
            // Triggers share boolValue with bools.
            boolValue = value;
        }
        type = _type;
        name = _name;
    }
    public void CreateValue(string _name, float value, AnimatorControllerParameterType _type)
    {
        if (_type == AnimatorControllerParameterType.Float)
        {
            floatValue = value;
        }
        type = _type;
        name = _name;
    }
    public void CreateValue(string _name, int value, AnimatorControllerParameterType _type)
    {
        if (_type == AnimatorControllerParameterType.Int)
        {
            intValue = value;
        }
        type = _type;
        name = _name;
    }
}
[System.Serializable]
public class FauxAnimatorParameters
{
    /// <summary>
    /// A fixed capacity, in which entries with an empty name count as free slots.
    /// </summary>
    private AnimatorValues[] parameters;
    public FauxAnimatorParameters()
    {
        // An empty table: every setter finds no slot and does nothing, and the getters return
        // defaults.
        parameters = new AnimatorValues[0];
    }
    public FauxAnimatorParameters(int size)
    {
        // Preallocates size unnamed entries, which is the whole capacity. Setting a new name once
        // every entry is named is silently dropped.
        parameters = new AnimatorValues[size];
        for (int i = 0; i < parameters.Length; i++)
        {
            parameters[i] = new AnimatorValues();
        }
    }

    /// <summary>
    /// Returns the first entry with this name; an unknown name gives false.
    /// </summary>
    public bool GetBool(string name)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name == name) return parameters[i].boolValue;
        }
        return false;
    }
    public float GetFloat(string name)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name == name) return parameters[i].floatValue;
        }
        return 0.0f;
    }
    public int GetInteger(string name)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name == name) return parameters[i].intValue;
        }
        return 0;
    }
    /// <summary>
    /// Two passes: update the entry that already holds this name, or else name the first free slot.
    /// Searching for the name first keeps one name from taking two slots.
    /// </summary>
    public void SetBool(string name, bool value)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && parameters[i].name == name)
            {
                parameters[i].boolValue = value;
                return;
            }
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && string.IsNullOrEmpty(parameters[i].name))
            {
                parameters[i].CreateValue(name, value, AnimatorControllerParameterType.Bool);
                return;
            }
        }
        return;
    }
    public void SetFloat(string name, float value)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && parameters[i].name == name) { parameters[i].floatValue = value; return; }
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && string.IsNullOrEmpty(parameters[i].name)) { parameters[i].CreateValue(name, value, AnimatorControllerParameterType.Float); return; }
        }
        return;
    }
    public void SetInteger(string name, int value)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && parameters[i].name == name) { parameters[i].intValue = value; return; }
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && string.IsNullOrEmpty(parameters[i].name)) { parameters[i].CreateValue(name, value, AnimatorControllerParameterType.Int); return; }
        }
        return;
    }
    /// <summary>
    /// Stored as true in boolValue, and nothing here resets it. PlayAnimation therefore fires the
    /// trigger on every call while this state is the newest.
    /// </summary>
    public void SetTrigger(string name)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && parameters[i].name == name) { parameters[i].boolValue = true; return; }
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i] != null && string.IsNullOrEmpty(parameters[i].name)) { parameters[i].CreateValue(name, true, AnimatorControllerParameterType.Trigger); return; }
        }
        return;
    }
}

public class NetworkSyncAnimation : MonoBehaviour
{
    /// <summary>
    /// Index 0 is newest, and playback reads it. Nothing plays until a state has arrived.
    /// </summary>
    public FauxAnimatorParameters[] BufferedState = new FauxAnimatorParameters[20];
    FauxAnimatorParameters lastStateReceived = new FauxAnimatorParameters();

    public void PlayAnimation()
    {
        // Only objects whose root is tagged "People" replay; all others ignore the buffer.
        if (transform.root.tag == "People")
        {
            FauxAnimatorParameters newState = BufferedState[0];
            Animator anim = GetComponent<Animator>();
            if (newState != null)
            {
                // Loops over the Animator's own parameters. Names in the state that the Animator
                // lacks are ignored, and Animator parameters missing from the state get false or
                // 0.
                for (int i = 0; i < anim.parameters.Length; i++)
                {
                    if (anim.parameters[i].type == AnimatorControllerParameterType.Trigger)
                    {
                        // Fires only when the stored flag is true; a false entry leaves the
                        // Animator trigger alone.
                        if (newState.GetBool(anim.parameters[i].name)) { anim.SetTrigger(anim.parameters[i].name); }
                    }
                    else if (anim.parameters[i].type == AnimatorControllerParameterType.Bool)
                    {
                        anim.SetBool(anim.parameters[i].name, newState.GetBool(anim.parameters[i].name));
                    }
                    else if (anim.parameters[i].type == AnimatorControllerParameterType.Float)
                    {
                        anim.SetFloat(anim.parameters[i].name, newState.GetFloat(anim.parameters[i].name));
                    }
                    else if (anim.parameters[i].type == AnimatorControllerParameterType.Int)
                    {
                        anim.SetInteger(anim.parameters[i].name, newState.GetInteger(anim.parameters[i].name));
                    }
                }
            }
        }
    }

    /// <summary>
    /// These act on the first Animator under GOD.mainPlayer and not on any buffered state.
    /// </summary>
    public static void SetBool(string name, bool value) { GOD.mainPlayer.GetComponentInChildren<Animator>().SetBool(name, value); }
    public static void SetFloat(string name, float value) { GOD.mainPlayer.GetComponentInChildren<Animator>().SetFloat(name, value); }
    public static void SetTrigger(string name) { GOD.mainPlayer.GetComponentInChildren<Animator>().SetTrigger(name); }
    public static void SetInteger(string name, int value) { GOD.mainPlayer.GetComponentInChildren<Animator>().SetInteger(name, value); }

    /// <summary>
    /// Shifts each entry one place toward the end, dropping the one at index 19, then stores
    /// newState at index 0. Only the reference is stored, so later changes to that object show up
    /// in playback.
    /// </summary>
    public void NewState(FauxAnimatorParameters newState)
    {
        lastStateReceived = newState;
        for (int i = BufferedState.Length - 1; i > 0; i--)
        {
            BufferedState[i] = BufferedState[i - 1];
        }
        BufferedState[0] = newState;
    }
}
