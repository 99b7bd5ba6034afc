/*
 * Drives an espresso-machine button that toggles a steam shot. Touching it flips the on state,
 * blinks the button texture for up to extractionTime one-second cycles, and tells every object in
 * otherButtons it can't be turned on while this one is on. The knob rotation decides separately
 * whether steam actually flows, and TurnOnOffWater combines both flags to pick one portafilter
 * target, switch its named emitters and play or pause the looping pump sound. A disassembled
 * prerequisite part forces everything off and disables the button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Objects/SteamShot")]
public class SteamShot : MonoBehaviour {
	public Disassemble[] portafilterTargets;
	public Disassemble[] prereqEspressos;
	public GameObject[] otherButtons;
	public Texture2D offButtons;
	public Texture2D onButtons;
	public AudioClip onSoundClip;
	public AudioClip pumpSoundClip;
	public AudioClip offSoundClip;
	public float extractionTime = 18;
	public string emitterName = "Steam";
	private float currentTime;
	/// <summary>
	/// canOn is cleared by another button's OnButtonEnable(false) or by a disassembled
	/// prerequisite, and OnTouch ignores touches while it is false.
	/// </summary>
	private bool isOn, shootWater, canOn = true;
	private Disassemble portafilterTarget0;
	private AudioSource pumpAudioSrc;
	private float knobAngle;
	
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
		// The click plays only when both click clips and the pump source exist, and its temporary
		// object is destroyed once the clip has finished.
		if(onSoundClip && offSoundClip && pumpAudioSrc) {
			GameObject obj = new GameObject("Button On sound");
			AudioSource audiosrc = obj.AddComponent< AudioSource>();
			obj.transform.position = transform.position;
			audiosrc.playOnAwake = false;
			if(isOn) audiosrc.clip = onSoundClip;
			else audiosrc.clip = offSoundClip;
			audiosrc.rolloffMode = AudioRolloffMode.Linear;
			audiosrc.Play();
			Destroy(obj, audiosrc.clip.length);
		}
		StartCoroutine(TurnOnOffLights());
		// Re-applies the last stored knob angle, so water and pump follow the new on state without
		// waiting for the knob to move.
		OnLinkedRotation(knobAngle);
		foreach(GameObject obj in otherButtons)
			obj.SendMessage("OnButtonEnable", !isOn, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnButtonEnable(bool isEnable) {
		canOn = isEnable;
	}
	
	public void OnLinkedDisassemble() {
		foreach(Disassemble prereqEspresso in prereqEspressos) {
			if(prereqEspresso.GetDisassembled()) {
				isOn = false;
				shootWater = false;
				canOn = false;
				if(pumpAudioSrc)
					pumpAudioSrc.Pause();
				renderer.materials[0].mainTexture = offButtons;
				break;
			}
		}
		TurnOnOffWater();
	}
	
	public void OnLinkedRotation(float angle) {
		knobAngle = angle;
		// The test is strictly greater than 5, so an angle of 5 leaves steam off and 6 turns it
		// on.
		if(knobAngle > 5)
			shootWater = true;
		else
			shootWater = false;
		TurnOnOffWater();
	}
	
	private void TurnOnOffWater() {
		foreach(Disassemble port in portafilterTargets) {
			ParticleEmitter[] emitters = port.GetComponentsInChildren< ParticleEmitter>();
			foreach(ParticleEmitter emitter in emitters)
				if(emitter.name == emitterName)
					emitter.emit = false;
			// Walks forward and stops at the last target before the first disassembled one. With
			// three targets and the second one disassembled, the first is chosen; with none
			// disassembled, the last is.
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
		if(isOn && shootWater && pumpAudioSrc && !pumpAudioSrc.isPlaying)
			pumpAudioSrc.Play();
		else if(!isOn || !shootWater) {
			if(pumpAudioSrc && pumpAudioSrc.isPlaying)
				pumpAudioSrc.Pause();
		}
	}
	
	// Turn on and off lights
	private IEnumerator TurnOnOffLights() {
		// A run that has already counted a cycle is left to continue, so touches during it don't
		// start a second blinking loop.
		if(currentTime > 0)
			yield break;
		while(currentTime < extractionTime && isOn && canOn) {
			print("water shot: "+currentTime);
			renderer.materials[0].mainTexture = onButtons;
			yield return new WaitForSeconds(0.5f);
			renderer.materials[0].mainTexture = offButtons;
			yield return new WaitForSeconds(0.5f);
			// Each pass lasts 1 s (two 0.5 s waits), so an extractionTime of 18 gives at most 18
			// blinks.
			currentTime++;
		}
		currentTime = 0;
	}
}
