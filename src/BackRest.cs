/*
 * When told the Disassembled state, frees this back rest: its Disassemble component no longer
 * demands a rotation and breaks off when a constraint is exceeded, and its PrepRigidbody unfreezes
 * every position and rotation axis.
 */
using UnityEngine;

[AddComponentMenu("Objects/BackRest")]
public class BackRest : MonoBehaviour {
	public void OnLinkedDisassemble(DisassembleState distate) {
		print ("backrest recv");
		if (distate == DisassembleState.Disassembled) {
			Disassemble diss = GetComponent<Disassemble>();
			if (diss) {
				diss.rotationMandatory = false;
				diss.rotationDirection = Vector3.zero;
				diss.rotationAngle = 0;
				diss.disassembleOnExceedConstraint = true;
			}
			PrepRigidbody rigidPrep = GetComponent<PrepRigidbody>();
			if (rigidPrep) {
				rigidPrep.freezePosition[0] = false;
				rigidPrep.freezePosition[1] = false;
				rigidPrep.freezePosition[2] = false;
				rigidPrep.freezeRotation[0] = false;
				rigidPrep.freezeRotation[1] = false;
				rigidPrep.freezeRotation[2] = false;
			}
		}
	}
}
