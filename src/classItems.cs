/*
 * Links a job value to weapon objects and to nested texture arrays, all serializable for the
 * inspector.
 */
using UnityEngine;

using System.Xml.Serialization;
using AdvancedInspector;

[System.Serializable]
[AdvancedInspector(InspectDefaultItems=true)]
public class classItems 
{
	public RPGBox.Beings.JOB weaponClass;
	public GameObject[] weaponTypes;
	/// <summary>
	/// Each element wraps its own texture array.
	/// </summary>
	public classItemsTextures[] weaponTyTex;
}

[System.Serializable]
[AdvancedInspector(InspectDefaultItems=true)]
public class classItemsTextures
{
	public Texture2D[] weaponTypeTextures;
}
