/*
 * Turns a linked sliding distance into an on/off switch with two thresholds, playing a click on
 * each change and forwarding the distance to touchListeners, plus the new state whenever it
 * changes.
 */
using UnityEngine;

[AddComponentMenu("Objects/ButtonSlideSwitch")]
public class ButtonSlideSwitch : MonoBehaviour {
	public GameObject[] touchListeners=new GameObject[0];
	public bool isOn=false;
	public bool canOn = true;
	public AudioClip onSoundClip;
	public AudioClip offSoundClip;
	public float onDistance;
	public float offDistance;  // offDistance is assumed to be smaller than onDistance
	
	Disassemble dis;

	protected void Start() {
		dis = GetComponent<Disassemble>();
	}


	/// <summary>
	/// Raises the linked touch event
	/// </summary>

	public void OnLinkedMovement(float distance){
		bool touched=false;
		
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		if(!canOn)
			return;
		
		// The gap between thresholds stops flicker: with onDistance 0.8 and offDistance 0.2, a
		// distance of 0.5 keeps whatever state the switch already had.
		if(!isOn && distance>onDistance) {
			isOn=true;
			touched=true;
		} 
		if (isOn && distance<offDistance) {
			isOn=false;
			touched=true;
		}
		if(touched && onSoundClip && offSoundClip) {
			GameObject go=new GameObject("Button sound");
			AudioSource audiosrc=go.AddComponent("AudioSource") as AudioSource;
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
			touchlistener.SendMessage("OnLinkedMovement", distance, SendMessageOptions.DontRequireReceiver);
			if(touched)
				touchlistener.SendMessage("OnLinkedTouch", isOn, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnLinkedDisassemble(DisassembleState distate) {
		
		if(distate==DisassembleState.Disassembled) {
			// Feeding zero first, while canOn is still true, switches it off and tells listeners;
			// once canOn is cleared every later movement is ignored.
			OnLinkedMovement(0.0f);
			canOn=false;
		}
	}

}
