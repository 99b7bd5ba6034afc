/*
 * Plays a close sound when the door's linked angle comes within openThreshold of zero and an open
 * sound when it leaves that band. The closed flag makes each sound fire once per crossing. Nothing
 * happens after the part is disassembled.
 */
using UnityEngine;

[AddComponentMenu("Objects/Safe Door Close")]
public class SafeDoorClose : MonoBehaviour {
	public 	AudioClip 	doorCloseSound;
	public 	AudioClip 	doorOpenSound;
	public	bool		closed = false;
	private Disassemble dis;
	public float openThreshold = 0.1f;
	
	protected void Start() {
		dis = GetComponent<Disassemble>();
	}
	
	
	public void OnLinkedRotation ( float angle ) {
		if (dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		// With the default of 0.1, an angle of 0.05 marks the door closed; later calls stay silent
		// until the angle exceeds 0.1.
		if (Mathf.Abs(angle) <= openThreshold && !closed) {
			closed = true;
			if (doorCloseSound) {
				GameObject doorSoundObj = new GameObject("Door close sound");
				AudioSource doorSoundSrc = doorSoundObj.AddComponent<AudioSource>();
				doorSoundObj.transform.position = transform.position;
				doorSoundSrc.playOnAwake = false;
				doorSoundSrc.clip = doorCloseSound;
				doorSoundSrc.rolloffMode = AudioRolloffMode.Linear;
				doorSoundSrc.Play();
				Destroy(doorSoundObj, doorCloseSound.length);
			}
		} else if (Mathf.Abs(angle) > openThreshold && closed) {
			closed = false;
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
