/*
 * Plays a close sound once when a linked movement brings the drawer to a distance of 0.1 or less,
 * re-arming when it opens past that.
 */
using UnityEngine;

[AddComponentMenu("Objects/Drawer")]
public class Drawer : MonoBehaviour {
	
	public AudioClip closeSoundClip;
	Disassemble dis;
	bool closed;

	protected void Start() {
		dis = GetComponent<Disassemble>();
	}

	/// <summary>
	/// Raises the linked movement event from LinkedMovement
	/// </summary>
	public void OnLinkedMovement (float distance)
	{

		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		// Example: distances 0.3, 0.05, 0.02, 0.2, 0.08 play the sound at 0.05 and 0.08 only.
		if(distance<=0.1 && !closed) {
			closed=true;
			GameObject go=new GameObject("Drawer close sound");
			AudioSource audiosrc=go.AddComponent<AudioSource>();
			go.transform.position = transform.position;
			audiosrc.playOnAwake = false;
			audiosrc.clip = closeSoundClip;
			audiosrc.rolloffMode=AudioRolloffMode.Linear;
			audiosrc.Play();
			Destroy(go, audiosrc.clip.length);
		} else if(distance>0.1) {
			closed=false;
		}

	}
}
