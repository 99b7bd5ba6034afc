/*
 * Spins this object about linkedRotationDirection while on and coasts down after it is switched
 * off. Each frame it sends listeners OnLinkedMotor with the dot of its local Euler angles and that
 * axis. Touch toggles it through On and Off coroutines that play an optional start click, a
 * looping running sound and a stop click. A disassembly state other than Assembled switches it off
 * and locks it, and frames are skipped while it is disassembled but not exploded.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Objects/Motor")]
public class Motor : MonoBehaviour 
{
	public bool canOn = true;
	public bool on;
	public Vector3 linkedRotationDirection;
	
	public float speed = 200;
	public float damping = 0.1f; //gets multiplied by speed (damping*speed)

	public GameObject[] motorListeners = new GameObject[0];

	public AudioClip motorOnSoundClip;
	public AudioClip motorSoundClip;
	public AudioClip motorOffSoundClip;
	
	Disassemble dis;
	AudioSource motorAudioSrc;
	
	/// <summary>
	/// The current spin rate in degrees per second, held at speed while on and decayed toward zero
	/// afterwards.
	/// </summary>
	float velocity;
	
	protected void Start()
	{
		dis = GetComponent<Disassemble>();
		
		if(motorSoundClip)
		{
			GameObject go = new GameObject("Motor sound");
			motorAudioSrc = go.AddComponent<AudioSource>();
			
			go.transform.position = transform.position;
			
			motorAudioSrc.playOnAwake = false;
			motorAudioSrc.loop = true;
			motorAudioSrc.clip = motorSoundClip;
            motorAudioSrc.rolloffMode = AudioRolloffMode.Linear;
		}
	}
	
	protected void Update()
	{
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled && !dis.isExploded)
			return;
		
		if(on)
		{
			transform.Rotate(speed * linkedRotationDirection * Time.deltaTime);
			velocity = speed;
		}
		else if(velocity>0)
		{
			transform.Rotate(velocity * linkedRotationDirection * Time.deltaTime);
			// Decays linearly: speed 200 and damping 0.1 lose 20 per second, so coasting lasts 10
			// seconds.
			velocity -= damping*speed*Time.deltaTime;
			
			if(velocity < 0)
				velocity = 0;
		}
		
		foreach(GameObject motorListener in motorListeners)
			motorListener.SendMessage("OnLinkedMotor", Vector3.Dot(transform.localEulerAngles, linkedRotationDirection), SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnLinkedTouch()
	{
		if(canOn)
		{
			if(!on)
				StartCoroutine(On());
			else
				StartCoroutine(Off());
		}
	}
	
	IEnumerator On()
	{
		if(canOn && !on)
		{
			// on is set before any wait, so a touch during the start click goes to Off.
			on = true;
			if(motorAudioSrc)
			{
				if(motorOnSoundClip)
				{
					GameObject onsoundgo = new GameObject("Motor On sound");
					AudioSource onsoundaudiosrc = onsoundgo.AddComponent<AudioSource>();
					
					onsoundgo.transform.position = transform.position;
					
					onsoundaudiosrc.playOnAwake = false;
					onsoundaudiosrc.clip = motorOnSoundClip;
                    onsoundaudiosrc.rolloffMode = AudioRolloffMode.Linear;
					onsoundaudiosrc.Play();
					
					// The running sound starts after the whole start click, or after 0.25 s when
					// no click is set.
					yield return new WaitForSeconds(motorOnSoundClip.length);
					
					Destroy(onsoundgo);
				}
				else
					yield return new WaitForSeconds(0.25f);
					
				motorAudioSrc.Play();
			}
		}
	}
	
	IEnumerator Off()
	{
		if(on)
		{
			on = false;
			
			if(motorAudioSrc)
			{
				if(motorOffSoundClip)
				{
					// With a stop clip the loop pauses at once; without one it plays for another
					// 0.25 s first.
					motorAudioSrc.Pause();
				
					GameObject offsoundgo = new GameObject("Motor Off sound");
					AudioSource offsoundaudiosrc = offsoundgo.AddComponent<AudioSource>();
					
					offsoundgo.transform.position = transform.position;
					
					offsoundaudiosrc.playOnAwake = false;
					offsoundaudiosrc.clip = motorOffSoundClip;
                    offsoundaudiosrc.rolloffMode = AudioRolloffMode.Linear;
					offsoundaudiosrc.Play();
					
					Destroy(offsoundgo, motorOffSoundClip.length);
				}
				else
				{
					yield return new WaitForSeconds(0.25f);
					motorAudioSrc.Pause();
				}
			}
		}
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(distate != DisassembleState.Assembled)
		{
			StartCoroutine(Off());
			
			canOn = false;
		}
	}
}
