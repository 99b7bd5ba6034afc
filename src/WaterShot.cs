/*
 * Drives an espresso-machine button that pulls a water shot. Touching it starts TurnOnOffPump,
 * which clicks, starts the looping pump, blinks the button for up to extractionTime one-second
 * cycles, then switches everything off and re-enables the other buttons. While the button is on, a
 * knob angle above 5 lets water flow, and TurnOnOffWater switches the named emitters on one chosen
 * portafilter target. Other buttons set this one's availability and texture through
 * OnButtonEnable, and a disassembled prerequisite forces it off and disables it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Objects/WaterShot")]
public class WaterShot : MonoBehaviour {
	public Disassemble[] portafilterTargets;
	public Disassemble[] prereqEspressos;
	public GameObject[] otherButtons;
	public Texture2D offButtons;
	public Texture2D onButtons;
	public AudioClip onSoundClip;
	public AudioClip pumpSoundClip;
	public AudioClip offSoundClip;
	public float extractionTime = 18;
	public string emitterName = "Water";
	private float currentTime;
	private bool isOn, shootWater, canOn = true;
	private Disassemble portafilterTarget0;
	private AudioSource pumpAudioSrc;
	
	protected void Start() {
		if(pumpSoundClip) {
			GameObject obj = new GameObject("Pump sound");
			pumpAudioSrc = obj.AddComponent< AudioSource>();
			obj.transform.position = transform.position;
			pumpAudioSrc.playOnAwake = false;
			pumpAudioSrc.loop = true;
			pumpAudioSrc.clip = pumpSoundClip;
			pumpAudioSrc.rolloffMode = AudioRolloffMode.Linear;
		}
	}
	
	public void OnTouch() {
		if(!canOn)
			return;
		isOn = !isOn;
		StartCoroutine(TurnOnOffPump());
		foreach(GameObject obj in otherButtons)
			obj.SendMessage("OnButtonEnable", !isOn, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnButtonEnable(bool isEnable) {
		canOn = isEnable;
		// The texture shows availability: onButtons when enabled, offButtons when not.
		renderer.materials[0].mainTexture = isEnable ? onButtons : offButtons;
	}
	
	public void OnLinkedDisassemble() {
		foreach(Disassemble prereqEspresso in prereqEspressos) {
			if(prereqEspresso.GetDisassembled()) {
				isOn = false;
				shootWater = false;
				canOn = false;
				renderer.materials[0].mainTexture = offButtons;
				break;
			}
		}
		TurnOnOffWater();
		// After a prerequisite was disassembled, isOn is false, so the coroutine skips its blink
		// loop and goes straight to the shut-down steps.
		StartCoroutine(TurnOnOffPump());
	}
	
	public void OnLinkedRotation(float angle) {
		// Knob changes are ignored while the button is off, and water is recomputed only when the
		// above-5 result flips.
		if(!isOn)
			return;
		bool shootWater0;
		if(angle > 5)
			shootWater0 = true;
		else
			shootWater0 = false;
		if(shootWater0 != shootWater) {
			shootWater = shootWater0;
			TurnOnOffWater();
		}
	}
	
	private void TurnOnOffWater() {
		foreach(Disassemble port in portafilterTargets) {
			ParticleEmitter[] emitters = port.GetComponentsInChildren< ParticleEmitter>();
			foreach(ParticleEmitter emitter in emitters)
				if(emitter.name == emitterName)
					emitter.emit = false;
			for(int i=0;i<portafilterTargets.Length;i++) {
				portafilterTarget0 = portafilterTargets[i];
				if(i<portafilterTargets.Length-1 && portafilterTargets[i+1].GetDisassembled())
					break;
			}
		}
		ParticleEmitter[] emitters2 = portafilterTarget0.GetComponentsInChildren< ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters2)
			if(emitter.name == emitterName)
				emitter.emit = isOn && shootWater;
	}
	
	// Turn on and off lights
	private IEnumerator TurnOnOffPump() {
		if(currentTime > 0)
			yield return 0;
		// Put on sound whenever starts, ignoring audio buffer clipping
		if(isOn && onSoundClip && pumpAudioSrc) {
			GameObject obj = new GameObject("Button On sound");
			AudioSource audiosrc = obj.AddComponent< AudioSource>();
			obj.transform.position = transform.position;
			audiosrc.playOnAwake = false;
			audiosrc.clip = onSoundClip;
			audiosrc.Play();
			// The pump loop starts 0.25 s after the click, and the click object is destroyed once
			// its clip has finished.
			yield return new WaitForSeconds(0.25f);
			pumpAudioSrc.Play();
			Destroy(obj, audiosrc.clip.length);
		}
		while(currentTime < extractionTime && isOn && canOn) {
			print("water shot: "+currentTime);
			renderer.materials[0].mainTexture = offButtons;
			yield return new WaitForSeconds(0.5f);
			renderer.materials[0].mainTexture = onButtons;
			yield return new WaitForSeconds(0.5f);
			currentTime++;
		}
		currentTime = 0;
		// Clearing isOn makes TurnOnOffWater stop the emitters, and it also means the off-sound
		// branch below always passes its isOn check.
		isOn = false;
		TurnOnOffWater();
		// The other buttons are re-enabled only when this one wasn't disabled, so after a
		// disassembled prerequisite they are left as they are.
		if(canOn)
			foreach(GameObject obj in otherButtons)
				obj.SendMessage("OnButtonEnable", true, SendMessageOptions.DontRequireReceiver);
		if(!isOn && offSoundClip && pumpAudioSrc) {
			// Pause sound then put off sfx
			pumpAudioSrc.Pause();
			GameObject obj = new GameObject("Button Off sound");
			AudioSource audiosrc = obj.AddComponent< AudioSource>();
			obj.transform.position = transform.position;
			audiosrc.playOnAwake = false;
			audiosrc.clip = offSoundClip;
			audiosrc.Play();
			Destroy(obj, audiosrc.clip.length);
		}
	}
}
