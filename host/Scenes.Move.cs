// The town's parts for movement, cameras and options: the orbit camera on the main camera, and the
// options menu's buttons and the option toggles with their labels, wired as the inspector would.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        static void BuildMove(centralGUI cg, GameObject sys, GameObject playerCamera)
        {
            // The orbit camera sits on the main camera; its Oculus holder starts off.
            var main = playerCamera.transform.Find("MainCamera").gameObject;
            var orbit = Add<ManualMouseOrbit>(main);
            orbit.oculusRiftCameraHolder = Child("OculusRiftCameraHolder", playerCamera.transform);

            // Options menu (Esc): the options page, resume, key editor and the two links.
            var menu = cg.optionSelectionWindow.transform;
            var sg = sys.GetComponent<systemGod>();
            Button(menu, "OptionsButton", cg, "ToggleOptions");
            Button(menu, "ResumeButton", cg, "resumeGame");
            Button(menu, "EditKeysButton", cg, "ToggleEditKeys");
            Button(menu, "DonateButton", sg, "openDonation");
            Button(menu, "ForumsButton", sg, "openForums");

            // The options page: one button a toggle, its label beside it.
            var page = Window("OptionsWindow", cg.transform, false);
            var o = cg.primaryOption;
            o.OptionsHolder = page;
            UILabel Toggle(string name, string method) => Label(Button(page.transform, name + "Toggle", cg, method).transform, name + "Label");
            o.SoundLabel = Toggle("Sound", "soundToggle");
            o.VSyncLabel = Toggle("VSync", "vSyncToggle");
            o.MouseInvertLabel = Toggle("MouseInvert", "yInvertToggle");
            o.DOFLabel = Toggle("DOF", "dofToggleS");
            o.ContrastEnhanceLabel = Toggle("ContrastEnhance", "contrastEnhanceToggleS");
            o.BloomLabel = Toggle("Bloom", "bloomAndFlareToggleS");
            o.AdvancedShadersLabel = Toggle("AdvancedShaders", "advancedShadersToggleS");
            o.AnistropicFilteringLabel = Toggle("AnistropicFiltering", "anistropicFilteringToggle");
            o.OculusRiftLabel = Toggle("OculusRift", "oculusToggle");
            o.GrassLabel = Toggle("Grass", "GrassToggle");
            Button(page.transform, "BackButton", cg, "ToggleOptions");
        }

        /// <summary>Puts the UI on the "UI" layer, as NGUI does, out of the world's physics.</summary>
        static void UILayer(Transform t)
        {
            t.gameObject.layer = LayerMask.NameToLayer("UI");
            foreach (Transform c in t) UILayer(c);
        }
    }
}
