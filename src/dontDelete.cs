/*
 * Destroys its whole game object in Awake, and after each scene load, if any object tagged Player
 * exists.
 */
using UnityEngine;

public class dontDelete : MonoBehaviour {
    void OnLevelWasLoaded ( int level )
    {
        if (GameObject.FindWithTag ("Player")) {
            Destroy(this.gameObject); 
        }

    }
    void Awake()
    {
        if (GameObject.FindWithTag ("Player")) {
            Destroy(this.gameObject);
        }
    }
	// Use this for initialization
	void Start () {

		// The object persists across scene loads, while this component then removes itself.
		DontDestroyOnLoad (this.gameObject);
        Destroy(this);
		
	}
	

}
