/*
 * Once a linked part is disassembled, this object's own Disassemble is enabled and disassembled
 * too.
 */
using UnityEngine;

[AddComponentMenu("Objects/Safe Door Handle")]
public class SafeDoorHandle : MonoBehaviour {
	public void OnLinkedDisassemble( DisassembleState distate ) {
		if (distate==DisassembleState.Disassembled) {
			Disassemble dis = GetComponent<Disassemble>();
			if (dis) {
				dis.canDisassemble = true;
				dis.OnDisassemble();
			}
		}
	}

}
