// Stand-in for the VRGUI asset (IMGUI shown on a flat surface in VR): the first OnGUI builds the
// surface object from the "VRGUIFlatSurface" prefab, then every OnGUI runs OnVRGUI. Nothing is rendered.
using UnityEngine;

public class VRGUI : MonoBehaviour
{
    public static bool isInitialized;

    public virtual void OnGUI()
    {
        if (!isInitialized)
        {
            var prefab = Resources.Load("VRGUIFlatSurface");
            if (prefab != null) Instantiate(prefab);
            isInitialized = true;
        }
        OnVRGUI();
    }

    public virtual void OnVRGUI()
    {
    }
}
