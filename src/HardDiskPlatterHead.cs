/*
 * Lets this part be disassembled only while the linked rotation angle is at least 25, and ignores
 * angle updates once it is disassembled.
 */
using UnityEngine;

[AddComponentMenu("Objects/Hard Disk Platter,Head")]
public class HardDiskPlatterHead : MonoBehaviour 
{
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
			dis.canDisassemble = false;
		}
		else
			dis.canDisassemble = true;
	}
}
