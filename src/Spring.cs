/*
 * Resets this object's local scale to one once its linked part is disassembled.
 */
using UnityEngine;

[AddComponentMenu ("Objects/Spring")]
public class Spring : MonoBehaviour {
	public void OnLinkedDisassemble( DisassembleState distate ) {
		if (distate==DisassembleState.Disassembled) {			
			transform.localScale = Vector3.one;
		}
	}
}
