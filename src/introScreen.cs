/*
 * Plays a movie texture full-screen with its audio, then shows black and loads the scene at index
 * loadLevel.
 */
using UnityEngine;

public class introScreen : MonoBehaviour {
	
	
	public MovieTexture mTexture=null;
	
	public Texture black = null;
	
	private Texture completeTexture = null;
	
	public int loadLevel = 0;
	
	private float timeRunning = 0.0f;
	
	private bool finished = false;
	
	private bool isLoading = false;
	
	
	public void Start()
	{
		// OnGUI always draws completeTexture, which starts as the movie and becomes black when it
		// ends.
		completeTexture = mTexture;
		
		// Requires an AudioSource on this object and a non-null movie.
		GetComponent<AudioSource>().clip = mTexture.audioClip;
		GetComponent<AudioSource>().Play();
		
		mTexture.Play();
	}
	
	private void OnGUI()
	{
		GUI.DrawTexture(new Rect(0.0f,0.0f,Screen.width,Screen.height),completeTexture,ScaleMode.StretchToFill,false,10.0f);
	}
	
	private void Update()
	{
		if(!mTexture.isPlaying && !isLoading)
		{
			// Set first so the scene load starts only once, even while Update keeps running.
			isLoading = true;
			mTexture.Stop();
			completeTexture = black;
			
			Application.LoadLevel(loadLevel);
		}
	}
}
