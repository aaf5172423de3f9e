// The town's parts for other players and appearance: the customization window (F2) with the NGUI
// buttons centralGUI's handlers take (each passes itself, as the inspector wires them), the debug
// list of players online, a townsperson in its random outfit, and the Photon peer's settings.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>The class popup's items in JOB order from KNIGHT (ChangeClass adds one to the index).</summary>
        public static readonly string[] ClassNames = { "Knight", "Wavemaster", "Lancer", "Blademaster", "Berserker", "Runecaster", "Thief" };

        static void BuildPlayers(Transform t, centralGUI cg)
        {
            var window = Window("CustomizationWindow", t, false);
            cg.customizationWindow = window;
            var background = Child("CustomizationBackground", t);
            Add<UIPanel>(background).enabled = false;
            cg.primaryCustomization = new customizationGUI { customizationBackground = background };

            // One row of buttons per customization category, in CustomizationController order.
            int n = Prefabs.CustomizationNames.Length;
            cg.CustomizationButtons = new GameObject[n];
            cg.CustomizationNextButtons = new GameObject[n];
            cg.CustomizationPreviousButtons = new GameObject[n];
            cg.CustomizationColorNextButtons = new GameObject[n];
            cg.CustomizationColorPreviousButtons = new GameObject[n];
            for (int i = 0; i < n; i++)
            {
                string part = Prefabs.CustomizationNames[i];
                cg.CustomizationButtons[i] = SelfButton(window.transform, "Toggle" + part, cg, "ToggleAlpha");
                cg.CustomizationNextButtons[i] = SelfButton(window.transform, "Next" + part, cg, "Next");
                cg.CustomizationPreviousButtons[i] = SelfButton(window.transform, "Previous" + part, cg, "Previous");
                cg.CustomizationColorNextButtons[i] = SelfButton(window.transform, "NextColor" + part, cg, "NextColor");
                cg.CustomizationColorPreviousButtons[i] = SelfButton(window.transform, "PreviousColor" + part, cg, "PreviousColor");
            }
            Button(window.transform, "SwitchMaleButton", cg, "SwitchMale");
            Button(window.transform, "SwitchFemaleButton", cg, "SwitchFemale");
            Button(window.transform, "SubmitCustomizationButton", cg, "SubmitCustomization");
            var popup = Child("ClassPopup", window.transform);
            Add<BoxCollider>(popup);
            var classes = Add<UIPopupList>(popup);
            classes.items.AddRange(ClassNames);
            classes.onChange.Add(new EventDelegate(cg, "ChangeClass") { parameters = new[] { new EventDelegate.Parameter(popup) } });

            var online = Window("OnlineUsers", t, false);
            cg.onlineUserHolder = online;
            cg.userList = Label(online.transform, "UserList");

            Prefabs.Townsperson(null).transform.position = new Vector3(4f, 0f, 6f);
            // The Photon peer's settings, made when the scene wakes.
            Add<SetUpNetworking>(Child("PhotonSetup", null));
        }

        /// <summary>A button whose onClick calls <paramref name="method"/> with the button's own GameObject.</summary>
        static GameObject SelfButton(Transform parent, string name, MonoBehaviour target, string method)
        {
            var b = Button(parent, name, target, method);
            b.onClick[0].parameters = new[] { new EventDelegate.Parameter(b.gameObject) };
            return b.gameObject;
        }
    }
}
