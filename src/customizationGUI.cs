/*
 * Applies the local player's appearance choices by switching renderers and textures, using the
 * CustomizationController on GOD.mainPlayer. Start sets a flag so that LateUpdate calls setColors
 * whenever it runs, reapplying the current selections. resetCustomizations puts every option back
 * to its defaults for the next such pass. Update and getCameras look up the creation camera,
 * taking a creationCamera-tagged object on the Player layer.
 */
using UnityEngine;

[System.Serializable]
public class customizationGUI
{	
	private Rect redButtonPos;
	private Rect blueButtonPos;
	private Rect blackButtonPos;
	private Rect yellowButtonPos;
	
	public RenderTexture theChar;
	public GUIStyle windowStyle;
	public GUIStyle buttonStyle;
	public GUIStyle namePlateStyle;
	public Transform custCamera;
	
	public string[] dropDownNames;
	[System.NonSerialized]
	public bool showDropDown = false;

	/// <summary>
	/// Set only by doColors; until then LateUpdate applies nothing.
	/// </summary>
	private bool canDoColor = false;
	
	
	public GameObject customizationBackground;
	public void Start()
	{
		doColors();
	}
		
	void Update()
	{
		// Searches only while no camera is cached and the player exists; when several objects
		// match, the last one in the array wins.
		if(GameObject.FindWithTag("creationCamera") != null && custCamera == null)
		{
			if(GOD.mainPlayer != null)
			{
				GameObject[] cameraFound = GameObject.FindGameObjectsWithTag("creationCamera");
				
				for(int i = 0; i < cameraFound.Length; i++)
				{
					if(cameraFound[i].layer == LayerMask.NameToLayer("Player"))
					{
						custCamera = cameraFound[i].transform;
					}
				}
			}
		}
	}
	
	void LateUpdate()
	{
		if(canDoColor == true)
		{
			setColors();
		}
	}
		
	/// <summary>
	/// Only writes the selections; renderers change the next time setColors runs.
	/// </summary>
	public void resetCustomizations()
	{
		CustomizationController colorOptions = GOD.mainPlayer.GetComponent<CustomizationController>();
		for(int i = 0; i < colorOptions.myCustomizationOptions.Length; i++)
		{
			colorOptions.myCustomizationOptions[i].SelectedCustomization = colorOptions.myCustomizationOptions[i].DefaultCustomization;
			colorOptions.myCustomizationOptions[i].SelectedTexture = colorOptions.myCustomizationOptions[i].DefaultTexture;
		}
	}
	
	public void doColors()
	{
		canDoColor = true;
	}
	
	public void getCameras()
	{
		GameObject[] cameraFound = GameObject.FindGameObjectsWithTag("creationCamera");
		
		for(int i = 0; i < cameraFound.Length; i++)
		{
			if(cameraFound[i].layer == LayerMask.NameToLayer("Player"))
			{
				custCamera = cameraFound[i].transform;
			}
		}
	}
	
	public void setColors()
	{
		if(GOD.mainPlayer!= null)
		{
			CustomizationController colorOptions = GOD.mainPlayer.GetComponent<CustomizationController>();
			for(int i = 0; i < colorOptions.myCustomizationOptions.Length; i++)
			{
				// A value of -1 means no object is selected. The option's objects are hidden when
				// CanDisable is set; otherwise their renderers stay as they are.
				if(colorOptions.myCustomizationOptions[i].SelectedCustomization == -1)
				{
					if(colorOptions.myCustomizationOptions[i].CanDisable == true)
					{
						for(int j = 0; j < colorOptions.myCustomizationOptions[i].CustomizationObjects.Length; j++)
						{
							Renderer[] rendererArray = colorOptions.myCustomizationOptions[i].CustomizationObjects[j].CustomizationObject.GetComponentsInChildren<Renderer>();
							foreach(Renderer rend in rendererArray)
							{
								rend.enabled = false;
							}
						}
					}
				}
				else
				{
					// Hides every object of the option first so only the selected one shows; with
					// three objects and SelectedCustomization 1, objects 0 and 2 stay hidden.
					for(int j = 0; j < colorOptions.myCustomizationOptions[i].CustomizationObjects.Length; j++)
					{
						Renderer[] rendererArray = colorOptions.myCustomizationOptions[i].CustomizationObjects[j].CustomizationObject.GetComponentsInChildren<Renderer>();
						foreach(Renderer rend in rendererArray)
						{
							rend.enabled = false;
						}
					}
					int selectedCust = colorOptions.myCustomizationOptions[i].SelectedCustomization;
					Renderer[] rendererArray2 = colorOptions.myCustomizationOptions[i].CustomizationObjects[selectedCust].CustomizationObject.GetComponentsInChildren<Renderer>();
					for(int j = 0; j < rendererArray2.Length; j++)
					{
						rendererArray2[j].enabled = true;
						
						int selectedTexture = colorOptions.myCustomizationOptions[i].SelectedTexture;
						
						// SelectedTexture indexes the selected object's TextureOptions. The
						// texture goes to the first material, and also to the second when
						// IsTwoTextures is set. With OnlyAffectSecondary it goes only to the
						// second.
						if(!colorOptions.myCustomizationOptions[i].OnlyAffectSecondary)
						{
							rendererArray2[j].material.mainTexture = colorOptions.myCustomizationOptions[i].CustomizationObjects[selectedCust].TextureOptions[selectedTexture];

							if(colorOptions.myCustomizationOptions[i].IsTwoTextures)
							{
								rendererArray2[j].materials[1].mainTexture = colorOptions.myCustomizationOptions[i].CustomizationObjects[selectedCust].TextureOptions[selectedTexture];
							}
						}
						else
						{
							rendererArray2[j].materials[1].mainTexture = colorOptions.myCustomizationOptions[i].CustomizationObjects[selectedCust].TextureOptions[selectedTexture];
						}
					}
				}
			}
		}
	}
}
