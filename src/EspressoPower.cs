/*
 * Switches the first material's main texture to offButtons when a linked disassembly reports
 * Disassembled.
 */
using UnityEngine;

[AddComponentMenu("Objects/EspressoPower")]
public class EspressoPower : MonoBehaviour {
	public Texture2D offButtons;
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		if (distate == DisassembleState.Disassembled)
			this.renderer.materials[0].mainTexture = offButtons;
	}
}
