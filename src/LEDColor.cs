/*
 * Switches the main and emission colours between the on and off pairs when touched. On any
 * disassembly state other than Assembled, it forces the off colours and locks toggling.
 */
using UnityEngine;

/*
Mechanic Describe Summary:
LED color control.
*/

[AddComponentMenu("Objects/LEDColor")]
public class LEDColor : MonoBehaviour
{
	public bool on = false;

	public int materialIndex = 0;
	
	public bool canOn = true;
	public bool recursive = true;
	
	public Color onEmissive = Color.black;
	public Color onMain = Color.white;
	public Color offEmissive = Color.black;
	public Color offMain = Color.white;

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
			AssignMaterial(onMain, onEmissive);
			
			on = true;
		}
	}
	
	void Off()
	{
		AssignMaterial(offMain, offEmissive);
		
		on = false;
	}

	void AssignMaterial(Color mainColor, Color emissiveColor)
	{
		// Recursive mode recolours the first material of every renderer on this object and its
		// children; otherwise only materials[materialIndex] on this object's renderer changes.
		if(recursive)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>(); 
			
			foreach(Renderer renderer in renderers)
			{
				renderer.material.color = mainColor;
				renderer.material.SetColor("_Emission", emissiveColor);
			}
		}
		else
		{
			GetComponent<Renderer>().materials[materialIndex].color = mainColor;
			GetComponent<Renderer>().materials[materialIndex].SetColor("_Emission", emissiveColor);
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
