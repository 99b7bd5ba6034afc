/*
 * On touch, appends this key's myNumber to a combination shared by all keypad instances, keeps its
 * last digitLimit characters, shows it on screenText and plays an optional beep. On a disassembly
 * state other than Assembled, it locks the key, optionally clears the screen and forwards the
 * state to its listeners.
 */
using UnityEngine;

[AddComponentMenu("Objects/Phone Keypad")]
public class PhoneKeypad : MonoBehaviour 
{	
	public TextMesh screenText;
	public bool canOn = true;
	public GameObject[] listeners = new GameObject[0];
	
	public int digitLimit = 8;
	public string myNumber;
	public AudioClip beepSoundClip;
	
	/// <summary>
	/// Static, so every key writes into one string; it starts null, and concatenation treats null
	/// as empty.
	/// </summary>
	static string currentCombination;
	
	public bool clearScreenOnDisassemble = false;
	
	Disassemble dis;
	
	
	protected void Start()
	{
		dis = GetComponent<Disassemble>();
	}
	
	public void OnTouch()
	{
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		if(!canOn)
			return;
		
		currentCombination += myNumber; 
		
		// Trims from the front: with a limit of 8 and nine characters, one leading character is
		// removed.
		if(currentCombination.Length > digitLimit)
			currentCombination = currentCombination.Remove(0, currentCombination.Length-digitLimit);
				
		print("currentCombination: "+currentCombination);
		
		if(screenText)
			screenText.text = currentCombination; 
		
		if(beepSoundClip)
		{
			GameObject go = new GameObject("Beep sound");
			AudioSource audiosrc = go.AddComponent<AudioSource>();
			
			go.transform.position = transform.position;
			
			audiosrc.playOnAwake = false;
			audiosrc.clip = beepSoundClip;
			audiosrc.Play();
			
			Destroy(go, beepSoundClip.length);
		}
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(distate != DisassembleState.Assembled)
		{
			canOn = false;
			
			if(clearScreenOnDisassemble && screenText)
				screenText.text = string.Empty;
			
			foreach(GameObject listener in listeners)
				listener.SendMessage("OnLinkedDisassemble", distate, SendMessageOptions.DontRequireReceiver);
		}
	}
}
