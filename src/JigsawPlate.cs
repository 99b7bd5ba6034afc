/*
 * Counts linked disassembly messages down from state. At zero it adopts the roller as a child,
 * drops its rotation, and requires a unit move along (0,0,1), whose overshoot disassembles it.
 * Messages are ignored once exploded.
 */
using UnityEngine;

[AddComponentMenu("Objects/Jigsaw Plate")]
public class JigsawPlate : MonoBehaviour 
{
	public int state = 2;
	public GameObject roller;
	
	Disassemble dis;
	
	protected void Start()
	{
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if(dis && dis.isExploded)
			return;
		
		print(this+" reparenter recv");
		
		if(distate == DisassembleState.Disassembled)
		{
			state--;
			if(state==0 && roller)
			{
				roller.transform.parent = transform;
				
				dis.rotationDirection = Vector3.zero;
				dis.rotationAngle = 0;
				
				dis.constrainDirection = new Vector3(0,0,1);
				dis.constrainMandatory = true;
				dis.constrainDistance = 1;
				
				dis.disassembleOnExceedConstraint = true;
			}
		}
	}
	
}
