/*
 * Starts or stops every child particle emitter after set delays when a linked touch asks for on or
 * off, ignoring requests that match the current state. On any disassembly state other than
 * Assembled, it turns the emitters off and locks itself.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/ParticleLinked")]
public class ParticleLinked : MonoBehaviour
{
	public bool on = false;
	public float emitterOnDelay = 0;
	public float emitterOffDelay = 0;
	
	public bool canOn = true;
	
	public void OnLinkedTouch(bool onState)
	{
		if(canOn)
		{
			if(!on && onState)
				StartCoroutine(On ());
			else if(on && !onState)
				StartCoroutine(Off ());
		}
	}
	
	IEnumerator On()
	{
		if(canOn && !on)
		{
			// on flips before the delay, so a repeated on request during the wait is ignored.
			on = true;
			
			yield return new WaitForSeconds(emitterOnDelay);
			
			ParticleEmitter[] childemitters = GetComponentsInChildren<ParticleEmitter>();
			foreach(ParticleEmitter childemitter in childemitters)
				childemitter.emit = true;
		}
	}
	
	IEnumerator Off()
	{
		on = false;
		
		yield return new WaitForSeconds(emitterOffDelay);
	
		ParticleEmitter[] childemitters = GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter childemitter in childemitters)
			childemitter.emit = false;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(distate != DisassembleState.Assembled)
		{
			StartCoroutine(Off ());
			
			canOn = false;
		}
	}
}
