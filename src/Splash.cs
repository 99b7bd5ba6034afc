/*
 * Makes splash particles, ripples and a sound when a rigidbody enters this trigger with enough
 * vertical speed. Sounds come from a small pool of audio objects shared by all Splash instances. A
 * pool entry is free while its clip is null and is released when the clip ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/Splash")]
public class Splash : MonoBehaviour {
	public AudioClip collisionSound;
	public AudioRolloffMode collisionRolloffMode = AudioRolloffMode.Linear;
	
	public float splashThreshold;
	public ParticleEmitter splashPrefab;
	public GameObject ripplePrefab;
	public float waterLevel;
	
	
	private static int maxSounds = 2;
	/// <summary>
	/// Created by the first Start and refilled by later ones if entries were destroyed.
	/// </summary>
	private static GameObject[] audioSources;
		
	protected void Start() {
		if (audioSources == null) {
			audioSources = new GameObject[maxSounds];
		}
		
		for (int i=0; i<maxSounds; i++) {
			if (audioSources[i] == null) {
				audioSources[i] = new GameObject("Collision sound");
				AudioSource audiosrc = audioSources[i].AddComponent<AudioSource>();
				audiosrc.playOnAwake = false;
				audiosrc.priority = 0;
				audiosrc.rolloffMode = AudioRolloffMode.Linear;
			}
		}
	}
	
	protected IEnumerator OnTriggerEnter( Collider otherCollider ) {
		if (otherCollider.gameObject.rigidbody == null)
			yield break;
		
		float hitmag = otherCollider.gameObject.rigidbody.velocity.y;
		
		// Splash effects also need collisionSound; only vertical speed counts, compared by
		// absolute value.
		if (collisionSound && Mathf.Abs(hitmag) > splashThreshold) {
			if (splashPrefab) {
				Vector3 splashPos = otherCollider.gameObject.transform.position;
				// Placed at the object's x and z, but on the water surface.
				splashPos.y = waterLevel;
				ParticleEmitter splash = Instantiate(splashPrefab, splashPos, Quaternion.identity) as ParticleEmitter;
				splash.emit = true;
				if (ripplePrefab) {
					GameObject ripple = Instantiate(ripplePrefab, splashPos, ripplePrefab.transform.rotation) as GameObject;
					ripple.SetActive(true);
				}
			}
			
			GameObject go = null;
			AudioSource audiosrc = null;
			
			for (int i=0; i<maxSounds; i++) {
				if (audioSources[i].audio.clip == null) {
					go = audioSources[i];
					audiosrc = audioSources[i].audio;
					break;
				}
			}
			
			// With both pool entries busy, no sound plays.
			if (go && audiosrc) {
				go.name = "Splash sound " + name;
				go.transform.position = otherCollider.gameObject.transform.position;
				audiosrc.clip = collisionSound;
				audiosrc.rolloffMode = collisionRolloffMode;
				audiosrc.Play();
				yield return new WaitForSeconds(collisionSound.length);
				audiosrc.clip = null;
				go.name = "Splash sound";
			}
		}
	}
	
	
	/// <summary>
	/// Climbs the parents while they carry Disassemble, then sums the x by z bounds footprint of
	/// all colliders under the topmost one. For example, colliders of 1 by 2 and 0.5 by 0.5 give
	/// 2.25.
	/// </summary>
	private static float CalculateArea ( GameObject gm ) {
		// assume dissembleable objects stack on top existing object
		
		GameObject topmostParent = gm;
		Transform curTransform = gm.transform.parent;
		while (curTransform) {
			Disassemble topDis = curTransform.GetComponent<Disassemble>();
			if (topDis) {
				topmostParent = curTransform.gameObject;
				curTransform = topmostParent.transform.parent;
			} else {
				curTransform = null;
			}
		}
		
		Collider[] outsideColliders = topmostParent.GetComponentsInChildren<Collider>();
		float area = 0;
		foreach (Collider outCol in outsideColliders) {
			area += outCol.bounds.size.x * outCol.bounds.size.z;
		}
		
		return area;
	}
}
