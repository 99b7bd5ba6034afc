/*
 * Glides the main camera toward the position of nextMove while easing the MouseOrbit target toward
 * this object, and stops once the camera is within 0.01 units. The velocities are kept in fields
 * so that SmoothDamp keeps its momentum from one frame to the next.
 */
using UnityEngine;

public class CameraAdvancedMover : MonoBehaviour {
	
	public MouseOrbit mouseOrbit;
	public CameraAdvancedMover nextMove;
	
	public Transform lookAtTarget;
	
	public float smoothTime;
	
	public bool containsCamera;
	
	private Vector3 cameraVelocity;
	private Vector3 targetVelocity;

	// Use this for initialization
	private void Start () {
		lookAtTarget = transform;
	}
	
	// Update is called once per frame
	private void LateUpdate () {
	
		containsCamera = collider.bounds.Contains(Camera.main.transform.position);
		
		if (nextMove) {
			
			Camera.main.transform.position = Vector3.SmoothDamp(Camera.main.transform.position, nextMove.transform.position, ref cameraVelocity, smoothTime);
			
			mouseOrbit.GetCameraTarget().position = Vector3.SmoothDamp(mouseOrbit.GetCameraTarget().position, lookAtTarget.position, ref targetVelocity, smoothTime);
			
			// Clearing nextMove ends the glide; nextMove must be assigned again to start another
			// one.
			if (Vector3.Distance(Camera.main.transform.position, nextMove.transform.position) < 0.01f) {
				nextMove = null;
			}
		    
		}
	}
}
