/*
 * Turns a rope into physics only while its holder is dragged. OnDragStart gives every rope segment
 * a free, gravity-less rigidbody, pins this object to the rope's end body with a FixedJoint and
 * starts the rope. OnDragStop, also reached when a linked part is disassembled, removes that
 * joint, the segment joints and rigidbodies, and disables the rope.
 */
using UnityEngine;

[AddComponentMenu("Objects/PrepRigidRope")]
public class PrepRigidRope : MonoBehaviour {
	public 	ConnectedRope[] 	connectedRopes = new ConnectedRope[0];
	
	// Use this for initialization
	void Start () {
	}
	
	public void OnDragStart() {
		foreach (ConnectedRope conRope in connectedRopes) {
			PrepRigidbody[] ropeSegs = conRope.rope.GetComponentsInChildren<PrepRigidbody>();
			foreach (PrepRigidbody ropeSeg in ropeSegs) {
				Rigidbody r = ropeSeg.CreateRigidbody();
				r.isKinematic = false;
				r.useGravity = false;
			}			
			conRope.fixedJoint = gameObject.AddComponent<FixedJoint>();
			conRope.fixedJoint.connectedBody = conRope.ropeJoint.rigidbody;
			
			conRope.rope.enabled = true;
			conRope.rope.InitRope();
		}
	}
	
	public void OnDragStop() {
		foreach (ConnectedRope conRope in connectedRopes) {
			// The joint exists only after OnDragStart, so a stop without a prior start skips this.
			if (conRope.fixedJoint) {
				conRope.fixedJoint.connectedBody = null;
				DestroyImmediate(conRope.fixedJoint);
			}
			
			// Segment joints are destroyed before the segment rigidbodies they sit on.
			Joint[] ropeSegJoints = conRope.rope.GetComponentsInChildren<Joint>();
			foreach (Joint ropeSegJoint in ropeSegJoints) {
				Destroy(ropeSegJoint);
			}		
			
			PrepRigidbody[] ropeSegs = conRope.rope.GetComponentsInChildren<PrepRigidbody>();
			foreach (PrepRigidbody ropeSeg in ropeSegs) {
				if (ropeSeg.gameObject.rigidbody)
					Destroy(ropeSeg.gameObject.rigidbody);
			}
		
			conRope.rope.enabled = false;
		}
	}
	
	public void OnLinkedDisassemble( DisassembleState distate) {
		if (distate==DisassembleState.Disassembled)
			OnDragStop();
	}
}
