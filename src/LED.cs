/*
 * Toggles every child Light on touch. On any disassembly state other than Assembled, it forces the
 * lights on or off by negateLogic and locks further toggling.
 */
using UnityEngine;

/*
Mechanic Describe Summary:
LED light control.
*/

[AddComponentMenu("Objects/LED")]
public class LED : MonoBehaviour
{
	public bool on = false;
	public bool negateLogic = false;
	
	public bool canOn = true;
	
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
			Light[] lights = GetComponentsInChildren<Light>();
				
			foreach(Light light in lights)
				light.enabled = true;
			
			on = true;
		}
	}
	
	void Off()
	{
		Light[] lights = GetComponentsInChildren<Light>();
		
		foreach(Light light in lights)
			light.enabled = false;
		
		on = false;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(distate != DisassembleState.Assembled)
		{
			if(negateLogic)
				On();
			else
				Off();
			
			// This is cleared after the On/Off call because On does nothing while canOn is false.
			canOn = false;
		}
	}
}
