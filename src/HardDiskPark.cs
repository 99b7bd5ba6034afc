/*
 * Tilts a part to follow a linked rotation angle: below 25 it resets to zero local rotation, and
 * from 25 upward it sets z to 25 minus the angle when linkedRotationDirection is nonzero.
 * Disassembled parts ignore input.
 */
using UnityEngine;

[AddComponentMenu("Objects/Hard Disk Park")]
public class HardDiskPark : MonoBehaviour 
{
	//used by LinkedRotation
	public Vector3 linkedRotationDirection;
	
	bool init = false;

	float prevangle;
	float deltaangle;
	
	Disassemble dis;
	
	protected void Start()
	{
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedRotation( float angle )
	{
		if(dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
			return;
		
		if(angle < 25)
		{
			transform.localEulerAngles = Vector3.zero;
			return;
		}
		
		// The first qualifying angle is only recorded, and tilting starts on the next change.
		if(!init)
		{
			prevangle = angle;
			init = true;
		}
		else if(prevangle != angle)
		{
			deltaangle += (angle-prevangle);
			if(linkedRotationDirection != Vector3.zero)
				transform.localEulerAngles = new Vector3(0,0,25-angle);
			deltaangle = 0;
			
			prevangle = angle;
		}
	}
	
}
