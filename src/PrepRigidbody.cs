using UnityEngine;

// A part carries PrepRigidbody instead of a live Rigidbody until it needs one; the two arrays
// (x, y, z) say which axes the rigidbody keeps still.
public class PrepRigidbody : MonoBehaviour {
	public bool[] freezePosition = new bool[3];
	public bool[] freezeRotation = new bool[3];
	
	public Rigidbody CreateRigidbody() {
		Rigidbody body = rigidbody;
		if (!body) {
			body = gameObject.AddComponent<Rigidbody>();
		}
		RigidbodyConstraints constraints = RigidbodyConstraints.None;
		for (int i = 0; i < 3; i++) {
			if (freezePosition[i]) {
				constraints |= (RigidbodyConstraints)((int)RigidbodyConstraints.FreezePositionX << i);
			}
			if (freezeRotation[i]) {
				constraints |= (RigidbodyConstraints)((int)RigidbodyConstraints.FreezeRotationX << i);
			}
		}
		body.constraints = constraints;
		return body;
	}
}
