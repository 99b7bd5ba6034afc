/*
 * Forces this object's collider into trigger mode on every physics step.
 */
using UnityEngine;

public class ColliderTrigger : MonoBehaviour {

	protected void FixedUpdate () {
		if (!collider.isTrigger) collider.isTrigger = true;
	}
}
