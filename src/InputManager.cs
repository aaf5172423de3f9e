using System;
using UnityEngine;
using AdvancedInspector;
using Object = UnityEngine.Object;

///<summary> 
///Connects all keybind calls into one method. Each key has an act that
///the key should preform when interacted with.
///Add new keys here.
///</summary> 
[Serializable]
[AdvancedInspector(InspectDefaultItems = true)]
public class InputManager : MonoBehaviour
{
    // All valid keys enumerator
    private string[] ValidKeyPresses =
    {
        "Options", "Left", "Right", "Up", "Down", "Jump", "Walk", "Sit",
        "Inventory", "Interact", "Warp Menu", "Customize", "Flash Mail",
         "Stats" ,"FriendsList", "Map", "Get Position", "Rotate Left", "Rotate Right", 
         "Rotate Up", "Rotate Down", "Primary Attack", "Secondary Attack", "Toggle HUD",
         "Screenshot", "Target Enemy", "Cycle Left", "Cycle Right", "Roll", "Debug", "HUD"
    };

    [Serializable]
    public class KeyNotifierDictionary : UDictionary<string, KeyData>
    { }

    public KeyNotifierDictionary KeyNotifications = new KeyNotifierDictionary();

    // Initialize dictionary
    private void Awake()
    {
        // Only add bindings if we don't have the 
        // bindings already
        if (KeyNotifications.ContainsKey("Up"))
            return; 

        // Each name in ValidKeyPresses gets one entry; adding a duplicate name would throw here.
        foreach (string key in ValidKeyPresses)
        {
            KeyNotifications.Add(key, new KeyData());
        }
    }

    private void Update()
    {
        // Skips all key bindings, including numeric spell casts, while the player is typing text.
        if (centralGUI.isTyping)
            return;

        foreach (string key in ValidKeyPresses)
        {
            // Check if the key has an action bound, then trigger it according to its state
            if (KeyNotifications[key].KeyAction != null)
            {
                if (KeyNotifications[key].State == KeyState.Click)
                {
                    // Click fires every frame the key is held, not once per press.
                    if (cInput.GetKey(key))
                    {
                        KeyNotifications[key].KeyAction();
                    }
                }
                else if (KeyNotifications[key].State == KeyState.Down)
                {
                    if (cInput.GetKeyDown(key))
                    {
                        KeyNotifications[key].KeyAction();
                    }
                }
                else if (KeyNotifications[key].State == KeyState.Up)
                {
                    if (cInput.GetKeyUp(key))
                    {
                        KeyNotifications[key].KeyAction();
                    }
                }
            }
        }

        // Check if player attempted to call a spell action
        // with a key from 1-9
        if (numericKeyHelper.didPressNumericKey())
        {
            // Numeric spell keys go straight to systemGod on this object and skip the binding
            // table.
            gameObject.GetComponent<systemGod>().CastSpell();
        }
    }

    /// <summary>
    /// Adds a key with the corresponding action to the dictionary
    /// All actions that need to be called through a key need to be added here.
    /// </summary>
    /// <param name="key">the key value represented by ValidKeyPresses[]</param>
    /// <param name="action">the action to preform</param>
    /// <param name="state">how the key will be treated (click, or "hold down")</param>
    public void Add(string key, Action action, KeyState state = KeyState.Click)
    {
        // Actions stack on the key, but State is overwritten, so the last binding decides the
        // trigger for all of them.
        KeyNotifications[key].KeyAction += action;
        KeyNotifications[key].State = state;
    }

    /// <summary>
    /// Removes a bind from the dictionary
    /// </summary>
    /// <param name="key">key to remove</param>
    /// <param name="action">method to remove</param>
    public void Remove(string key, Action action)
    {
        // Leaves State as it was; a name not in the table throws.
        KeyNotifications[key].KeyAction -= action;
    }

    /// <summary>
    /// Generalized key data, holds an action to preform and the key state (to trigger on). 
    /// Data is used in the dictionary and a lil easier to read when looking through the inspector.
    /// </summary>
    [Serializable]
    public class KeyData
    {
        public Action KeyAction;
        public KeyState State;
    }
}
