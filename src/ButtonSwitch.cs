/*
 * Flips a switch on each touch, moving and turning it into the on or off pose, clicking, and
 * telling touchListeners the new state; it can lock after one use, stay in one state, or turn
 * itself back off after a timer.
 */
using UnityEngine;

[AddComponentMenu("Objects/ButtonSwitch")]
public class ButtonSwitch : MonoBehaviour {
	public GameObject[] touchListeners=new GameObject[0];
	public bool isOn=false;
	public bool canOn = true;
	public bool singleShot;
	public bool singleState;
	public AudioClip onSoundClip;
	public AudioClip offSoundClip;
	public Vector3 offRotate;
	public Vector3 onRotate;
	public Vector3 offTranslate;
	public Vector3 onTranslate;
	public float offTimer;
	
	Disassemble dis;

	protected void Start() {
		dis = GetComponent<Disassemble>();
	}


	/// <summary>
	/// Raises the linked touch event
	/// </summary>
	public void OnTouch() {
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		if(!canOn)
			return;
		
		if(!singleState)
			isOn=!isOn;
		
		if(singleShot)
			canOn=false;
		
		
		if(isOn) {
			transform.Translate(onTranslate);
			// onRotate is both axis and angle: (0,0,30) turns 30 degrees about local z.
			transform.localRotation*=Quaternion.AngleAxis(onRotate.magnitude, onRotate);
			if(offTimer>0.0f) {
				// Calls OnTouch again later to flip back off; turning off first cancels any
				// pending call. Under singleShot the timed call finds canOn false and does
				// nothing.
				Invoke("OnTouch", offTimer);
			}
		}
		else {
			transform.Translate(offTranslate);
			transform.localRotation*=Quaternion.AngleAxis(offRotate.magnitude, offRotate);
			if(offTimer>0.0f) {
				CancelInvoke("OnTouch");
			}

		}

		if(onSoundClip && offSoundClip) {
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
			touchlistener.SendMessage("OnLinkedTouch", isOn, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnLinkedDisassemble(DisassembleState distate) {
		
		if(distate!=DisassembleState.Assembled) 
			canOn=false;
	}
}
