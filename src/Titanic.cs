/*
 * Plays a scripted sinking sequence once a linked part reports Disassembled. FixedUpdate advances
 * sinkingStage. Stage 1 tilts the hull, and raises it while it is past limitBeforeFloat, until it
 * passes limitBeforeSink; it then fires the break sounds, emitters and disassembly messages. Stage
 * 2 lowers and counter-rotates the hull until its y falls below translationSinkLimit.y, plays a
 * collide sound and moves to stage 3, which matches no case, so motion stops. Disassembly states
 * are also relayed to the stern object.
 */
using UnityEngine;

[AddComponentMenu("Objects/Titanic")]
public class Titanic : MonoBehaviour {
	public int sinkingStage = 0;
	public Vector3 rotationSinkRate, inverseRotationSinkRate, limitBeforeSink;
	public Vector3 translationSinkRate, translationSinkLimit;
	public AudioClip[] breakSounds;
	public ParticleEmitter[] breakEmitters;
	public GameObject[] breakDisassembles;
	public AudioClip collideSound;
	public GameObject titanicStern;
	public Vector3 limitBeforeFloat, translationFloatRate, rotationSinkRateStern;
	
	protected void FixedUpdate() {
		if(sinkingStage > 0) {
			// Rotate titanic
			switch(sinkingStage) {
				case 1: {
					// Projects the local Euler angles, which read back in the 0–360 range, onto
					// the limit's direction and compares the result with the limit's length. With
					// limitBeforeFloat at (0, 0, 20), the test is true once the z angle exceeds
					// 20.
					if(Vector3.Dot(transform.localEulerAngles, limitBeforeFloat.normalized) >
						limitBeforeFloat.magnitude) {
						// Rates are per second; inside FixedUpdate, Time.deltaTime is the fixed
						// step.
						transform.localEulerAngles += rotationSinkRateStern*Time.deltaTime;
						transform.position += translationFloatRate*Time.deltaTime;
					}
					else
						transform.localEulerAngles += rotationSinkRate*Time.deltaTime;
					// The same projection test is applied with limitBeforeSink. Passing it bumps
					// the stage at once, so the break effects fire only once.
					if(Vector3.Dot(transform.localEulerAngles, limitBeforeSink.normalized) >
						limitBeforeSink.magnitude) {
						// Break ship
						foreach(AudioClip breakSound in breakSounds) {
							GameObject breakSnd = new GameObject("Break sound");
							AudioSource breakSnd_src =
								breakSnd.AddComponent< AudioSource>();
							breakSnd.transform.position = transform.position;
							breakSnd_src.playOnAwake = false;
							breakSnd_src.clip = breakSound;
							breakSnd_src.rolloffMode = AudioRolloffMode.Linear;
							breakSnd_src.Play();
							Destroy(breakSnd, breakSnd_src.clip.length);
						}
						foreach(ParticleEmitter breakEmitter in breakEmitters)
							breakEmitter.emit = true;
						foreach(GameObject obj in breakDisassembles) {
							obj.SendMessage("OnDisassemble",
								null, SendMessageOptions.DontRequireReceiver);
							obj.SendMessage("OnDisassemble",
								null, SendMessageOptions.DontRequireReceiver);
						}
						sinkingStage++;
					}
					break;
				}
				case 2: {
					transform.position+=
						translationSinkRate*Time.deltaTime;
					transform.localEulerAngles +=
						inverseRotationSinkRate*Time.deltaTime;
					if(transform.position.y <
						translationSinkLimit.y) {
						if(collideSound != null) {
							GameObject collideSnd = new GameObject("Collide sound");
							AudioSource collideSnd_src =
								collideSnd.AddComponent< AudioSource>();
							collideSnd.transform.position = transform.position;
							collideSnd_src.playOnAwake = false;
							collideSnd_src.clip = collideSound;
							collideSnd_src.rolloffMode = AudioRolloffMode.Linear;
							collideSnd_src.Play();
							Destroy(collideSnd,
								collideSnd_src.clip.length);
						}
						sinkingStage++;
					}
					break;
				}
			}
		}
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		// Only the first Disassembled report starts the sequence; later reports don't restart it
		// but are still relayed to the stern.
		if(sinkingStage == 0)
			if(distate == DisassembleState.Disassembled)
				sinkingStage = 1;  // Start sinking
		if(titanicStern)
			titanicStern.SendMessage("OnLinkedDisassemble", distate,
				SendMessageOptions.DontRequireReceiver);
	}
}
