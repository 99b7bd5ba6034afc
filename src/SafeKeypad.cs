/*
 * Each keypad key appends its digit to a code shared by all keys. When the last four digits match
 * combination, the safe door handle, the parent and every Disassemble beneath the parent become
 * removable. A key ignores presses once it is removable.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/Safe Keypad")]
public class SafeKeypad : MonoBehaviour {
	public Disassemble	safeDoorHandle;
	public static int		combination = 7331;
	public int myNumber;
	public AudioClip beepSoundClip;
	public AudioClip unlockSoundClip;
	
	/// <summary>
	/// Static, so every key writes into the same running code.
	/// </summary>
	private static int		currentCombination;
	private Disassemble		dis;
	
	protected void Start() {
		dis = GetComponent<Disassemble>();
	}
	
	public IEnumerator OnTouch() {
		if (dis && dis.canDisassemble)
			yield break;
		
		currentCombination = currentCombination * 10 + myNumber;
		// Keeps only the last four digits; for example, 1234 followed by 5 gives 12345, which is
		// reduced to 2345.
		if (currentCombination > 9999)
			currentCombination %= 10000;
		print("currentCombination: "+currentCombination);
		
		if (beepSoundClip) {
			GameObject beepObj = new GameObject("Beep sound");
			AudioSource beepSource = beepObj.AddComponent<AudioSource>();
			beepObj.transform.position = transform.position;
			beepSource.playOnAwake = false;
			beepSource.clip = beepSoundClip;
			beepSource.Play();
			Destroy(beepObj, beepSoundClip.length);
		}
		
		if (currentCombination == combination) {
			print("unlocked combination");
			if (safeDoorHandle) {
				safeDoorHandle.canDisassemble = true;
				safeDoorHandle.disassembleOnExceedConstraint = false;
			}
			
			if (transform.parent) {
				Disassemble parentDis = transform.parent.GetComponent<Disassemble>();
				if (parentDis)
					parentDis.canDisassemble = true;
				// GetComponentsInChildren also returns the parent itself and this key, so later
				// presses on this key are ignored.
				Disassemble[] dises = transform.parent.GetComponentsInChildren<Disassemble>();
				foreach (Disassemble child in dises) {
					child.canDisassemble = true;
				}
			}
			
			if (unlockSoundClip) {
				// The unlock sound plays half a second after the beep.
				yield return new WaitForSeconds(0.5f);
				GameObject lockObj = new GameObject("Unlock sound");
				AudioSource lockSource = lockObj.AddComponent<AudioSource>();
				lockObj.transform.position = transform.position;
				lockSource.playOnAwake = false;
				lockSource.clip = unlockSoundClip;
				lockSource.Play();
				Destroy(lockObj, unlockSoundClip.length);		
			}
		}
	}
}
