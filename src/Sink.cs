/*
 * Simulates water in a sink on each physics step. An open tap raises the liquid and an open
 * stopper lowers it, while the ripple or drain effect and the water material's distortion follow.
 * Tipping the sink, breaking it or an explosion dumps all the water with a splash. Listeners get
 * OnSinkEmpty with true when the water is gone and false when it appears.
 */
using UnityEngine;

[AddComponentMenu ("Objects/Sink")]
public class Sink : MonoBehaviour {
	public	GameObject[]	sinkListeners = new GameObject[0];
	public 	GameObject		liquid;
	public 	ParticleEmitter	liquidSplash;
	public 	AudioClip		splashSoundClip;
	public	GameObject		waterRipple;
	public	GameObject		waterDrain;
	public	Vector3			cupUpAxis;
	
	/// <summary>
	/// The height the liquid has risen above its start, in the same units as its Translate.
	/// </summary>
	private float 			volume;
	private Vector3			oriLiquidPosition;
	private bool			stopperOn = true;
	private bool			tapOn;
	private bool			sinkBroken;
	private float			rippleTo;
	
	protected void Start() {
		oriLiquidPosition = liquid.transform.localPosition;
	}
	
	public void OnExplode() {
		OnBreak();
	}
	
	public void OnBreak() {
		sinkBroken = true;
		if (volume > 0) {
			WaterSplash();
		}
	}
			
	public void OnLinkedMovement( float distance ) {
		// A stopper moved more than 0.01 counts as open.
		if (distance > 0.01) {
			if (stopperOn) {
				stopperOn = false;
			}
		} else {
			if (!stopperOn) {
				stopperOn = true;
			}
		}
	}
	
	public void OnTapOnOff( bool on ) {
		tapOn = on;
	}
	
	protected void FixedUpdate() {
		FillSink();
		RippleWater();
		
		// Spills when the world direction of cupUpAxis points below horizontal.
		if (volume > 0 && Vector3.Dot (transform.TransformDirection(cupUpAxis), Vector3.down) > 0) {
			WaterSplash();	
		}
	}
	
	private void WaterSplash() {
		ParticleEmitter splash = Instantiate(liquidSplash, liquidSplash.transform.position, liquidSplash.transform.rotation) as ParticleEmitter;
		splash.emit = true;
		liquid.SetActive(false);
		liquid.transform.localPosition = oriLiquidPosition;
		volume = 0;
		if (splashSoundClip) {
			GameObject splashSoundObj = new GameObject("Splash sound");
			AudioSource splashSoundSrc = splashSoundObj.AddComponent<AudioSource>();
			splashSoundObj.transform.position = transform.position;
			splashSoundSrc.playOnAwake = false;
			splashSoundSrc.clip = splashSoundClip;
			splashSoundSrc.rolloffMode = AudioRolloffMode.Linear;
			splashSoundSrc.Play();
			Destroy(splashSoundObj, splashSoundSrc.clip.length);		
		}		
		
		foreach (GameObject listener in sinkListeners) {
			listener.SendMessage("OnSinkEmpty", true, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void RippleWater() {
		WaterBase water = liquid.GetComponent<WaterBase>();
		
		Vector4 dp =water.sharedMaterial.GetVector("_DistortParams");
		// Eases the distortion toward rippleTo by at most 0.05 per second.
		dp.y = Mathf.MoveTowards(dp.y, rippleTo, 0.05f*Time.deltaTime);
		water.sharedMaterial.SetVector("_DistortParams", dp);
	}
	
	private void FillSink() {
		float moveBy = 0;
		if (tapOn) {
			// Per FixedUpdate, the tap alone fills 0.0005 and an open stopper alone drains 0.001;
			// with both, the net change is -0.0005, so the sink drains.
			moveBy += 0.0005f;
		}
		if (!stopperOn) {
			moveBy -= 0.001f;
		}
		
		rippleTo = (moveBy==0)? 0.02f:0.5f;
		
		if (moveBy==0) {
			waterRipple.SetActive(false);
			waterDrain.SetActive(false);
			return;
		}
		
		// A broken sink neither fills nor drains.
		if (sinkBroken) return;
		
		if (moveBy > 0 && !liquid.activeSelf) {
			liquid.SetActive(true);
			foreach (GameObject listener in sinkListeners) {
				listener.SendMessage("OnSinkEmpty", false, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if (moveBy > 0 && !waterRipple.activeSelf) {
			waterRipple.SetActive(true);
			waterDrain.SetActive(false);
		}
		
		// Draining stops at 0.001, and the liquid is hidden only once.
		if (moveBy < 0 && volume <= 0.001) {
			if (liquid.activeSelf) {
				liquid.SetActive(false);
				foreach (GameObject listener in sinkListeners) {
					listener.SendMessage("OnSinkEmpty", true, SendMessageOptions.DontRequireReceiver);
				}				
			}
			return;
		}
		
		if (moveBy < 0 && !waterDrain.activeSelf) {
			waterRipple.SetActive(false);
			waterDrain.SetActive(true);
		}
		
		// Filling stops once volume passes 0.5, so it can overshoot by one step.
		if (moveBy > 0 && volume > 0.5)
			return;
		liquid.transform.Translate(0, moveBy, 0);
		volume += moveBy;
	}
}
