using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomizationController : MonoBehaviour
{
	public CustomizationData[] myCustomizationOptions;

	[SerializeField]
	Texture2D[] textureChoices; 

	public int[] choices;  

	public bool[] colorAlpha;  

	public Texture2D[] AlphaMasks;  

	public Renderer BodyMesh;  

	public Texture2D BodyTexture;  

	public enum BodyCoverage
	{
		HEAD, 
		BODY,
		FULL
	};

	public BodyCoverage BodyTextureCoverage = BodyCoverage.FULL;

	private ArrayList allSyncedRenderers = new ArrayList();    // Collection of renderer to be customized
	private RenderTextureCombiner.MulTexProperty[] freshList = new RenderTextureCombiner.MulTexProperty[11];
	private List<RenderTextureCombiner.MulTexProperty> finalList = new List<RenderTextureCombiner.MulTexProperty>();

	/// <summary>
	/// Initialize customization object.  This is where to load resources and perform initial assignments.
	/// </summary>
	public void Awake()
	{
		// Resized to the mask count, so every BodyAlpha index must be below AlphaMasks.Length; the
		// size-11 initializer is always replaced here.
		freshList = new RenderTextureCombiner.MulTexProperty[AlphaMasks.Length];

		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			// Must run before SetupCustomization, because FillRenderers walks
			// CustomizationObjects.
			myCustomizationOptions[i].CustomizationObjects = myCustomizationOptions[i].CustomizationRoot.GetComponentsInChildren<ArmorData>();
		}

		SetupCustomization(); 
	}

	/// <summary>
	/// Removing customization event from the network controller 
	/// </summary>
	private void Start()
	{
		// Requires a NetworkController in the scene, otherwise this throws.
		GameObject.FindObjectOfType<NetworkController>().SendCustomizationNotification = null; 
	}

	public void OnValidate()
	{
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			myCustomizationOptions[i].CustomizationObjects = myCustomizationOptions[i].CustomizationRoot.GetComponentsInChildren<ArmorData>();
		}
	}

	// Handles applying the avilable alpha maps on the body 
	public void ApplyAlphaMasks()
	{  
		// Creates a fresh property for every available alpha mask
		for (int i = 0; i < freshList.Length; i++)
		{
			// Fresh entries each call, so masks from items hidden since the last call don't
			// linger.
			freshList[i] = new RenderTextureCombiner.MulTexProperty();
		}

		// Depending on the coverage of the clothe we need to switch what we set as the body texture
		if (BodyTextureCoverage == BodyCoverage.FULL)
		{
			// Sets the options for the head and body textures
			BodyMesh.GetComponent<Renderer>().materials[0].mainTexture = BodyTexture; 
			// Material 0 is the head and material 1 the body; FULL coverage puts the texture on
			// both.
			BodyMesh.GetComponent<Renderer>().materials[1].mainTexture = BodyTexture; 
		} 
		else if (BodyTextureCoverage == BodyCoverage.BODY)
		{
			BodyMesh.GetComponent<Renderer>().materials[1].mainTexture = BodyTexture; 
		}
		else
		{
			BodyMesh.GetComponent<Renderer>().materials[0].mainTexture = BodyTexture; 
		} 

		// For each alpha map the character requires, assign one based on which items are currently shown
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			for (int j = 0; j < myCustomizationOptions[i].CustomizationObjects.Length; j++)
			{
				// BodyAlpha of -1 means the item masks nothing. Only the first child renderer's
				// enabled state is checked.
				if (myCustomizationOptions[i].CustomizationObjects[j].BodyAlpha > -1 && myCustomizationOptions[i].CustomizationObjects[j].GetComponentInChildren<Renderer>().enabled)
				{
					int sub = myCustomizationOptions[i].CustomizationObjects[j].BodyAlpha; 
					// Items sharing a BodyAlpha index collapse into one slot.
					freshList[sub].texMask = AlphaMasks[sub];
					freshList[sub].maskColor = Color.clear;
				}
			}
		} 

		finalList.Clear();  
		// Kept in ascending mask index, which the shader's mask order depends on.
		for (int i = 0; i < freshList.Length; i++)
		{
			if (freshList[i].texMask != null)
			{
				finalList.Add(freshList[i]);
			}
		} 

		// Since we switch the material in order to properly assign the alpha masks, its important to make some temporary copies
		Material tempPrimary = new Material(BodyMesh.GetComponent<Renderer>().materials[0]);
		// Requires AlphaMasks to hold at least 12 entries.
		tempPrimary.mainTexture = AlphaMasks[11]; 

		Material tempSecondary = new Material(BodyMesh.GetComponent<Renderer>().materials[0]);
		tempSecondary.mainTexture = AlphaMasks[11]; 

		// Be sure to make sure that each alpha mask index matches up to the alpha map on the shader so that they get properly applied

		BodyMesh.GetComponent<RenderTextureCombiner>().SetPropertyArray(finalList);  
		BodyMesh.GetComponent<RenderTextureCombiner>()._materialRT = tempPrimary;
		// DontRequireReceiver means no error if nothing handles ApplyProperties.
		BodyMesh.SendMessage("ApplyProperties", SendMessageOptions.DontRequireReceiver);  

		// Must follow ApplyProperties so the combined result is read.
		BodyMesh.GetComponent<Renderer>().materials[0].SetTexture("_Mask", tempPrimary.mainTexture);  

		BodyMesh.GetComponent<RenderTextureCombiner>()._materialRT = tempSecondary;
		BodyMesh.SendMessage("ApplyProperties", SendMessageOptions.DontRequireReceiver);  

		BodyMesh.GetComponent<Renderer>().materials[1].SetTexture("_Mask", tempSecondary.mainTexture);  
	}

	/// <summary>
	/// Resets the user's choices for the items
	/// </summary>
	public void ResetCustomizationDataValues()
	{
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			// Index 0 selects the first item; -1 would leave the category empty.
			myCustomizationOptions[i].SelectedCustomization = 0;
		}
	}

	// Reenables the correct items for the player and reapplies the textures in addition to changing the mask textures
	public void RestoreCustomization()
	{
		// Disable all options
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{  
			// Hide everything first so at most the selected item per category stays visible.
			for (int j = 0; j < myCustomizationOptions[i].CustomizationObjects.Length; j++)
			{    
				
				foreach (Renderer r in myCustomizationOptions[i].CustomizationObjects[j].CustomizationObject.GetComponentsInChildren<Renderer>())
				{ 
					r.enabled = false; 
				}

			}
		}

		// Enable default options 
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			// -1 leaves this category with nothing shown.
			if (myCustomizationOptions[i].SelectedCustomization != -1)
			{
				int selected = myCustomizationOptions[i].SelectedCustomization; 
				int selectedTexture = myCustomizationOptions[i].SelectedTexture;

				// Selections past the end of either array are skipped silently.
				if (selected < myCustomizationOptions[i].CustomizationObjects.Length && selectedTexture < myCustomizationOptions[i].CustomizationObjects[selected].TextureOptions.Length)
				{
					Renderer[] toCustomize = myCustomizationOptions[i].CustomizationObjects[selected].CustomizationObject.GetComponentsInChildren<Renderer>();
					
					for (int rend = 0; rend < toCustomize.Length; rend++)
					{
						// Reading .material gives this renderer its own copy, so other characters
						// sharing the material are unaffected.
						toCustomize[rend].material.mainTexture = myCustomizationOptions[i].CustomizationObjects[selected].TextureOptions[selectedTexture]; 
						toCustomize[rend].enabled = true;
					}
				}
			}
		}

		// Runs last because ApplyAlphaMasks reads the enabled states set above.
		ApplyAlphaMasks();
	}

	/// <summary>
	/// Setups the customization 
	/// </summary>
	void SetupCustomization()
	{
		// Load textures
		if (this.name.Contains("Female"))
			LoadFemaleTextures();
		else
			LoadMaleTextures();
		SetMaterialsAsInstances();
		FillRenderers();
		// Index i in choices and colorAlpha is renderer i in allSyncedRenderers, so FillRenderers
		// must give the same order on every client.
		choices = new int[allSyncedRenderers.Count];
		colorAlpha = new bool[allSyncedRenderers.Count];

		// Assign default customization 
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			// Snapshots the serialized selection at startup as the default.
			myCustomizationOptions[i].DefaultCustomization = myCustomizationOptions[i].SelectedCustomization; 
			myCustomizationOptions[i].DefaultTexture = myCustomizationOptions[i].SelectedTexture; 
		}
	}

	/// <summary>
	/// Goes through and finds all customizable items in this script and adds them to the network sync list
	/// </summary>
	public void FillRenderers()
	{  
		for (int i = 0; i < myCustomizationOptions.Length; i++)
		{
			for (int j = 0; j < myCustomizationOptions[i].CustomizationObjects.Length; j++)
			{
				// Renderers on inactive objects are not returned and so never synced.
				Renderer[] toCustomize = myCustomizationOptions[i].CustomizationObjects[j].CustomizationObject.GetComponentsInChildren<Renderer>(); 
				for (int n = 0; n < toCustomize.Length; n++)
				{
					allSyncedRenderers.Add(toCustomize[n]);
				}
			}
		}
	} 

	/// <summary>
	/// Records the user's current choices
	/// </summary>
	public void Choice()
	{  
		// Nothing to record without a main player
		if (GOD.mainPlayer == null)
			return; 

		// Record the state of every synced renderer
		for (int i = 0; i < allSyncedRenderers.Count; i++)
		{
			// If no texture matches below, choices[i] keeps its previous value; when several
			// match, the last one wins.
			colorAlpha[i] = ((Renderer)allSyncedRenderers[i]).enabled;

			// We check each renderer's texture against the texture choices to find a match
			for (int j = 0; j < textureChoices.Length; j++)
			{
				if (((Renderer)allSyncedRenderers[i]).material.mainTexture == textureChoices[j])
				{ 
					choices[i] = j;    
				}
			}
		}
	}
	   
	/// <summary>
	/// Reading .materials makes per-renderer material copies, so later texture changes stay per
	/// character.
	/// </summary>
	private void SetMaterialsAsInstances()
	{
		SkinnedMeshRenderer [] r = this.GetComponentsInChildren<SkinnedMeshRenderer>();

		Material[] originalMaterials = new Material[r.Length];

		for (int i = 0; i < r.Length; i++)
		{
			originalMaterials[i] = r[i].materials[0];
		}
	}

	/// <summary>
	/// Sync function that replicates the owners choices and customizations
	/// </summary>
	/// <param name="updateChoices"></param>
	/// <param name="alphaStates"></param>
	public void UpdateCustomization(Sfs2X.Entities.Data.ISFSArray updateChoices, Sfs2X.Entities.Data.ISFSArray alphaStates)
	{  
		// Clamped to the shorter length so a mismatched packet can't index out of range.
		int choiceCount = Mathf.Min(choices.Length, updateChoices.Size());
		for (int i = 0; i < choiceCount; i++)
		{
			choices[i] = updateChoices.GetInt(i); 
		}

		int alphaCount = Mathf.Min(colorAlpha.Length, alphaStates.Size());
		for (int i = 0; i < alphaCount; i++)
		{
			colorAlpha[i] = alphaStates.GetBool(i);
		} 

		int rendererCount = Mathf.Min(allSyncedRenderers.Count, Mathf.Min(choices.Length, colorAlpha.Length));
		for (int i = 0; i < rendererCount; i++)
		{
			// An out-of-range choice leaves the texture untouched.
			bool validChoice = choices[i] >= 0 && choices[i] < textureChoices.Length;

			// Two materials with the same texture are kept in step.
			if (((Renderer)allSyncedRenderers[i]).materials.Length == 2 && ((Renderer)allSyncedRenderers[i]).materials[0].mainTexture == ((Renderer)allSyncedRenderers[i]).materials[1].mainTexture)
			{
				if (validChoice)
				{
					((Renderer)allSyncedRenderers[i]).material.mainTexture = textureChoices[choices[i]];  
					((Renderer)allSyncedRenderers[i]).materials[1].mainTexture = ((Renderer)allSyncedRenderers[i]).material.mainTexture; 
				}
				((Renderer)allSyncedRenderers[i]).enabled = colorAlpha[i]; 
			}
			else
			{
				if (validChoice)
				{
					((Renderer)allSyncedRenderers[i]).material.mainTexture = textureChoices[choices[i]]; 
				}
				((Renderer)allSyncedRenderers[i]).enabled = colorAlpha[i]; 
			}
		}
	}  

	/// <summary>
	/// Loads the male base textures from the resources folder
	/// </summary>
	void LoadMaleTextures()
	{
		Texture2D[] resources = ToTexture2D(Resources.LoadAll<Texture>("Male"));
		// Choice indices refer to this load order, so sender and receiver must load the same set.
		textureChoices = resources;
	}

	/// <summary>
	/// Loads the female base textures from the resources folder
	/// </summary>
	void LoadFemaleTextures()
	{
		Texture2D[] resources = ToTexture2D(Resources.LoadAll<Texture>("Female"));
		textureChoices = resources;
	}

	/// <summary>  
	/// This function converts textures to Texture2D in order to control the data
	/// </summary> 
	Texture2D[] ToTexture2D(Texture[] texArray)
	{
		Texture2D[] convertedTextures = new Texture2D[texArray.Length];
		for (int i = 0; i < texArray.Length; i++)
		{
			// Throws InvalidCastException if any asset in the folder isn't a Texture2D.
			convertedTextures[i] = (Texture2D)texArray[i];
		}
		return convertedTextures;
	}

	#region Data
	/// <summary>
	/// This class is a wrapper to handle when the user has multiple choices of different sorts such as armor and backpacks
	/// </summary>

	[System.Serializable]
	public class CustomizationData
	{
		public GameObject CustomizationRoot; 
		public ArmorData[] CustomizationObjects; 
		public string CustomizationName = string.Empty; 
		/// <summary>
		/// -1 means nothing is selected.
		/// </summary>
		public int SelectedCustomization = -1; 
		public int SelectedTexture;
		public bool CanDisable = true; 
		public bool DisplayOptions = true;
		public int DefaultCustomization;
		public int DefaultTexture;

		/// <summary>
		/// Returns the name of the customization object
		/// </summary>
		/// <returns>A string name of the customization object</returns>
		public string GetName()
		{
			return CustomizationName;
		}

		public bool IsTwoTextures = false;
		public bool OnlyAffectSecondary = false;
	}
	#endregion
}
