/*
 * Fills a cup while an espresso button runs and the cup sits upright inside the target area, by
 * showing and raising a coffee mesh, and spills it with a splash and sound when the filled cup is
 * tipped over.
 */
using UnityEngine;

[AddComponentMenu("Objects/CoffeeCup")]
public class CoffeeCup : MonoBehaviour {
	public EspressoShot singleShotButton;
	public EspressoShot doubleShotButton;
	public GameObject coffee;
	public GameObject targetCollider;
	public Vector3 cupUpAxis;
	public ParticleEmitter coffeeSplash;
	public AudioClip splashSoundClip;
	float volume=0.0f;
	Vector3 oriCoffeePosition;
	
	protected void Start() {
		oriCoffeePosition=coffee.transform.localPosition;
	}

	/// <summary>
	/// FixedUpdate is called every physics update, if the MonoBehaviour is enabled.
	/// </summary>
	protected void FixedUpdate() {
		if(singleShotButton.isOn||doubleShotButton.isOn) {
			// Upright means the cup's up axis is within 90 degrees of world up.
			if(targetCollider.collider.bounds.Intersects(collider.bounds) 
			   && Vector3.Dot(transform.TransformDirection(cupUpAxis), Vector3.up)>0.0) {
				FillCup();
			}
		}
		// Spilling needs some coffee and the up axis below horizontal; it hides the mesh, returns
		// it to its start and empties the volume.
		if(volume>0.0 && Vector3.Dot(transform.TransformDirection(cupUpAxis), Vector3.down)>0.0) {
			ParticleEmitter clone = Instantiate(coffeeSplash, coffeeSplash.transform.position, coffeeSplash.transform.rotation) as ParticleEmitter;
			clone.emit=true;
			clone.transform.parent=transform;
			
			coffee.renderer.enabled=false;
			coffee.transform.localPosition=oriCoffeePosition;
			volume=0.0f;

			if(splashSoundClip) {
				GameObject go=new GameObject("Splash sound");
				AudioSource audiosrc=go.AddComponent<AudioSource>();
				go.transform.position = transform.position;
				audiosrc.playOnAwake = false;
				audiosrc.clip = splashSoundClip;
				audiosrc.rolloffMode=AudioRolloffMode.Linear;
				audiosrc.Play();
				Destroy(go, audiosrc.clip.length);
			}
		}
	}
	
	void FillCup() {
		
		// Filling stops past 0.485; a single shot adds 0.0005 per physics step, about 970 steps, a
		// double shot half that, and single wins if both are on.
		if(volume>0.485)
			return;

		if(!coffee.renderer.enabled) {
			coffee.renderer.enabled=true;
		}

		float coffeeOffset=0.0f;
		if(singleShotButton.isOn) {
			coffeeOffset=0.0005f;
		}
		else if(doubleShotButton.isOn) {
			coffeeOffset=0.00025f;
		}
		coffee.transform.Translate(0.0f, 0.0f, coffeeOffset);
		volume+=coffeeOffset;
		
	}
	
}
