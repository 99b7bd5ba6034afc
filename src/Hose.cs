/*
 * Unlocks the hose for disassembly after count clamp-open messages, then disassembles it and
 * freezes its rigidbody once jointCount joints have broken. Both counters stop at zero and ignore
 * input after disassembly.
 */
using UnityEngine;

[AddComponentMenu("Objects/Hose")]
public class Hose : MonoBehaviour 
{
	public int count = 2;
	public int jointCount = 2;
	
	Disassemble dis;
	
	protected void Start()
	{
		dis = GetComponent<Disassemble>();
	}
	
	public void OnClampOpen()
	{
		if(dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
			return;
		
		if(count>0)
		{
			print("clamp open");
			
			count--;
			if(count == 0)
				dis.canDisassemble = true;
		}
	}
	
	public void OnJointBreak( float breakForce )
	{
		if(dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
			return;
		
		if(jointCount>0)
		{
			jointCount--;
			if(jointCount==0)
			{
				dis.OnDisassemble();
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			}
		}
	}	
}
