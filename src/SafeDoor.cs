/*
 * When the linked rotation reaches 90 degrees either way, the door and back panel become removable
 * and the open sound plays, but only the first time.
 */
using UnityEngine;

[AddComponentMenu("Objects/Safe Door")]
public class SafeDoor : MonoBehaviour {
	public 	AudioClip 	doorOpenSound;
	public	Disassemble door;
	public Disassemble backPanel;
	public bool played = false;
	
	public void OnLinkedRotation ( float angle ) {
		if (Mathf.Abs(angle) >= 90f) {
			print("door open");
			if (door) {
				door.canDisassemble = true;
				// backPanel is enabled only when door is set.
				backPanel.canDisassemble = true;
			}
			
			if (!played) {
				played = true;
				if (doorOpenSound) {
					GameObject doorSoundObj = new GameObject("Door open sound");
					AudioSource doorSoundSrc = doorSoundObj.AddComponent<AudioSource>();
					doorSoundObj.transform.position = transform.position;
					doorSoundSrc.playOnAwake = false;
					doorSoundSrc.clip = doorOpenSound;
					doorSoundSrc.rolloffMode = AudioRolloffMode.Linear;
					doorSoundSrc.Play();
					Destroy(doorSoundObj, doorOpenSound.length);
				}
			}			
		}
	}
}
