/*
 * Lets admin or moderator players edit a prop: hovering brightens its child renderers, clicking
 * toggles a translate gizmo on it, and Delete removes it through the network controller. Colours
 * are cached in Awake. Update re-finds the Player and gizmo when missing and clears the PropSync
 * editing flag once the gizmo holds something else.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxSelector : MonoBehaviour {
	public bool OverBox = false;
	public GizmoControllerCS GC;
	public List<Color> NormalColor = new List<Color>();
	public List<Color> HighlightColor = new List<Color>();
	[System.NonSerialized]
	public bool locked = false;
	private GameObject Player;
	
	// Use this for initialization
	void Awake () {
		// Colours are collected in renderer order and collection stops at the first material
		// without _Color, so renderers after it are never recoloured on hover.
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		
		for(int i = 0; i < rs.Length; ++i) 
		{
			if(rs[i].material.HasProperty("_Color"))
			{
				NormalColor.Add(rs[i].material.color);
			}
			else{
				break;
			}
		}
		
		for(int i = 0; i < NormalColor.Count; ++i)
		{
			// Each channel is raised by 20% and alpha forced to 1, e.g. (0.5, 0.25, 0.8) becomes
			// (0.6, 0.3, 0.96, 1).
			HighlightColor.Add(new Color(NormalColor[i].r*1.2f,NormalColor[i].g*1.2f,NormalColor[i].b*1.2f,1.0f));
		}
		
		
		
		GameObject gizmo = GameObject.Find("GizmoAdvancedCS");
		if(gizmo)
		{
			GC = gizmo.GetComponent<GizmoControllerCS>();
			GC.Hide();
		}
		
		Player = GameObject.FindWithTag("Player");
	}
	
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	void OnMouseEnter() {
		if(Player == null && GameObject.FindWithTag("Player"))
		{
			Player = GameObject.FindWithTag("Player");
		}
		
		if(Player.GetComponent<PlayerController>().IsAdmin || Player.GetComponent<PlayerController>().IsModerator)
		{
			Renderer[] rs = GetComponentsInChildren<Renderer>();

			for(int i = 0; i < HighlightColor.Count; ++i) 
			{
				// Index i pairs with renderer i from the scan in Awake, so child renderer order
				// must stay the same.
				rs[i].material.color = HighlightColor[i];
			}
			
			OverBox = true;
		}
	}

	void OnMouseExit() {
		if(Player.GetComponent<PlayerController>().IsAdmin || Player.GetComponent<PlayerController>().IsModerator)
		{
			Renderer[] rs = GetComponentsInChildren<Renderer>();

			for(int i = 0; i < NormalColor.Count; ++i) 
			{
				rs[i].material.color = NormalColor[i];
			}
			
			OverBox = false;
		}
	}
	
	void OnMouseDown() {
		if(Player.GetComponent<PlayerController>().IsAdmin || Player.GetComponent<PlayerController>().IsModerator)
		{
			if(GC == null)
				return;
			if(GC.IsOverAxis())
				return;
			GC.SetSelectedObject(transform);
			// A hidden gizmo opens on this prop in translate mode without snapping; a shown one
			// closes and drops its selection.
			if(GC.IsHidden()){
				GC.Show(GizmoControllerCS.GIZMO_MODE.TRANSLATE);
				GC.SetSnapping(false);
			}
			else{
				GC.Hide();
				GC.SetSelectedObject(null);
			}
			GetComponent<PropSync>().IsEditing = true;
			
		}
	}
	
	
	public void Update(){
		
		if(Player == null)
		{
			Player = GameObject.FindWithTag("Player");
		}
		
		if(GC == null && GameObject.Find("GizmoAdvancedCS"))
		{
			GC = GameObject.Find("GizmoAdvancedCS").GetComponent<GizmoControllerCS>();
		}
		
		if(Player == null)
			return;
		
		// Editing ends as soon as the gizmo's selection moves off this prop.
		if(GC != null && GetComponent<PropSync>().IsEditing && GC.GetSelectedObject() != transform)
		{
			GetComponent<PropSync>().IsEditing = false;
		}
		
		if(Player.GetComponent<PlayerController>().IsAdmin || Player.GetComponent<PlayerController>().IsModerator)
		{		
			if(Input.GetKeyDown(KeyCode.Delete))
			{
				// Delete only acts on the prop the gizmo currently holds.
				if(GC != null && GC.GetSelectedObject() == transform)
				{
					GC.SetSelectedObject(null);
					GC.Hide();
					GOD.netController.PropDestruction(gameObject);
				}
			}
		}
	}
}
