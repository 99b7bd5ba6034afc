/*
 * Swaps the main texture and its offset between the on and off settings when touched. On any
 * disassembly state other than Assembled, it forces the off setting and locks toggling.
 */
using UnityEngine;

/*
Mechanic Describe Summary:
LED texture control.
*/

[AddComponentMenu("Objects/LEDTexture")]
public class LEDTexture : MonoBehaviour
{
	public bool on = false;

	public int materialIndex = 0;
	
	public Texture2D onTexture = null;
	public Texture2D offTexture = null;
	
	public bool canOn = true;
	public bool recursive = true;
	
	public Vector2 onTextureOffset = Vector2.zero;
	public Vector2 offTextureOffset = Vector2.zero;

	public bool highlightOnSelect = true;

	public void OnLinkedTouch()
	{
		if(canOn)
		{
			if(!on)
				On ();
			else
				Off ();
		}
	}
	
	void On()
	{
		if(canOn && !on)
		{
			AssignMaterial(onTexture, onTextureOffset);
			
			on = true;
		}
	}
	
	void Off()
	{
		AssignMaterial(offTexture, offTextureOffset);
		
		on = false;
	}

	void AssignMaterial(Texture2D tex, Vector2 texOffset)
	{
		// Recursive mode changes the first material of every renderer here and below; otherwise
		// only materials[materialIndex] on this object's renderer changes.
		if(recursive)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>(); 
			
			foreach(Renderer renderer in renderers)
			{
				renderer.material.mainTexture = tex;
				renderer.material.mainTextureOffset = texOffset;
			}
		}
		else
		{
			GetComponent<Renderer>().materials[materialIndex].mainTexture = tex;
			GetComponent<Renderer>().materials[materialIndex].mainTextureOffset = texOffset;
		}
		
		// With highlightOnSelect off, each texture change also calls OnDeselected on this object's
		// TouchAnim, if one is present.
		if(!highlightOnSelect)
		{
			TouchAnim touch = GetComponent<TouchAnim>();
			
			if(touch)
				touch.OnDeselected();
		}
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(distate != DisassembleState.Assembled)
		{
			Off();
			
			canOn = false;
		}
	}
}
