/*
 * Holds the player's graphics and sound options and applies them to the main camera,
 * QualitySettings and the GOD.guiHolder toggles. UpdateOptions caches the MainCamera-tagged object
 * and, once it is active, runs loadOptions a single time from PlayerPrefs. LateUpdateOptions then
 * pushes the vsync and anisotropic flags into QualitySettings. setText marks each enabled option's
 * label with a leading arrow and needs mCamera and its effect components in place.
 */
using UnityEngine;
using AdvancedInspector;

[System.Serializable]
[AdvancedInspector(InspectDefaultItems = true)]
public class optionGUI
{
    public bool audioState = true;
    public bool anisotropicOn = true;

    public GameObject OptionsHolder;
    public GameObject mCamera;
    public GameObject oCamera;
    public GameObject oCameraR;

    public UILabel AdvancedShadersLabel;
    public UILabel AnistropicFilteringLabel;
    public UILabel ContrastEnhanceLabel;
    public UILabel BloomLabel;
    public UILabel VSyncLabel;
    public UILabel DOFLabel;
    public UILabel SoundLabel;
    public UILabel KeyBindingsLabel;
    public UILabel MouseInvertLabel;
    public UILabel OculusRiftLabel;
    public UILabel GrassLabel;

    public int nebulusSens;
    public bool setSens = false;

    /// <summary>
    /// Static, so the grass setting is shared by every instance and can be read without one.
    /// </summary>
    static public bool grassOn = true;

    public GameObject[] sceneObjects;

    public bool _vsyncOn = true;
	
    /// <summary>
    /// Set by loadOptions so that saved values are read only once.
    /// </summary>
    private bool hasLoaded = false;
	
    public void UpdateOptions()
    {
        if (mCamera == null && GameObject.FindWithTag("MainCamera")) // grab the main camera the first time it is available
        {
            mCamera = GameObject.FindWithTag("MainCamera");
        }

        if (mCamera != null && mCamera.activeInHierarchy && !hasLoaded) // load the saved options once the main camera is available
        {
            loadOptions();
        }
    }

    public void toggleActivate()
    {
        GOD.guiHolder.showOptions = !GOD.guiHolder.showOptions;
    }

    public void LateUpdateOptions()
    {
        if (_vsyncOn)
        {
            // A vSyncCount of 2 waits for every second vertical blank, giving 30 frames per second
            // on a 60 Hz display, and 0 turns vsync off. Each setting is written only when its
            // value differs.
            if (QualitySettings.vSyncCount != 2)
            {
                QualitySettings.vSyncCount = 2;
            }
        }

        else
        {
            if (QualitySettings.vSyncCount != 0)
            {
                QualitySettings.vSyncCount = 0;
            }
        }

        if (anisotropicOn)
        {
            if (QualitySettings.anisotropicFiltering != AnisotropicFiltering.ForceEnable)
            {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
            }
        }

        else
        {
            if (QualitySettings.anisotropicFiltering != AnisotropicFiltering.Disable)
            {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
            }
        }
    }

    public void beginLogOut()
    {
        GOD.guiHolder.showOptionsMenu = false;
        // Reloads the current scene after hiding the options menu.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void exitNow()
    {
        Application.Quit();
    }
	
	public void setText()
	{
		// An enabled option's label starts with "<< "; the Oculus and grass labels use "<<" with
		// no space.
		SoundLabel.text = (audioState ? "<< " : string.Empty) + "Sound Toggle";
		VSyncLabel.text = (_vsyncOn ? "<< " : string.Empty) + "VSync Toggle";
		// These label states are read live from the camera's components, so mCamera must already
		// be set.
		MouseInvertLabel.text = (mCamera.GetComponent<ManualMouseOrbit>().yInverted ? "<< " : string.Empty) + "Y Mouse Invert";
		DOFLabel.text = (mCamera.GetComponent<DepthOfFieldScatter>().enabled ? "<< " : string.Empty) + "Depth of Field Toggle";
		ContrastEnhanceLabel.text = (mCamera.GetComponent<ContrastEnhance>().enabled ? "<< " : string.Empty) + "Contrast Enhance Toggle";
		BloomLabel.text = (mCamera.GetComponent<Bloom>().enabled ? "<< " : string.Empty) + "Bloom Toggle";
		AdvancedShadersLabel.text = (mCamera.GetComponent<Vignetting>().enabled ? "<< " : string.Empty) + "Advanced Shaders Toggle";
		AnistropicFilteringLabel.text = (anisotropicOn ? "<< " : string.Empty) + "Anisotropic Filtering Toggle";
		OculusRiftLabel.text = (RPGCamera.activateOculus ? "<<" : string.Empty) + "Oculus Toggle";
		GrassLabel.text = (grassOn ? "<<" : string.Empty) + "Grass Toggle";
	}
	
    public void loadOptions()
    {
		hasLoaded = true;
        // A key that was never saved keeps the option on (Y invert and Oculus off).
        audioState = PlayerPrefsX.GetBool("audioState", true);
        // Turning sound off mutes everything by setting the global listener volume to 0 instead of
        // 1.
        AudioListener.volume = audioState ? 1 : 0;

        _vsyncOn = PlayerPrefsX.GetBool("vSyncOn", true);

        // These options are handed to guiHolder methods instead of being stored in this class.
        GOD.guiHolder.dofToggle(PlayerPrefsX.GetBool("DOF", true));

        GOD.guiHolder.contrastEnhanceToggle(PlayerPrefsX.GetBool("ContrastEnhance", true));

        GOD.guiHolder.bloomAndFlareToggle(PlayerPrefsX.GetBool("Bloom", true));

        anisotropicOn = PlayerPrefsX.GetBool("antiOn", true);

        mCamera.GetComponent<ManualMouseOrbit>().yInverted = PlayerPrefsX.GetBool("YInvert");

        RPGCamera.activateOculus = PlayerPrefsX.GetBool("OculusOn");

        GOD.guiHolder.advancedShadersToggle(PlayerPrefsX.GetBool("AdvancedShaders", true));

        // Grass checks for its key directly and falls back to true when the key was never saved.
        if (PlayerPrefs.HasKey("GrassOn"))
        {
            grassOn = PlayerPrefsX.GetBool("GrassOn");
        }
        else
        {
            grassOn = true;
        }
    }
}
