/*
 * Breaks an object apart when it is hit faster than a threshold or caught in an explosion,
 * releasing its plain children as loose Disassemble parts. Start records which children will be
 * released. Break shows each child that has PrepRigidbody, gives it Disassemble and TouchAnim,
 * removes any TouchAnimLinked, and detaches it. It then plays a one-shot sound and can destroy the
 * whole object. The broken flag makes sure only the first trigger has any effect.
 */
using UnityEngine;

using System.Collections.Generic;

public class Breakable : MonoBehaviour {
	public float breakThreshold = 1.0f;
	public AudioClip breakSound;
	public GameObject[] breakListeners = new GameObject[0];
	List<Transform> breakChildren = new List<Transform>();
	public bool selfDestruct;
	private bool broken;

	protected void Start () {
		// Children that already own Disassemble are left out, so only children without it are
		// released on break.
		foreach (Transform child in transform) {
			Disassemble d = child.GetComponent<Disassemble>();
			if (!d) {
				breakChildren.Add(child);
			}
		}
	}
	
	public void OnExplode (Bomb bomb) {
		if (!broken) {
			print("breakable explode");
			Break(bomb);
		}
	}
	
	public void OnCollisionEnter (Collision collision) {
		if (broken) return;
		
		float speed = collision.relativeVelocity.magnitude;
		print("breakable hit "+speed);
		
		// Only collision breaks notify listeners, and they pass the impact speed; with a threshold
		// of 1, a hit at 1.5 breaks the object but a hit at exactly 1 does not.
		if (speed > breakThreshold) {
			Break(null);
			
			foreach (GameObject listener in breakListeners) {
				listener.SendMessage("OnBreak", speed, SendMessageOptions.DontRequireReceiver);
			}
		}		
	}
	
	public void Break(Bomb bomb) {
		broken = true;
		
		foreach (Transform child in breakChildren) {
			print("breakable break "+child);
			// Children destroyed since Start leave null entries, and these are skipped.
			if (!child) continue;
		
			PrepRigidbody prep = child.gameObject.GetComponent<PrepRigidbody>();
			if (!prep) continue;
			
			// show child
			child.gameObject.renderer.enabled = true;
			
			// make it disassemblable but only Touch
			Disassemble d = prep.gameObject.GetComponent<Disassemble>();
			if (!d) {
				d = prep.gameObject.AddComponent<Disassemble>();
				prep.gameObject.AddComponent("TouchAnim");
				d.isOptional = true;
				// Only a newly created Disassemble receives the explosion.
				if (bomb) {
					d.OnExplode(bomb);
				}
			}
			
			// vaporize glass!
			TouchAnimLinked anim = prep.gameObject.GetComponent<TouchAnimLinked>();
			if (anim) {
				anim.OnLinkedDeselected();
				Destroy(anim);
			}
			
			// detach
			d.OnDisassemble();
			d.OnDisassemble();
			child.parent = null;
		}

		// break sound
		if (breakSound) {
			GameObject me = new GameObject("Break sound");
			AudioSource audioSrc = me.AddComponent<AudioSource>();
			me.transform.position = transform.position;
			audioSrc.playOnAwake = false;
			audioSrc.clip = breakSound;
			audioSrc.rolloffMode = AudioRolloffMode.Linear;
			audioSrc.Play();
			// The temporary sound object removes itself once the clip has finished playing.
			Destroy(me, audioSrc.clip.length);
		}

		if (selfDestruct) {
			Destroy(gameObject);
		}
	}
}
