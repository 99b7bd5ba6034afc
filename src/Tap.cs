/*
 * Simulates a sink tap with a stoppered drain. A rotation input opens or closes the tap, a
 * movement input lifts or seats the stopper, and the sink reports when it is empty. Each change
 * reruns TurnOnOffWater, which clears all pipe emitters, lets the spout (pipeTargets[0]) emit
 * while the tap is on and, with the stopper lifted, lets one drain pipe emit while the tap runs or
 * the sink still holds water. The tap state is forwarded to the sink, and a disassembled hose
 * prerequisite shuts the tap off for good.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Objects/Tap")]
public class Tap : MonoBehaviour {
	public Disassemble[] pipeTargets;
	public AudioClip tapSoundClip;
	public AudioClip drainSoundClip;
	public Disassemble[] prereqHose;
	public Sink sink;
	private AudioSource tapAudioSrc;
	private AudioSource drainAudioSrc;
	private bool isOn, sinkHasWater, canOn = true, stopperOn = true;
	private Disassemble pipeTarget0;
	
	protected void Start() {
		if(tapSoundClip) {
			GameObject obj = new GameObject("Tap sound");
			tapAudioSrc = obj.AddComponent< AudioSource>();
			obj.transform.position = transform.position;
			tapAudioSrc.playOnAwake = false;
			tapAudioSrc.loop = true;
			tapAudioSrc.clip = tapSoundClip;
			tapAudioSrc.rolloffMode = AudioRolloffMode.Linear;
		}
		if(drainSoundClip) {
			GameObject obj = new GameObject("Drain sound");
			drainAudioSrc = obj.AddComponent< AudioSource>();
			obj.transform.position = transform.position;
			drainAudioSrc.playOnAwake = false;
			drainAudioSrc.loop = true;
			drainAudioSrc.clip = drainSoundClip;
			drainAudioSrc.rolloffMode = AudioRolloffMode.Linear;
		}
	}
	
	public void OnLinkedDisassemble() {
		foreach(Disassemble prereq in prereqHose) {
			if(prereq.GetDisassembled()) {
				isOn = false;
				canOn = false;
				if(sink)
					sink.OnTapOnOff(isOn);
				break;
			}
		}
		StartCoroutine(TurnOnOffWater());
	}
	
	public void OnLinkedRotation(float angle) {
		if(!canOn)
			return;
		// Uses the absolute angle, so turning either way past 5 degrees opens the tap; the
		// coroutine and the sink notice run only when the state actually changes.
		if(Mathf.Abs(angle) > 5) {
			if(!isOn) {
				isOn = true;
				StartCoroutine(TurnOnOffWater());
				if(sink)
					sink.OnTapOnOff(isOn);
			}
		}
		else if(isOn) {
			isOn = false;
			StartCoroutine(TurnOnOffWater());
			if(sink)
				sink.OnTapOnOff(isOn);
		}
	}
	
	public void OnLinkedMovement(float distance) {
		// A stopper displacement above 0.01 counts as lifted, which opens the drain.
		if(distance > 0.01) {
			if(stopperOn) {
				stopperOn = false;
				StartCoroutine(TurnOnOffWater());
			}
		}
		else if(!stopperOn) {
			stopperOn = true;
			StartCoroutine(TurnOnOffWater());
		}
	}
	
	public void OnSinkEmpty(bool isEmpty) {
		sinkHasWater = !isEmpty;
		StartCoroutine(TurnOnOffWater());
	}
	
	// Turn water on or off
	private IEnumerator TurnOnOffWater() {
		bool waterDraining = false;
		foreach(Disassemble pipeTarget in pipeTargets) {
			ParticleEmitter[] emitters = pipeTarget.GetComponentsInChildren< ParticleEmitter>();
			foreach(ParticleEmitter emitter in emitters)
				emitter.emit = false;
		}
		if(!stopperOn) {
			// Starts at index 1 because index 0 is the spout, and stops at the last pipe before
			// the first disassembled one. With pipes 0–3 and pipe 3 disassembled, the drain emits
			// from pipe 2.
			for(int i=1;i<pipeTargets.Length;i++) {
				pipeTarget0 = pipeTargets[i];
				if(i<pipeTargets.Length-1 && pipeTargets[i+1].GetDisassembled())
					break;
			}
			ParticleEmitter[] emitters = pipeTarget0.GetComponentsInChildren< ParticleEmitter>();
			foreach(ParticleEmitter emitter in emitters) {
				// waterDraining stays false while the stopper is seated, which later pauses the
				// drain sound.
				waterDraining = isOn || sinkHasWater;
				emitter.emit = waterDraining;
			}
		}
		if(pipeTargets.Length > 0) {
			ParticleEmitter[] emitters = pipeTargets[0].GetComponentsInChildren< ParticleEmitter>();
			foreach(ParticleEmitter emitter in emitters)
				emitter.emit = isOn;
		}
		if(tapAudioSrc) {
			// The two waits run one after the other, so when both sources exist the drain sound
			// changes 0.5 s after the call.
			yield return new WaitForSeconds(0.25f);
			if(isOn) tapAudioSrc.Play();
			else tapAudioSrc.Pause();
		}
		if(drainAudioSrc) {
			yield return new WaitForSeconds(0.25f);
			if(waterDraining) drainAudioSrc.Play();
			else drainAudioSrc.Pause();
		}
	}
}
