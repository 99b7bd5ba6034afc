using UnityEngine;

// A wheel's momentum: its rigidbody takes drag (set by a Brake) as its angular drag.
public class Momentum : MonoBehaviour {
	public float drag;
	
	protected void FixedUpdate() {
		if (rigidbody) {
			rigidbody.angularDrag = drag;
		}
	}
}
