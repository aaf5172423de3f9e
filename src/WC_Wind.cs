/*
 * Animates ambient wind: a looping wind clip plays on one added AudioSource, while a coroutine
 * endlessly eases the multiplier mod toward a random target over a random interval. Sometimes it
 * triggers a gust instead, with a higher target, a three-second ramp and a gust clip on the second
 * source. Each eased step publishes oscillating wind and grass-wind colors as global shader
 * values, with mod scaling their alpha, and sets the loop volume.
 */
using System.Collections;
using UnityEngine;

public class WC_Wind : MonoBehaviour {
    public AudioClip WindClip;
    public AudioClip[] GustClip;
	public AudioSource sourceA;
	public AudioSource sourceB;

	public Vector3 Wind = new Vector3 (0.85f,0.075f,0.4f);
	public float WindIntensity = 0.5f;
	public float GrassWindIntensity = 0.2f;
	public float WindFrequency = 0.75f;
	public float GrassWindFrequency = 1.5f;

	public float minInterval = 5.0F;
	public float maxInterval = 30.0F;
	public float minMod = 0.33f;
	public float maxMod = 2.0f;
    public float mod = 1.0f;
    public int gustChance = 33;

	void Start () {
        sourceA = gameObject.AddComponent<AudioSource>();
        sourceA.loop = true;

        sourceB = gameObject.AddComponent<AudioSource>();
        sourceB.loop = false;

        sourceA.playOnAwake = false;
        sourceB.playOnAwake = false;

        sourceA.clip = WindClip;
        sourceA.Play();

        sourceB.clip = GustClip[randomClip(GustClip)];

        StartCoroutine("WindCycle");
	}

    int randomClip(AudioClip[] clips)
    {
        return Random.Range(0, clips.Length);
    }

    IEnumerator WindCycle()
    {
        //Init Wind Cycler
        while (true)
        {
            float start = mod;
            float end = Random.Range(minMod, maxMod);
            float timer = Random.Range(minInterval, maxInterval);
            int gustTest = Random.Range(0, 100);
            // Random.Range(0, 100) gives 0–99, so a gustChance of 33 passes on 34 of the 100
            // values, and 0 still passes when the roll is 0.
            if(gustChance >= gustTest)
            {
                end = Random.Range(0.8f, 1.2f) * maxMod;
                timer = 3.0f;
                Debug.Log("Gust!");
                sourceB.clip = GustClip[randomClip(GustClip)];
                sourceB.Play();
            }
            float i = 0.0f;
            // i rises at 1/timer per second, so a 10-second timer eases over about 10 seconds.
            // Lerp clamps i once it passes 1.
            float step = 1.0f / timer;
            while (i <= 1.0f)
            {
                i += step * Time.deltaTime;
                mod = Mathf.Lerp(start, end, i);

                Vector3 vWind = Wind * (Mathf.Sin(Time.realtimeSinceStartup * WindFrequency) + 0.5f);
                Color WindRGBA = new Color(vWind.x, vWind.y, vWind.z, WindIntensity * mod);

                Vector3 vGrassWind = Wind * (Mathf.Sin(Time.realtimeSinceStartup * GrassWindFrequency) + 0.5f);
                Color GrassWindRGBA = new Color(vGrassWind.x, vGrassWind.y, vGrassWind.z, GrassWindIntensity * mod);

                Shader.SetGlobalColor("_Wind", WindRGBA);
                Shader.SetGlobalColor("_GrassWind", GrassWindRGBA);

				// Volume is mod scaled against 1.15 × maxMod, so mod 2 with maxMod 2 gives about
				// 0.87.
				sourceA.volume = mod / (maxMod * 1.15f);

                yield return new WaitForSeconds(step * Time.deltaTime);
            }
            yield return null;
        }
    }   
}
