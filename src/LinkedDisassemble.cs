/*
 * Reacts to a linked movement amount on an object with a Disassemble component. Once the movement
 * exceeds thresholdDistance, the piece is disassembled by two OnDisassemble calls. If it is
 * already disassembled, it instead gets a non-kinematic rigidbody with gravity and is woken up.
 */
using UnityEngine;

public class LinkedDisassemble : MonoBehaviour {
	
	public float thresholdDistance;
	private Disassemble dis;
	
	protected void Start () {
		dis = GetComponent<Disassemble>();		
	}
	
	public void OnLinkedMovement(float deltadist) {		
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled) {				
			if (Mathf.Abs(deltadist) > thresholdDistance) {
				// prepare for disassmble piece
				if (!dis.gameObject.rigidbody) {
					PrepRigidbody prep = dis.gameObject.GetComponent<PrepRigidbody>();
					if (prep != null) {
						prep.CreateRigidbody();
					}
					dis.gameObject.rigidbody.isKinematic = false;
					dis.gameObject.rigidbody.useGravity = true;
				}
				dis.WakeUp();
			}				
		}	
		else if (Mathf.Abs(deltadist) > thresholdDistance) {				
			dis.OnDisassemble();
			dis.OnDisassemble();						
		}
	}	
}
