/*
 * Drives an espresso machine button: a touch toggles extraction, and a coroutine runs it as a
 * blinking countdown of about one second per step until extractionTime steps pass or the shot is
 * stopped. While it runs, the other buttons get OnButtonEnable(false), and they get true when it
 * finishes, unless this button was locked by disassembly; the same message from those buttons
 * gates this one. Particle emitters under one portafilter target show the flow. Optional clips
 * play on press, loop while pumping and play on stop. A linked disassembly locks the button for
 * good when any prerequisite part is already disassembled.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/EspressoShot")]
public class EspressoShot : MonoBehaviour 
{	
	public Disassemble[] portafilterTargets;
	public Disassemble[] prereqEspressos;
	public float extractionTime = 18;
	public GameObject[] otherButtons;
	public Texture2D offButtons;
	public Texture2D onButtons;
	public AudioClip onSoundClip;
	public AudioClip pumpSoundClip;
	public AudioClip offSoundClip;
	
	/// <summary>
	/// Cleared while another button is running or after disassembly; OnTouch ignores touches while
	/// it is false.
	/// </summary>
	bool canOn = true;
	/// <summary>
	/// Counts finished blink steps; while nonzero, a newly started coroutine only updates the
	/// emitters and exits, so a second countdown never runs alongside the first.
	/// </summary>
	float currentTime;
	public bool isOn;
	bool disassembled;
	Disassemble portafilterTarget0;
	AudioSource pumpAudioSrc;
	
	protected void Start()
	{
		if(pumpSoundClip)
		{
			// A separate looping source at the button's position keeps the pump sound going
			// through extraction until it is paused.
			GameObject go = new GameObject("Pump sound");
			pumpAudioSrc = go.AddComponent<AudioSource>();
			
			go.transform.position = transform.position;
			
			pumpAudioSrc.playOnAwake = false;
			pumpAudioSrc.loop = true;
			pumpAudioSrc.clip = pumpSoundClip;
            pumpAudioSrc.rolloffMode = AudioRolloffMode.Linear;
		}
	}
	
	public void OnTouch()
	{
		if(!canOn)
			return;
		
		// A second touch during extraction clears isOn, and the running loop checks it on each
		// step and stops.
		isOn = !isOn;
		
		StartCoroutine(TurnOnOffEspresso());
		
		foreach(GameObject otherbutton in otherButtons)
			otherbutton.SendMessage("OnButtonEnable", !isOn, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnButtonEnable(bool isEnable)
	{
		canOn = isEnable;
		// The texture follows the enabled state, so a disabled button shows the off texture.
		GetComponent<Renderer>().materials[0].mainTexture = isEnable? onButtons : offButtons;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(distate == DisassembleState.Disassembled)
		{
			//check if any prereq espresso disassembled, if the case then disassemble this one immediately
			foreach(Disassemble espresso in prereqEspressos)
			{
				if(espresso.GetDisassembled())
				{
					isOn = false;
					canOn = false;
					disassembled = true;
					currentTime = 0;
					GetComponent<Renderer>().materials[0].mainTexture = offButtons;
					break;
				}
			}
	
			// This also runs when no prerequisite matched. When one did, isOn is false, so it only
			// turns off the emitters, plays the off sound and leaves the other buttons locked.
			StartCoroutine(TurnOnOffEspresso());
		}
	}
	
	IEnumerator TurnOnOffEspresso()
	{
		foreach(Disassemble portafilterTarget in portafilterTargets)
		{
			ParticleEmitter[] emitters = portafilterTarget.GetComponentsInChildren<ParticleEmitter>();
			foreach(ParticleEmitter emitter in emitters)
				emitter.emit = false;
			
			// Picks the target just before the first one whose successor is disassembled, else the
			// last one: with three targets and only target 2 disassembled, the scan stops at
			// target 1.
			for(int j=0; j<portafilterTargets.Length; j++)
			{
				portafilterTarget0 = portafilterTargets[j];
				
				if(j<portafilterTargets.Length-1 && portafilterTargets[j+1].GetDisassembled())
					break;
			}
		}
		
		ParticleEmitter[] emitters2 = portafilterTarget0.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters2)
			emitter.emit = isOn;
		
		if(currentTime > 0)
			yield break;
		
		// The pump loop starts a quarter second after the press click, and the click object is
		// destroyed once its clip has played.
		if(isOn && onSoundClip && pumpAudioSrc)
		{
			GameObject onsoundgo = new GameObject("Button On sound");
			AudioSource onsoundaudiosrc = onsoundgo.AddComponent<AudioSource>();
			
			onsoundgo.transform.position = transform.position;
			
			onsoundaudiosrc.playOnAwake = false;
			onsoundaudiosrc.clip = onSoundClip;
            onsoundaudiosrc.rolloffMode = AudioRolloffMode.Linear;
            onsoundaudiosrc.Play();
			
			yield return new WaitForSeconds(0.25f);
			
			pumpAudioSrc.Play();
			
			Destroy(onsoundgo, onsoundaudiosrc.clip.length);
		}
		
		// Each pass blinks the texture off and on over one second, so extractionTime 18 gives
		// about 18 seconds; clearing isOn or canOn ends it early.
		while(currentTime < extractionTime && isOn && canOn)
		{
			print("espresso shot: "+currentTime);
			GetComponent<Renderer>().materials[0].mainTexture = offButtons;
			yield return new WaitForSeconds(0.5f);
			GetComponent<Renderer>().materials[0].mainTexture = onButtons;
			yield return new WaitForSeconds(0.5f);
			
			currentTime += 1;
		}
		currentTime = 0;
		isOn = false;
		
		emitters2 = portafilterTarget0.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter emitter in emitters2)
			emitter.emit = false;
		
		if(!isOn && offSoundClip && pumpAudioSrc)
		{
			pumpAudioSrc.Pause();
			
			GameObject offsoundgo = new GameObject("Button Off sound");
			AudioSource offsoundaudiosrc = offsoundgo.AddComponent<AudioSource>();
			
			offsoundgo.transform.position = transform.position;
			
			offsoundaudiosrc.playOnAwake = false;
			offsoundaudiosrc.rolloffMode = AudioRolloffMode.Linear;
			offsoundaudiosrc.clip = offSoundClip;
            offsoundaudiosrc.Play();
			
			Destroy(offsoundgo, offsoundaudiosrc.clip.length);
		}
		
		// isOn is false here, so unlocked buttons send true and re-enable the others.
		if(!disassembled)
		{
			foreach(GameObject otherbutton in otherButtons)
				otherbutton.SendMessage("OnButtonEnable", !isOn, SendMessageOptions.DontRequireReceiver);
		}
	}
}
