/*
 * Each LateUpdate, while change is true, this puts newSkybox on the object's Skybox component,
 * writing only when the current material differs.
 */
using UnityEngine;


public class Set_Skybox : MonoBehaviour {
	
	public Material newSkybox;
	[SerializeField]
	private bool _change;
	
	public bool change{
		get{return _change;}
		set{_change=value;}
	}
	
	void LateUpdate () {
		
		if(change && GetComponent<Skybox>().material != newSkybox)
			{GetComponent<Skybox>().material=newSkybox;}
		
	}
}
