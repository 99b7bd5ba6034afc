/*
 * Toggles a shower. Each touch flips isOn, plays the on or off click and reruns TurnOnOffShower.
 * That method silences every target's particles, then restarts them on just one chosen outlet
 * along with a looping pump sound. Disassembly of a prerequisite shower switches the shower off
 * for good, and a broken joint reruns the outlet choice.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/Shower")]
public class ShowerButton : MonoBehaviour {
	public 	Disassemble[] showerTargets;
	public	Disassemble[] prereqShowers;
	public	bool	isOn;
	public	bool canOn = true;
	public	AudioClip	onSoundClip;
	public	AudioClip	pumpSoundClip;
	public	AudioClip	offSoundClip;
	
	private AudioSource pumpAudioSrc;
	private Disassemble showerTarget;
	
	protected void Start() {
		if (pumpSoundClip) {
			GameObject pumpSoundObj = new GameObject("Shower sound");
			pumpAudioSrc = pumpSoundObj.AddComponent<AudioSource>();
			pumpSoundObj.transform.position = transform.position;
			pumpAudioSrc.playOnAwake = false;
			pumpAudioSrc.loop = true;
			pumpAudioSrc.clip = pumpSoundClip;
			pumpAudioSrc.rolloffMode = AudioRolloffMode.Linear;
		}		
	}
	
	public void OnTouch() {
		if (!canOn)
			return;
		
		isOn = !isOn;
				
		if (onSoundClip && offSoundClip) {
			GameObject buttonSoundObj = new GameObject("Shower Button sound");
			AudioSource buttonSoundSrc = buttonSoundObj.AddComponent<AudioSource>();
			buttonSoundObj.transform.position = transform.position;
			buttonSoundSrc.playOnAwake = false;
			if (isOn) {
				buttonSoundSrc.clip = onSoundClip;
			} else {
				buttonSoundSrc.clip = offSoundClip;
			}
			buttonSoundSrc.Play();
			Destroy(buttonSoundObj, buttonSoundSrc.clip.length);		
		}
		
		StartCoroutine(TurnOnOffShower());
	}
	
	public void OnLinkedDisassemble() {
		foreach (Disassemble dis in prereqShowers) {
			if (dis.GetDisassembled()) {
				isOn = false;
				// canOn stays false, so OnTouch no longer toggles.
				canOn = false;
				break;
			}
		}
		StartCoroutine(TurnOnOffShower());
	}
	
	public IEnumerator OnJointBreak() {
		// Waits until the end of the frame so the broken joint is gone before the FixedJoint
		// checks run.
		yield return new WaitForEndOfFrame();
		StartCoroutine(TurnOnOffShower());
	}
	
	
	private IEnumerator TurnOnOffShower() {
		foreach (Disassemble shower in showerTargets) {
			ParticleEmitter[] emitters = shower.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter emitter in emitters) {
				emitter.emit = false;
			}
			ParticleSystem[] systems = shower.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem system in systems) {
				system.Stop();
			}
		}
		
		
		// Needs at least four targets. Outlet 0 sprays if target 1 is not fixed; otherwise outlet
		// 2 sprays if target 3 is not fixed.
		if (showerTargets[1].gameObject.GetComponent<FixedJoint>()==null) {
			showerTarget = showerTargets[0];
		} else if (showerTargets[3].gameObject.GetComponent<FixedJoint>()==null) {
			showerTarget = showerTargets[2];
		} else {
			// Otherwise the outlet is the last target before the first one that is disassembled or
			// in progress. For example, with target 3 in progress, target 2 sprays; if no target
			// matches, the last target sprays.
			for (int i=0; i<showerTargets.Length; i++) {
				showerTarget = showerTargets[i];
				if (i<showerTargets.Length-1 && (showerTargets[i+1].GetDisassembleState()==DisassembleState.Disassembled || showerTargets[i+1].GetDisassembleState()==DisassembleState.InProgress))
					break;
			}
		}
		
		ParticleEmitter[] showerEmitters = showerTarget.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter showerEmitter in showerEmitters) {
			showerEmitter.emit = isOn;
		}
		
		ParticleSystem[] showerSyss = showerTarget.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem showerSys in showerSyss) {
			if (isOn)
				showerSys.Play();
			else
				showerSys.Stop();
		}
		
		if (pumpAudioSrc) {
			// Pause, not Stop, so the looping pump resumes where it left off.
			yield return new WaitForSeconds(0.25f);
			if (isOn)
				pumpAudioSrc.Play();
			else
				pumpAudioSrc.Pause();
		}
	}	
}
