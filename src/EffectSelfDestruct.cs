/*
 * Destroys its GameObject once the attached particle system's duration has elapsed.
 */
using UnityEngine;

public class EffectSelfDestruct : MonoBehaviour {

	void Start () {
        ParticleSystem pSystem = (ParticleSystem)gameObject.GetComponent("ParticleSystem");
        Destroy(gameObject, pSystem.duration);
	}
}
