/*
 * Plays impact sounds through a pool of eight audio objects shared by every instance, with at most
 * two of them playing the same clip. A hit must be faster than 1 and must strike something whose
 * summed collider volume is at least colliderSizeThreshold times this object's own. Any Glass
 * component is hidden while the sound plays and destroyed afterwards. Disassembly and broken glass
 * move collisionSound forward through collisionSounds in order.
 */
using UnityEngine;
using System.Collections;

public class CollisionSound : MonoBehaviour {

	public AudioClip collisionSound;
	public AudioClip[] collisionSounds;
	int collisionIndex;

	public AudioRolloffMode collisionRolloffMode = AudioRolloffMode.Linear;
	
	static int maxSounds = 8;
	static int maxPerSound = 2;
		
	public float colliderSizeThreshold = 0.1f;

	static GameObject[] audioSources;
	
	bool isColliding;
	AudioSource playingSource;
	
	protected void Start () {
		// The first instance creates the array, and any slot left null, such as after its object
		// was destroyed, is filled again here.
		if (audioSources == null) audioSources = new GameObject[maxSounds];
		
		for(int i=0; i<maxSounds; i++) {
			if (audioSources[i] == null) {
				audioSources[i] = new GameObject("Collision sound");
				AudioSource aud = audioSources[i].AddComponent("AudioSource") as AudioSource;
		        aud.playOnAwake = false;
		        aud.priority = 0;
		        aud.rolloffMode = AudioRolloffMode.Linear;
			}
		}
	}       

	public void OnLinkedDisassemble(DisassembleState distate) {
		if (distate == DisassembleState.Disassembled && collisionIndex < collisionSounds.Length) {
			collisionSound = collisionSounds[collisionIndex];
			collisionIndex++;
		}
	}
			
	// A sound cut short by this object's destruction frees its pool slot.
	protected void OnDestroy() {
		if (playingSource) {
			playingSource.clip = null;
			playingSource.name = "Collision sound";
		}
	}
			
	public IEnumerator OnCollisionEnter (Collision collision) {
		float hitmag = collision.relativeVelocity.magnitude;
		// isColliding stops further hits on this object from starting a second sound while one is
		// still playing.
		if (!isColliding && collisionSound && hitmag > 1) {
			
			// skip colliders that are too small compared to this one
			float myVolume = CalculateVolume(gameObject);
			float theirVolume = CalculateVolume(collision.collider.gameObject);
			
			// For example, with a threshold of 0.1 and an own volume of 2, anything smaller than
			// 0.2 is ignored.
			if (theirVolume < colliderSizeThreshold * myVolume) {
				yield break;
			}
			
			isColliding = true;
			
			// count the number of currently playing similar sounds
			// don't play more than maxPerSound
			int soundCount=0;
			for (int i=0; i<maxSounds; i++) {
				// Clips are matched by name, so different clips that share a name are counted
				// together.
				if (audioSources[i].audio.clip) {
					if (audioSources[i].audio.clip.name == collisionSound.name) soundCount++;
				}
			}
			
			// don't recreate glass for a sound that wasn't created
			Glass gls = GetComponent<Glass>();
			if (soundCount >= maxPerSound) {
				if (gls) gls.DestroyGlass();
				isColliding = false;
				yield break;
			}
			
			// hide glass so we can do some calculations
			if (gls) gls.HideGlass();
			
			// find free sound player
			GameObject go = null;
			AudioSource audiosrc = null;
			for (int i=0; i<maxSounds; i++) {
				// A slot is free when its clip is null; the clip is cleared again after playback
				// ends, or when the object that plays it is destroyed.
				if (audioSources[i].audio.clip == null) {
					go = audioSources[i];
					audiosrc = audioSources[i].audio;
					break;
				}
			}
			
			// play sound
			if (go && audiosrc) {
				go.name = "Collision sound "+name;
				go.transform.position = transform.position;
				audiosrc.clip = collisionSound;
				playingSource = audiosrc;
				// Loudness follows impact speed: a hit at 5 plays at 0.5, and AudioSource clamps
				// anything above 10 to full volume.
				audiosrc.volume = hitmag / 10;
				audiosrc.rolloffMode = collisionRolloffMode;
		        audiosrc.Play();
	        
		        yield return new WaitForSeconds(collisionSound.length);
					
				audiosrc.clip = null;
				go.name = "Collision sound";
				playingSource = null;
			}
			
			// destroy glass
			if (gls) {
				gls.DestroyGlass();
				
				// link broken glass to next sound
				if (gls.broken) {
					if (collisionIndex < collisionSounds.Length) {
						collisionSound = collisionSounds[collisionIndex];
						collisionIndex++;
					}
				}
			}
			
			isColliding = false;
		}
	}
    
	static float CalculateVolume(GameObject gm) {
				
		// Walks up through parents that carry Disassemble, so the whole assembly is measured
		// instead of a single part.
		GameObject rootDisassemble = gm;
		Transform t = gm.transform.parent;
		while (t) {
			Disassemble dis = t.GetComponent<Disassemble>();
			if (dis) {
				rootDisassemble = t.gameObject;
				t = rootDisassemble.transform.parent;
			} else {
				t = null;
			}
		}
		
		Collider[] cs = rootDisassemble.GetComponentsInChildren<Collider>();
		float val = 0;
		foreach (Collider c in cs) {
			// Adds up the world-space axis-aligned bounding volume of every collider in the
			// assembly.
			val += c.bounds.size.x * c.bounds.size.y * c.bounds.size.z;
		}
		
		return val;
	}
}
