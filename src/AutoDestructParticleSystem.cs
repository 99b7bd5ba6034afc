/*
 * Destroys its game object once the attached particle system is no longer alive.
 */
using UnityEngine;

public class AutoDestructParticleSystem : MonoBehaviour {
	void LateUpdate () {
		if (!particleSystem.IsAlive()) {
			Destroy(gameObject);
		}
	}
}
