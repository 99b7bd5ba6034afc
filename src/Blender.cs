using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/Blender")]
public class Blender : MonoBehaviour {
	public bool on = false;
	public Vector3 linkedRotationDirection;
	public float speed=200.0f;
	public bool canOn=true;
	public AudioClip onSoundClip;
	public AudioClip motorSoundClip;
	public Blender jarBlade;
	public Disassemble knob;


	Disassemble dis;
	AudioSource motorAudioSrc;
	float velocity;


	/// <summary>
	/// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	protected void Start() {
		dis = GetComponent<Disassemble>();
		
		//Blender motor sound
		if(motorSoundClip) {
			GameObject soundGo=new GameObject("Blender sound");
			motorAudioSrc=soundGo.AddComponent<AudioSource>();
			soundGo.transform.position = transform.position;
			motorAudioSrc.playOnAwake = false;
			motorAudioSrc.loop=true;
			motorAudioSrc.clip = motorSoundClip;
			motorAudioSrc.rolloffMode=AudioRolloffMode.Linear;
		}
		

	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	protected void Update() {
		
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled && !dis.isExploded)
			return;
		
		if(on) {
			transform.Rotate(speed*linkedRotationDirection*Time.deltaTime);
			velocity=speed;
		}
		else if(velocity>0.0f) {
			transform.Rotate(velocity*linkedRotationDirection*Time.deltaTime);
			velocity -= 0.25f*speed*Time.deltaTime;
			if(velocity<0.0f)
				velocity=0.0f;
		}
	}
	
	/// <summary>
	/// Raises the linked rotation event from LinkedRotation
	/// </summary>
	public IEnumerator OnLinkedRotation(float angle) {
		
		
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			yield break;
		
		if(!canOn) // HACK: fixing a bug where second DisassembleState.Intact calls OnLinkedRotation to turn Blender on
			yield break;
		
		if(Mathf.Abs(angle)>30.0f) {
			speed=7.5f*Mathf.Abs(angle)-25.0f;
			
			if(onSoundClip && !on) {
				on = true;
				GameObject go=new GameObject("Blender Knob sound");
				AudioSource audiosrc=go.AddComponent<AudioSource>();
				go.transform.position = transform.position;
				audiosrc.playOnAwake = false;
				audiosrc.clip = onSoundClip;
				audiosrc.Play();
				Destroy(go, audiosrc.clip.length);
				
				if(motorAudioSrc) { // if there's a blender object, we set the motor to turn on.
					motorAudioSrc.pitch=speed/400.0f;
					yield return new WaitForSeconds(0.25f);
					motorAudioSrc.Play();
				}
			}
			if(motorAudioSrc) {									// motor has to keep on with the blender, but we have to wait
				motorAudioSrc.pitch=1.0f/480.0f*Mathf.Abs(angle)+0.4375f;	// a bit (see above)
			}
			on = true;
		} 
		else if(on) {
			on = false;
			if(onSoundClip) {
				GameObject goff=new GameObject("Blender Knob sound");
				AudioSource audiosrcoff=goff.AddComponent<AudioSource>();
				goff.transform.position = transform.position;
				audiosrcoff.playOnAwake = false;
				audiosrcoff.clip = onSoundClip;
				audiosrcoff.Play();
				Destroy(goff, audiosrcoff.clip.length);
				
				if(motorAudioSrc) { // if there's a blender object, we set the motor to turn off
					yield return new WaitForSeconds(0.25f);
					motorAudioSrc.Pause();
				}
			}
		}


	}
	
	void Off() {
		
		StartCoroutine(OnLinkedRotation(0));
		canOn=false;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		
		if(distate!=DisassembleState.Assembled) {
			Off();
			if(jarBlade)
				jarBlade.Off();
			if(knob) {
				knob.rotationDirection = Vector3.zero;
				knob.rotationMandatory = false;
				knob.rotationAngle = 0.0f;
				knob.disassembleOnExceedConstraint = true;
				knob.constrainDirection = new Vector3(0,0,-1);
				knob.constrainDistance = 0.5f;
				knob.constrainMandatory = true;
			}
		}
	}

}
