using UnityEngine;

public class highlight : MonoBehaviour {
	private MeshRenderer[] myRenderers;
	public float defaultOutline = 0f;
	public float hoverOutline = .01f;
	
	// Use this for initialization
	public void Awake () {
		//gets an array of renderers
		myRenderers = this.GetComponentsInChildren<MeshRenderer>();
	}
	
	public void OnMouseEnter () {
		//sets the outline width to the hover value
		for (int i = 0; i < this.myRenderers.Length; i++) {
			// Renderers tagged "bloom" keep their outline. .material gives each renderer its own
			// copy, so other objects sharing the material are unaffected.
			if(this.myRenderers[i].tag != "bloom"){
				this.myRenderers[i].material.SetFloat("_Outline", this.hoverOutline);
			}
		}
	}
	
	public void OnMouseExit () {
		//sets the outline width back to the default value
		for (int i = 0; i < this.myRenderers.Length; i++) {
			if(this.myRenderers[i].tag != "bloom"){
				this.myRenderers[i].material.SetFloat("_Outline", this.defaultOutline);
			}
		}
	}
}
