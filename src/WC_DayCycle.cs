/*
 * Drives sun, ambient, fog, torch, window, star and sky colours from gradients sampled at one
 * normalised time of day. It also sweeps the sun flare and sky light through a full turn. In the
 * editor that time comes from Editor_Time. In play mode it comes from the WC_GM singleton's hour
 * and fraction, so a WC_GM must exist and have run Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WC_DayCycle : Photon.MonoBehaviour {
	public float Editor_Time;
	public float gradientTime;
	public Color[] dirColor;
	public Color[] ambColor;
	public Color curSun, curAmb, curTorch, curWindow, curStar, curSunSky;
	public Gradient ambGrad, sunGrad, torchGrad, windowGrad, sunFlareGrad, starGrad, sunSkyGrad;
	public Light directionalLight;
	public Color[] MaterialColor;
	public bool FadeMaterialColor, FadeMaterialFloat;
	public Material[] Materials;
	float Editor_Lerp;
	public Color LerpedColor;
	public bool FadeAmbient;
	public Transform sunFlare;
	public Light sunSkyLight;
	public Material[] windows, stars;
	public string ColorPropertyName = "_Color";
	//Lighting
	public Light[] Lights;
	public bool FadeLightIntensity, FadeLightColor;
	public float[] LightIntensity;
	public Color[] LightColor;
	
	//Torch Flickering
	public bool flicker = true;
	public float flickerDuration = 2f;
	public float flickerIntensity = 1f;

	int Editor_NumOfHours = 24;
	float Editor_C2 = 1;
	void Awake () {
		// Saves each torch's authored intensity as the upper bound for flickering; LightIntensity
		// needs at least as many slots as Lights.
		for (int i=0; i<Lights.Length; i++) {
			LightIntensity[i] = Lights[i].intensity;
		}
	}
	void Start () {
	}

	void Update () {
		//setup hour times
		if (!Application.isPlaying){
			// Wraps the editor hour into 0 to 23, so 25 becomes 1 and -1 becomes 23, before
			// normalising: 1 gives 1/24.
			if (Editor_Time > Editor_NumOfHours-1){
				Editor_Time -= Editor_NumOfHours;
			} 
			if (Editor_Time < 0) Editor_Time += Editor_NumOfHours;
		    Editor_C2 = Editor_Time+1; 
		    if (Editor_C2 >= Editor_NumOfHours) Editor_C2 = 0;
	    	Editor_Lerp = Editor_Time - (int)Editor_Time;
        	// In play mode the value is (hour + t) / NumberOfHours instead, so hour 6 halfway
        	// through gives 6.5/24, about 0.27.
        	gradientTime = Editor_Time / Editor_NumOfHours;
        }
        else gradientTime = (WC_GM.instance.hour + WC_GM.instance.t) / WC_GM.instance.NumberOfHours;
        
		//Sun Direction
		curSun = sunGrad.Evaluate(gradientTime);
		directionalLight.color = curSun;
		
		//Ambient
		curAmb = ambGrad.Evaluate(gradientTime);
		// Ambient is boosted fourfold while fog keeps the unscaled gradient colour.
		RenderSettings.ambientLight = curAmb * 4;
		RenderSettings.fogColor = curAmb;
		
		//Torch Lights
		curTorch = torchGrad.Evaluate(gradientTime);
		for (int i=0;i<Lights.Length;i++) {
			Lights[i].color = curTorch * 8;
			// Intensity swings between 75% and 100% of the saved value; edit mode leaves it alone.
			if (Application.isPlaying) Lights[i].intensity = Flicker(flickerDuration, LightIntensity[i] * 0.75f, LightIntensity[i]);
		}
		
		//Window Glow
		curWindow = windowGrad.Evaluate(gradientTime);
		for (int i=0; i<windows.Length; i++)
			windows[i].SetColor("_Color", curWindow);
		// Windows whose red channel exceeds 0.5 pulse between 75% and full brightness with the
		// same timing as the torches.
		if (Application.isPlaying && curWindow.r > 0.5f) {
			float rnd = Flicker(flickerDuration, 0f, 1f);
			curWindow = Color.Lerp(curWindow*0.75f, curWindow, rnd);
			for (int i=0; i<windows.Length; i++)
				windows[i].SetColor("_Color", curWindow);
		}
		
		//Night Stars
		curStar = starGrad.Evaluate(gradientTime);
		for (int i=0; i<stars.Length; i++)
			stars[i].SetColor("_StarAlpha", curStar);
		
		//Sun Sky
		curSunSky = sunSkyGrad.Evaluate(gradientTime);
		sunSkyLight.color = curSunSky;
		Vector3 angles = Vector3.zero;
		// At time 0 the flare is at 270 degrees, at 0.5 at 90, and at 1 at -90, one full turn per
		// day.
		angles.x = Mathf.Lerp(270, -90, gradientTime);
		sunFlare.localEulerAngles = angles;
		angles.x = Mathf.Lerp(55, -305, gradientTime);
		sunSkyLight.transform.localEulerAngles = angles;
	}
	
	float Flicker (float duration, float min, float max) {
		// One cosine period lasts duration seconds and is remapped to 0..1, then to min..max; with
		// duration 2, Time 0 gives max and Time 1 gives min.
		float flicker = Time.time / duration * 2.0f * Mathf.PI;
		float cosine = (Mathf.Cos(flicker) * 0.5f) + 0.5f;
		cosine = Mathf.Lerp(min, max, cosine);
		return cosine;
	}
}
