/*
 * Moves a random Perlin sample point diagonally by speed per second on each call, and rescales the
 * 0–1 output to -1..1.
 */
using UnityEngine;

class Noise {

	private Vector2 seed;
	private float speed;

	public Noise(float speed){
		seed = new Vector2(Random.value, Random.value);
		this.speed = speed;
	}

	// Returns a smooth value between -1 and 1
	public float Update(){
		seed += Vector2.one * speed * Time.deltaTime;
		return Mathf.PerlinNoise(seed.x, seed.y) * 2f - 1f;
	}
}
