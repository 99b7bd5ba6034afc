/*
 * Explodes a bomb after an optional delay: it slows game time, spawns particle emitters and
 * explosion prefabs, plays a one-shot sound and sends OnExplode to each object within radius, then
 * destroys itself. Work that must outlive the bomb goes to fresh GameObjects carrying their own
 * Bomb component, one fading the emitter clones, others activating delayed prefabs. Update fires
 * it when middle mouse is held while bombTrigger is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
[System.Serializable]
public class BombExplosion {
	public GameObject explosion;
	public float delay;
}
 
[AddComponentMenu("Objects/Bomb")]
public class Bomb : MonoBehaviour {
	public float radius = 5.0f;
	public float power = 10.0f;
	public float slowMotion=0.05f;
	public float under = 2.0f;
	public Vector3 explosionPos;
 
	public AudioClip bombSoundClip;
	public ParticleEmitter[] bombEmitters;
	List<ParticleEmitter> bombEmittersClone = new List<ParticleEmitter>();
	public BombExplosion[] bombExplosions;
	public float emitterDestroyDelay;
	public float bombDelay;
	public float explosionGroundOffset;
 
	public bool bombTrigger;
	
	Collider[] explodingObjects;
 
	public IEnumerator OnBomb() {

		Bomb cleanupBomb=null;
		
		if(bombDelay>0)
			yield return new WaitForSeconds(bombDelay);

		// The mouse path clears bombTrigger before starting this coroutine, so a run begun while
		// it is still set stops here without exploding.
		if(bombTrigger){
			yield break;
		}
		
		explosionPos = transform.position;
		explodingObjects = Physics.OverlapSphere (explosionPos, radius);
		Time.timeScale = slowMotion;
		
		
		// cleanup object to remove old particle emitters
		if(emitterDestroyDelay>0) {
			// A separate helper, since this bomb destroys itself at the end; it gathers the
			// emitter clones and fades them after emitterDestroyDelay.
			cleanupBomb=new GameObject("BombCleanup").AddComponent<Bomb>();
			cleanupBomb.Invoke("OnEmitterDestroy", emitterDestroyDelay);
		}
 
		// instantiate particle emitters
		foreach (var emitter in bombEmitters) {
			ParticleEmitter clone = Instantiate(emitter, transform.position, transform.rotation) as ParticleEmitter;
			
			clone.emit=true;
			if(clone.light)
				clone.light.enabled=true;
			
			
			if(cleanupBomb) {
				cleanupBomb.bombEmittersClone.Add(clone);
			}
		}
 
		// instantiate explosion prefabs
		foreach (var bombExplosion in bombExplosions) {
			GameObject bombExplosionClone = Instantiate(bombExplosion.explosion, transform.position + GetGroundOffset (bombExplosion.explosion), bombExplosion.explosion.transform.localRotation) as GameObject;
			if(bombExplosion.delay>0) {
				GameObject bombExplosionDelay = new GameObject("Bomb Explosion delay");
				// Runs on a helper object so the delay keeps going after this bomb is destroyed.
				bombExplosionDelay.AddComponent<Bomb>().StartCoroutine(StartExplosion(bombExplosionClone, bombExplosion.delay));
			}
			else {
				bombExplosionClone.SetActive(true);
			}
		}
 
		// play sound
		GameObject go=new GameObject("Bomb sound");
		AudioSource audiosrc=go.AddComponent<AudioSource>();
		go.transform.position = transform.position;
		audiosrc.playOnAwake = false;
		audiosrc.clip = bombSoundClip;
		audiosrc.rolloffMode=AudioRolloffMode.Linear;
		audiosrc.Play();
		Destroy(go, audiosrc.clip.length);
		
		// apply explosion force
		float startTime=Time.realtimeSinceStartup;
		foreach (var hit in explodingObjects) {
			
			if(!hit) {
				continue;
			}
			
			
			// Colliders with a Disassemble component are targeted directly, others hand the
			// message to their parent; a root collider without one gives null and is skipped.
			Transform targetxform = FindHitTargetTransform(hit.collider.transform);
			
			if(targetxform) {
				// send a 'OnExplode' message to the objects, which react in their own scripts.
				targetxform.gameObject.SendMessage("OnExplode", this, SendMessageOptions.DontRequireReceiver);
			}
		}
		float endTime=Time.realtimeSinceStartup;

		print("Total explosion "+1000.0f*(endTime-startTime)+" ms");
		Destroy(gameObject);
	}
	
	public void OnEmitterDestroy() {
		foreach (var emit in bombEmittersClone) {
			if(!emit) {
				continue;
			}
				
			// Zero emission stops new particles, and existing ones get five seconds before their
			// object is destroyed.
			emit.minEmission=0;
			emit.maxEmission =0;
				Destroy(emit.gameObject, 5);
		}
		Destroy(gameObject);
	}
	
	public Transform FindHitTargetTransform(Transform colliderTrans) {
		Disassemble disassemblescript = colliderTrans.GetComponent<Disassemble>();
		Transform targetxform = colliderTrans;
		if(!disassemblescript)
			targetxform = colliderTrans.parent;
		return targetxform;
	}
 
	protected void Update() {
		if (bombTrigger && Input.GetMouseButton(2)) {
			bombTrigger = false;
			StartCoroutine(OnBomb());
		}
	}
	
	/// <summary>
	/// Lifts a prefab by its distance from the bomb plus any shortfall of the ground below
	/// explosionGroundOffset: offset 1 with ground 0.4 below adds 0.6, so a prefab 2 away sits 2.6
	/// up; no ground hit adds nothing.
	/// </summary>
	Vector3 GetGroundOffset(GameObject bombExplosion) {
		RaycastHit hit;
		float distToGround=float.PositiveInfinity;
		
		if(Physics.Raycast(transform.position, -Vector3.up, out hit, float.PositiveInfinity, 4)) {
			distToGround=hit.distance;
		}
		print("bomb ground distance: "+distToGround);
		if(distToGround<explosionGroundOffset)
			distToGround = explosionGroundOffset-distToGround;
		else
			distToGround = 0.0f;
		return (Vector3.Distance(bombExplosion.transform.position, transform.position) + distToGround) *Vector3.up;
	}
	
	static IEnumerator StartExplosion(GameObject bombGo, float delay) {
		
		if(delay>0)
			yield return new WaitForSeconds(delay);
		
		bombGo.SetActive(true);
	}

}
