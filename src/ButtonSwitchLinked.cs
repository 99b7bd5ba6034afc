/*
 * Follows the on/off state sent by another switch through OnLinkedTouch, moving into the matching
 * pose, clicking, and relaying the state to its own touchListeners.
 */
using UnityEngine;

[AddComponentMenu("Objects/ButtonSwitchLinked")]
public class ButtonSwitchLinked : MonoBehaviour {
	public GameObject[] touchListeners=new GameObject[0];
	public bool isOn=false;
	public bool canOn = true;
	public bool singleShot;
	public AudioClip onSoundClip;
	public AudioClip offSoundClip;
	public Vector3 offRotate;
	public Vector3 onRotate;
	public Vector3 offTranslate;
	public Vector3 onTranslate;
	
	Disassemble dis;

	protected void Start() {
		dis = GetComponent<Disassemble>();
	}


	/// <summary>
	/// Raises the linked touch event
	/// </summary>
	public void OnLinkedTouch (bool onState)
	{
		
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		if(!canOn)
			return;

		// Only a change of state acts; a repeated state returns before the singleShot lock, sound
		// and relay, so two switches listing each other stop after one exchange.
		if(!isOn && onState == true) {
			isOn=onState;
			transform.Translate(onTranslate);
			// Rotate takes Euler angles here, unlike the axis-angle turn in ButtonSwitch.
			transform.Rotate(onRotate);
		}
		else if(isOn && onState == false) {
			isOn=onState;
			transform.Translate(offTranslate);
			transform.Rotate(offRotate);
		} else
			return;
		
		if(singleShot)
			canOn=false;
		
		if(onSoundClip && offSoundClip) {
			GameObject go=new GameObject("Button sound");
			AudioSource audiosrc=go.AddComponent<AudioSource>();
			go.transform.position = transform.position;
			audiosrc.playOnAwake = false;
			audiosrc.rolloffMode=AudioRolloffMode.Linear;
			if(isOn)
				audiosrc.clip = onSoundClip;
			else
				audiosrc.clip = offSoundClip;
			audiosrc.Play();
			Destroy(go, audiosrc.clip.length);
		}

		foreach(GameObject touchlistener in touchListeners) {
			touchlistener.SendMessage("OnLinkedTouch", isOn, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Any state other than Assembled locks the switch.
	/// </summary>
	public void OnLinkedDisassemble(DisassembleState distate) {
		
		if(distate!=DisassembleState.Assembled) 
			canOn=false;
	}
}
