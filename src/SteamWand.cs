/*
 * When a linked part reports Disassembled, reconfigures this object's own Disassemble so the wand
 * can only be pulled straight down, coming off once it goes past 0.35 units; this is skipped if
 * the wand itself is already disassembled.
 */
using UnityEngine;

[AddComponentMenu("Objects/SteamWand")]
public class SteamWand : MonoBehaviour {
	private Disassemble dis;
	
	protected void Start() {
		dis = GetComponent< Disassemble>();
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		if(dis != null && dis.GetDisassembleState() == DisassembleState.Disassembled)
			return;
		if(distate == DisassembleState.Disassembled) {
			dis.constrainDirection = new Vector3(0, -1, 0);
			dis.constrainMandatory = true;
			dis.constrainDistance = 0.35f;
			dis.rotationDirection = Vector3.zero;
			dis.rotationMandatory = false;
			dis.rotationAngle = 0;
			dis.disassembleOnExceedConstraint = true;
		}
	}
}
