/*
 * Each physics step while the blender blade is on, tests whether the target collider's bounds
 * overlap the apple's; on overlap it emits the child particles, hides the apple after one second
 * and destroys it four seconds later.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/Apple")]
public class Apple : MonoBehaviour {
	public Blender blenderBlade;
	public GameObject targetCollider;
	
	protected void FixedUpdate () {
		if (blenderBlade.on) {
			if (targetCollider.collider.bounds.Intersects(collider.bounds)) {
				print ("apple collide");
				StartCoroutine(AppleBlend());
			}
		}
	}
	
	private IEnumerator AppleBlend() {
		ParticleEmitter[] emitters = GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters) {
			emitter.emit = true;
		}
		yield return new WaitForSeconds(1);
		renderer.enabled = false;
		// Trigger mode stops the hidden apple from physically blocking other bodies.
		collider.isTrigger = true;
		yield return new WaitForSeconds(4);
		Destroy(gameObject);
	}
}
