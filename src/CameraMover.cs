/*
 * While the main camera is inside this object's collider, moves the camera and its orbit target by
 * the distance this object moved since the last frame.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {
	
	public MouseOrbit mouseOrbit;
	public Vector3 moveDirection;
	
	bool containsCamera;
	
	Vector3 prevPos;

	// Use this for initialization
	private void Start () {
		prevPos = transform.position;
	}
	
	// Update is called once per frame
	private void LateUpdate () {
			
		containsCamera = collider.bounds.Contains(Camera.main.transform.position);
		if (containsCamera) {
			
			Vector3 delta = transform.position - prevPos;
			
			if (moveDirection != Vector3.zero) {
				// Moves only along moveDirection: a delta of (2,1,0) with direction (1,0,0) gives
				// (2,0,0), and a non-unit direction scales the move by its squared length.
				Camera.main.transform.Translate(Vector3.Dot(delta, moveDirection) * moveDirection, Space.World);
				mouseOrbit.GetCameraTarget().Translate(Vector3.Dot(delta, moveDirection) * moveDirection, Space.World);
			} else {
				Camera.main.transform.Translate(transform.position - prevPos, Space.World);
				mouseOrbit.GetCameraTarget().Translate(transform.position - prevPos, Space.World);
			}
		    
		}
		
		// Updated every frame, even when the camera is outside the collider, so entering the
		// collider never applies a stale jump.
		prevPos = transform.position;
	}
}
