/*
 * Sets local scale to one plus the linked movement distance times linkedScaleDirection. For
 * example, distance 2 with direction (0,0.5,0) gives a scale of (1,2,1). Any disassemble state
 * other than Assembled clears canOn and stops further updates.
 */
using UnityEngine;

public class LinkedScale : MonoBehaviour {
	
	public Vector3 linkedScaleDirection;
	
	private Disassemble dis;	
	public bool canOn = true;
	
	
	protected void Start () {
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedMovement(float dist) {	
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
		{
			return;
		}
		if (!canOn) {
			return;
		}
		transform.localScale = new Vector3(1, 1, 1) + dist * linkedScaleDirection;
	}	
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if (distate != DisassembleState.Assembled) {
			canOn = false;
		}
	}
}
