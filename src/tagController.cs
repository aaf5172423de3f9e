/*
 * Each frame, keeps a name-tag TextMesh and its copy showing the same text. The tag is blanked
 * while the static showTags is off; otherwise the root's PlayerController sets the name from its
 * admin or moderator status. Under a Player-tagged root, both objects move to the FloatingText
 * layer, and the first time the root is found, myName is written into both meshes.
 */
using UnityEngine;

public class tagController : Photon.MonoBehaviour {
	public GameObject m_Camera;
	public static bool showTags = true;
	public GameObject tChar, copy;
	public string myName, guildName;
	void Awake () {
		m_Camera = GameObject.FindWithTag ("MainCamera");
		GetComponent<Renderer>().enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		copy.GetComponent<TextMesh> ().text = GetComponent<TextMesh> ().text;
		if (!showTags) {
			GetComponent<TextMesh> ().text = string.Empty;
				
		} else {
			transform.root.GetComponent<PlayerController>().SetName(transform.root.GetComponent<PlayerController>().IsAdmin || transform.root.GetComponent<PlayerController>().IsModerator);
		}

		// The layers switch only while neither object is already on FloatingText.
		if (gameObject.transform.root.tag == "Player" && gameObject.layer !=  LayerMask.NameToLayer ("FloatingText") && copy.layer != LayerMask.NameToLayer("FloatingText")) {
			gameObject.layer = LayerMask.NameToLayer("FloatingText");
			copy.layer = LayerMask.NameToLayer("FloatingText");
		}
		if (tChar == null && transform.root.tag == "Player") {
				tChar = transform.root.gameObject;
				if (tChar != null) {
					GetComponent<TextMesh> ().text = myName;
					copy.GetComponent<TextMesh>().text = myName;
				}
		}
			// Both branches copy the final text, so the copy ends each frame matching this mesh.
			if (tChar != null && tChar.tag == "Player") {
			copy.GetComponent<TextMesh> ().text = GetComponent<TextMesh> ().text;
			} else {
			copy.GetComponent<TextMesh> ().text = GetComponent<TextMesh> ().text;
			}
	}
}
