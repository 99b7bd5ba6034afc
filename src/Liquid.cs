/*
 * Fills and spills a cup. While a linked touch keeps it on, each physics step raises the liquid
 * object and the volume if the cup points upward and, when targetCollider is set, its bounds
 * overlap that collider. Whenever the cup points downward with some volume, it spawns a splash
 * emitter, hides the liquid, restores its starting transform, zeroes the volume and plays an
 * optional splash sound. maxVolume caps filling, and minVolume decides when the liquid is shown.
 */
using UnityEngine;

[AddComponentMenu("Objects/Liquid")]
public class Liquid : MonoBehaviour
{
	public GameObject liquid;
	public ParticleEmitter liquidSplash;
	
	public AudioClip splashSoundClip;
	/// <summary>
	/// The running fill level, in the same units as fillRate and scaleRate; each fill step adds
	/// both.
	/// </summary>
	public float volume = 0.485f;
	public GameObject targetCollider;
	public float maxVolume;
	public float minVolume;
	public float fillRate;
	public float scaleRate;
	
	public Vector3 cupUpAxis = Vector3.up;
	public bool canOn = true;
	
	public GameObject[] liquidListeners = new GameObject[0];
	
	/// <summary>
	/// These are captured in Start so a spill can put the liquid back to its starting transform.
	/// </summary>
	Vector3 oriLiquidPosition;
	Vector3 oriLiquidScale;
	bool isOn;
	
	protected void Start()
	{
		oriLiquidPosition = liquid.transform.localPosition;
		oriLiquidScale = liquid.transform.localScale;
	}
	
	protected void FixedUpdate()
	{
		if(isOn)
		{
			if(!targetCollider)
			{
				// A positive dot product means the cup's up axis points above horizontal in world
				// space.
				if(Vector3.Dot(transform.TransformDirection(cupUpAxis), Vector3.up) > 0)
				{
					FillCup();
				}
			}
			else
			{
				if(targetCollider.GetComponent<Collider>().bounds.Intersects( GetComponent<Collider>().bounds ) && Vector3.Dot(transform.TransformDirection(cupUpAxis), Vector3.up) > 0)
				{
					FillCup();
				}
			}
		}
		
		// This is checked on every step whatever isOn is, so tipping past horizontal spills even
		// while the cup is not filling.
		if(volume>0 && Vector3.Dot(transform.TransformDirection(cupUpAxis), Vector3.down) > 0)
		{
			// The splash is a clone parented to the cup, so it moves with it.
			ParticleEmitter emitter = Instantiate( liquidSplash, liquidSplash.transform.position, liquidSplash.transform.rotation) as ParticleEmitter;
			emitter.emit = true;
			emitter.transform.parent = transform;
			
			WaterTile[] tiles = liquid.GetComponentsInChildren<WaterTile>();
			foreach(WaterTile tile in tiles)
				tile.gameObject.GetComponent<Renderer>().enabled = false;
			liquid.GetComponent<Renderer>().enabled = false;
		
			liquid.transform.localPosition = oriLiquidPosition;
			liquid.transform.localScale = oriLiquidScale;
		
			volume = 0;
			
			if(splashSoundClip)
			{
				GameObject go = new GameObject("Splash sound");
				AudioSource audiosrc = go.AddComponent<AudioSource>();
				
				go.transform.position = transform.position;
				
				audiosrc.playOnAwake = false;
				audiosrc.clip = splashSoundClip;
                audiosrc.rolloffMode = AudioRolloffMode.Linear;
				audiosrc.Play();
				
				Destroy(go, audiosrc.clip.length);
			}
		}
	}
	
	public void OnLinkedTouch(bool onState)
	{
		if(!canOn)
			return;
		
		isOn = onState;
	}
	
	void FillCup()
	{
		if(volume > maxVolume)
			return;
		
		// Below minVolume nothing is added, and the liquid and its tiles stay hidden.
		if(volume < minVolume)
		{
            WaterTile[] tiles = liquid.GetComponentsInChildren<WaterTile>();
			foreach(WaterTile tile in tiles)
				tile.gameObject.GetComponent<Renderer>().enabled = false;
			if(liquid.GetComponent<Renderer>().enabled)
				liquid.GetComponent<Renderer>().enabled = false;
			return;
		}
		
		WaterTile[] tiles2 = liquid.GetComponentsInChildren<WaterTile>();
		foreach(WaterTile tile in tiles2)
			tile.gameObject.GetComponent<Renderer>().enabled = true;
		if(!liquid.GetComponent<Renderer>().enabled)
			liquid.GetComponent<Renderer>().enabled = true;
		
		liquid.transform.Translate(0, fillRate, 0);
		volume += fillRate;
		
		// scaleRate also stretches the liquid's y scale and counts toward volume: fillRate 0.01
		// and scaleRate 0.005 add 0.015 per step.
		if(Mathf.Abs(scaleRate)>0)
		{
			liquid.transform.localScale += new Vector3(0, scaleRate, 0);
			volume += scaleRate;
		}
		
		// Reached when negative rates drain volume below minVolume; listeners then get a
		// Disassembled message.
		if(volume < minVolume)
		{
			foreach(GameObject liquidListener in liquidListeners)
				liquidListener.SendMessage("OnLinkedDisassemble", DisassembleState.Disassembled, SendMessageOptions.DontRequireReceiver);
		}
	}
}
