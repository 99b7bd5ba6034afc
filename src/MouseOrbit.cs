/*
 * Orbit camera for mouse and touch: the camera circles, zooms toward and strafes around a hidden
 * pivot transform that moves to whatever TouchAnim object the user taps or clicks. Callers
 * register GUI rectangles and dead zones through SetGuiElements and SetDeadZones before LateUpdate
 * each frame, since LateUpdate clears both lists; presses inside them skip selection or orbit. A
 * camera-look rectangle turns drags into turning the pivot around the camera and into
 * joystick-style strafing. A fresh press on the selected object starts a spring-joint drag
 * coroutine, and a disabled copy of the main camera serves the side-by-side 3D views.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MouseOrbit : MonoBehaviour {
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	 
	public float yMinLimit = -80f;
	public float yMaxLimit = 80f;
	 
	public float distanceMin = .5f;
	public float distanceMax = 30f;
	 
	public float spring = 50;
	public float damper = 5;
	public float drag = 10;
	public float angularDrag = 5;
	public float dragDistance = 0.01f;
	public Transform target;
	/// <summary>
	/// Pivot the camera orbits and looks at; an empty object created in Start, placed on the
	/// selected target by SetCameraTarget, and itself turned or strafed in camera-look mode.
	/// </summary>
	private Transform cameraTarget;
	public bool attachToCenterOfMass;
	/// <summary>
	/// True while the DragObject coroutine runs; orbiting and strafing are skipped meanwhile.
	/// </summary>
	public bool isDragging;
	public float leftRightSeparation = 2;
	public float leftRightIncrement = 16;
	/// <summary>
	/// Touch count from the previous LateUpdate; a one-finger end or move right after a two-finger
	/// gesture is ignored, so lifting one finger of a pinch neither selects nor orbits.
	/// </summary>
	public int lastTouchCount;
	public bool turnOn3D;
	/// <summary>
	/// Accumulated wiggle angle in degrees, swinging between 0 and leftRightSeparation as
	/// leftRightDirection flips.
	/// </summary>
	private float leftRightState;
	private bool leftRightDirection;
	private Camera secondaryCamera;
	/// <summary>
	/// Screen rectangle in GUI coordinates (y down) where drags pan the view instead of orbiting.
	/// </summary>
	private Rect cameraLookZone;
	/// <summary>
	/// 0 when no press is in the look zone, 1 when a touch began inside it, 2 once a press moved
	/// inside it; at 2, moving out of the zone does not orbit until the button or finger is
	/// released.
	/// </summary>
	private int hitCameraLook = 0;
	/// <summary>
	/// Both lists are cleared at the end of every LateUpdate, so they only hold rectangles
	/// registered since then.
	/// </summary>
	private List<Rect> guiElements = new List<Rect>();
	private List<Rect> deadZones = new List<Rect>();
	/// <summary>
	/// Divides every input delta, so larger GUI scales give slower camera motion for the same
	/// pointer movement.
	/// </summary>
	private float scale = 1.0f;
	private float cameraLookScale = 1.0f;
	/// <summary>
	/// Unscaled clock from realtimeSinceStartup, so camera speeds do not depend on Time.timeScale.
	/// </summary>
	private float realTime;
	private float realDeltaTime;
	/// <summary>
	/// Created on demand in Drag on a kinematic helper object and reused for later drags.
	/// </summary>
	public SpringJoint springJoint;
	
	// Use this for initialization
	[AddComponentMenu("Camera-Control/Mouse Orbit")]
	protected void Start()
	{
		realTime = Time.realtimeSinceStartup;
		
		// If a target was set in the inspector the pivot starts at it; target is then cleared so
		// nothing begins selected.
		GameObject go = new GameObject();
		cameraTarget = go.transform;
		SetCameraTarget();
		
		target = null;
		
		// 3d secondary camera
		secondaryCamera = Instantiate(Camera.main) as Camera;
		// The copy's audio listener, orbit script and water fog are removed so it neither listens
		// for audio nor handles input itself.
		AudioListener l = secondaryCamera.GetComponent<AudioListener>();
		Destroy(l);
		MouseOrbit m = secondaryCamera.GetComponent<MouseOrbit>();
		Destroy(m);
		WaterFog w = secondaryCamera.GetComponent<WaterFog>();
		Destroy(w);
		
		// stop rendering it
		secondaryCamera.name = "Secondary Camera";
		// Stays off until CrossEye3D or StraightEye3D enables it.
		secondaryCamera.enabled = false;
		
		// Make the rigid body not change rotation
		if (rigidbody) {
			rigidbody.freezeRotation = true;
		}
	}
	 
	/// <summary>
	/// Adds rectangles in GUI coordinates, skipping duplicates.
	/// </summary>
	public void SetGuiElements(Rect[] guiRects)
	{
		foreach (Rect r in guiRects)
		{
			if (!guiElements.Contains(r)) {
				guiElements.Add(r);
			}
		}
	}
	
	public void SetDeadZones(Rect[] deadRects)
	{
		foreach (Rect r in deadRects)
		{
			if (!deadZones.Contains(r)) {
				deadZones.Add(r);
			}
		}
	}
	
	public void SetCameraLookZone(Rect cameraLookRect)
	{
		cameraLookZone = cameraLookRect;
	}
	
	public void SetCameraLookScale(float camScale)
	{
		cameraLookScale = camScale;
	}
	
	public void SetScale(float guiScale)
	{
		scale = guiScale;
	}
	
	/// <summary>
	/// Sends OnSelected or OnDeselected to the current target; does nothing without one.
	/// </summary>
	public void HighlightSelected(bool hilite) {
		if (target) {
			if (hilite) {
			    target.gameObject.SendMessage("OnSelected", null, SendMessageOptions.DontRequireReceiver);
			} else {
			    target.gameObject.SendMessage("OnDeselected", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	protected void Update () 
	{
		// Real seconds since the previous Update, used by all later per-frame motion.
		realDeltaTime = Time.realtimeSinceStartup - realTime;
		realTime = Time.realtimeSinceStartup;
	}
	 
	/// <summary>
	/// Runs after all Update calls, so rectangles registered in Update are in place. Handles
	/// platform input, then a possible drag start, keeps the camera within
	/// distanceMin..distanceMax, eases its rotation toward the pivot and clears the per-frame
	/// lists.
	/// </summary>
	protected void LateUpdate () 
	{
		Vector3 prevDiff;
		Vector3 appliedDiff;
		float x;
		float camx;
		float camy;
		float amplify;
		Ray r;
		RaycastHit hit;
		int layerMask = -5; // everything except Ignore Raycast
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android) 
		{
			if (Input.touchCount == 1)
			{
				// A single finger lifting selects, unless it lands on GUI or a dead zone or ends a
				// multi-touch gesture; Input.mousePosition follows the first touch on these
				// platforms.
				if (Input.GetTouch(0).phase == TouchPhase.Ended && lastTouchCount < 2)
				{
					if (ProcessHitGUI(Input.mousePosition) ||
						ProcessHitDeadZone(Input.mousePosition)) {
						// Returning here skips the rest of LateUpdate for this frame, including
						// drag start and distance limits.
						return;
					}
					r = FindCameraScreenPointToRay(Input.mousePosition);
					TouchTarget(r, out hit, layerMask);
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					// A touch starting in the look zone arms hitCameraLook; otherwise one starting
					// on GUI ends this frame's processing.
					if (hitCameraLook == 0 &&
						ProcessHitCameraLook(Input.mousePosition)) {
						hitCameraLook = 1;
					} else if (ProcessHitGUI(Input.mousePosition)) {
						return;
					}
				}
				else if (!isDragging && Input.GetTouch(0).phase == TouchPhase.Moved && lastTouchCount < 2)
				{
					// camera pan
					if (hitCameraLook > 0 && ProcessHitCameraLook(Input.mousePosition)) {
						hitCameraLook = 2;
					} else {
						if (ProcessHitDeadZone(Input.mousePosition)) {
							return;
						}
						if (hitCameraLook == 2) {
							return; // no camera pan
						}
						// Worked value: Mouse X of 1 with xSpeed 250 and scale 1 gives 250 * 0.4 *
						// 0.06 = 6 degrees of orbit.
						x = Input.GetAxis("Mouse X") * xSpeed * 0.4F * 0.06f / scale;
						camy = Input.GetAxis("Mouse Y") * ySpeed * 0.4F * 0.06f / scale;
						transform.RotateAround(cameraTarget.position, Vector3.up, x); // move the camera
						// eulerAngles.x runs 0..360, so values above 180 are shifted negative;
						// e.g. 350 with camy 0 becomes -10, inside -80..80, so the tilt applies.
						// Tilts that would leave the range are dropped, not clamped.
						float camAngleX = transform.rotation.eulerAngles.x - camy;
						if (camAngleX > 180) {
							camAngleX -= 360;
						}
						if (camAngleX > yMinLimit && camAngleX < yMaxLimit) {
							transform.RotateAround(cameraTarget.position, transform.right, -camy); // angularly move the camera
						}
					}
				}
				else if (hitCameraLook > 0 && !Input.GetMouseButton(0)) {
					// Releasing clears the look-zone state so the next press can orbit again.
					hitCameraLook = 0;
				}

				// Move the whole camera according to positions and velocities of touches
				if (!isDragging)
				{
					// Runs every frame a single finger is down, whatever its phase; StrafeCamera
					// itself checks the look zone.
					StrafeCamera(Input.GetTouch(0));
				}
			}
			else if (Input.touchCount > 0) {
				// With two or more touches only the first two are read.
				if (ProcessHitDeadZone(Input.mousePosition)) {
					return;
				}
				Touch t0 = Input.GetTouch(0);
				Touch t1 = Input.GetTouch(1);
				
				// If either finger is in the look zone, that finger strafes and the other turns
				// the pivot; otherwise the pair is a pinch zoom.
				bool t0Pan = ProcessHitCameraLook(t0.position);
				bool t1Pan = ProcessHitCameraLook(t1.position);
				
				if (t0Pan || t1Pan) {
					Touch strafe = t0;
					Touch p = t1;
					if (t0Pan) {
						p = t1;
						strafe = t0;
					} else if (t1Pan) {
						p = t0;
						strafe = t1;
					}
					if (p.phase == TouchPhase.Moved) {
						// Touch delta is rescaled from the touch's own deltaTime to this frame's
						// real delta; e.g. 10 px over 0.02 s in a 0.016 s frame gives 8 px.
						Vector2 dp = 
							new Vector2(p.deltaPosition.x * realDeltaTime / p.deltaTime, 
										p.deltaPosition.y * realDeltaTime / p.deltaTime);
						camx = dp.x * 0.5F / scale;
						camy = dp.y * 0.5F / scale;
						cameraTarget.transform.RotateAround(transform.position, Vector3.up, camx); // move the camera
						cameraTarget.transform.RotateAround(transform.position, transform.right, -camy); // angularly move the camera
					}
					StrafeCamera(strafe);
				} else {
					// Finger positions one real frame earlier, rebuilt the same way; the change in
					// finger spacing drives the zoom.
					Vector2 prev0 = 
						new Vector2(t0.position.x - t0.deltaPosition.x * realDeltaTime / t0.deltaTime, 
									t0.position.y - t0.deltaPosition.y * realDeltaTime / t0.deltaTime);
					Vector2 prev1 = 
						new Vector2(t1.position.x - t1.deltaPosition.x * realDeltaTime / t1.deltaTime, 
									t1.position.y - t1.deltaPosition.y * realDeltaTime / t1.deltaTime);
					float prevDist2 = Vector2.Distance(prev0, prev1);
					float dist2 = Vector2.Distance(t0.position, t1.position);
					// distance moved towards target
					amplify = (dist2 - prevDist2) * 0.4F / scale;
					
					// strafe towards target
					prevDiff = transform.position - cameraTarget.position;
					Vector3 diffNormal = prevDiff.normalized;
					// Step is scaled by the cube root of distance/15000, so zoom slows near the
					// pivot; e.g. fingers spreading 20 px at scale 1 with the camera 15 units away
					// give amplify 8 and a step of 8 * 0.1 = 0.8 units toward the pivot.
					Vector3 strafeAmt = -diffNormal * amplify * Mathf.Pow(prevDiff.magnitude/15000, 0.333333f);
					appliedDiff = prevDiff + strafeAmt;
					// Steps that would end outside distanceMin..distanceMax are skipped whole.
					if (appliedDiff.magnitude > distanceMin && 
						appliedDiff.magnitude < distanceMax) {
						transform.Translate(strafeAmt, Space.World);
					}
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0)) {
				if (ProcessHitGUI(Input.mousePosition) ||
					ProcessHitDeadZone(Input.mousePosition)) {
					return;
				}
				r = FindCameraScreenPointToRay(Input.mousePosition);
				TouchTarget(r, out hit, layerMask);
			} else if (!isDragging && Input.GetMouseButton(0)) {
				// Camera pan
				if (ProcessHitCameraLook(Input.mousePosition)) {
					// Dragging in the look zone turns the pivot around the camera; the camera
					// stays put and the later slerp swings its view toward the moved pivot.
					hitCameraLook = 2;
					// move camera position
					camx = Input.GetAxis("Mouse X") * 50 / scale;
					camy = Input.GetAxis("Mouse Y") * 50 / scale;
					cameraTarget.transform.RotateAround(transform.position, Vector3.up, camx); // move the camera
					cameraTarget.transform.RotateAround(transform.position, transform.right, -camy); // angularly move the camera
				} else {
					if (ProcessHitDeadZone(Input.mousePosition)) {
						return;
					}
					if (hitCameraLook == 2) {
						return; // stop moving camera pan unless we let go
					}
					// rotate object by mouse movement
					x = Input.GetAxis("Mouse X") * xSpeed * 0.04f / scale;
					camy = Input.GetAxis("Mouse Y") * ySpeed * 0.04f / scale;
					
					transform.RotateAround(cameraTarget.position, Vector3.up, x);
					float camAngleX = transform.rotation.eulerAngles.x - camy;
					if (camAngleX > 180) {
						camAngleX -= 360;
					}
					if (camAngleX > yMinLimit && camAngleX < yMaxLimit) {
						transform.RotateAround(cameraTarget.position, transform.right, -camy); // angularly move the camera
					}
				}
			} else if (hitCameraLook > 0 && !Input.GetMouseButton(0)) {
				hitCameraLook = 0;
			}

			// Bring the camera nearer or farther to the camera target
			prevDiff = transform.position - cameraTarget.position;
			Vector3 prevDiffNormal = prevDiff.normalized;
			// E.g. a scroll axis of 0.1 moves 0.5 units toward the pivot; moves leaving the
			// distance range are skipped.
			Vector3 incrDiff = -prevDiffNormal * Input.GetAxis("Mouse ScrollWheel") * 5;
			appliedDiff = prevDiff + incrDiff;
			if (appliedDiff.magnitude > distanceMin &&
				appliedDiff.magnitude < distanceMax) {
				transform.Translate(incrDiff, Space.World);
			}
		}
		
		// Drag only acts on a fresh press that hits the already selected object, so the first tap
		// selects and a later press drags.
		Drag ();
		
		// Push the camera too near or far from the target
		prevDiff = transform.position - cameraTarget.position;
		if (prevDiff.magnitude > distanceMax) {
			// Moves back by the offset times realDeltaTime, e.g. 31 units away at 0.02 s gives
			// 0.62 units inward, so the camera eases back over several frames.
			transform.Translate(-prevDiff * realDeltaTime, Space.World);
		}
		if (prevDiff.magnitude < distanceMin) {
			// Too near, the camera is pushed outward along the same offset.
			transform.Translate(prevDiff * realDeltaTime, Space.World);
		}
		
		// Incrementally smooth out the rotation towards the target
		Quaternion toTargetRotation = 
			Quaternion.LookRotation(cameraTarget.position - transform.position);
		// Slerp by 0.2 covers a fifth of the remaining angle each frame, regardless of frame time.
		transform.rotation = 
			Quaternion.Slerp(transform.rotation, 
							 toTargetRotation, 0.2f); 
		
		// Read by the next frame's one-finger checks.
		lastTouchCount = Input.touchCount;
		
		guiElements.Clear();
		deadZones.Clear();
	}
	 
	// Select the touched part, turn the camera to it and tell it it was touched
	private void TouchTarget(Ray r, out RaycastHit hit, int layerMask) {
		// Raycasts 100 units; if no TouchAnim is found from the hit up to the root nothing
		// changes. Otherwise the old target gets OnDeselected, the new one OnSelected then
		// OnTouch, and the pivot moves to it.
		if (!Physics.Raycast(r, out hit, 100, layerMask)) {
			return;
		}
		Transform touched = FindHitTargetTransform(hit.collider.transform);
		if (!touched.GetComponent<TouchAnim>()) {
			return;
		}
		HighlightSelected(false);
		target = touched;
		HighlightSelected(true);
		SetCameraTarget();
		target.gameObject.SendMessage("OnTouch", null, SendMessageOptions.DontRequireReceiver);
	}
	
	// Set the cameraTarget's positiona and rotation according to the position and 
	// rotation of the real target object.
	public void SetCameraTarget() {
		if (target && cameraTarget) {
			cameraTarget.rotation = target.rotation;
			// The collider bounds centre places the pivot at the middle of the visible shape
			// instead of the transform origin.
			if (target.collider) {
				cameraTarget.position = target.collider.bounds.center;
			} else {
				cameraTarget.position = target.position;
			}
		}
	}
	 
	/// <summary>
	/// Wraps once by 360 when outside -360..360, then clamps; e.g. 370 becomes 10 before clamping.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {
    	if (angle < -360F)
    		angle += 360F;
		if (angle > 360F)
    		angle -= 360F;
    	return Mathf.Clamp (angle, min, max);
    }
	
	/// <summary>
	/// Starts a spring drag when a fresh press (one new touch or left button down) hits the current
	/// target, which needs a rigidbody or PrepRigidbody and a TouchAnim reporting selected.
	/// </summary>
	public void Drag()
	{
		bool fire;
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android) 
		{
			 fire = Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began;
		} else {
			fire = Input.GetMouseButtonDown(0);
		}
		if (!fire) {
			return;
		}
		
		RaycastHit hit;
		Ray r = FindCameraScreenPointToRay(Input.mousePosition);
		int layerMask = -5; // everything except Ignore Raycast
		if (!Physics.Raycast(r, out hit, 100, layerMask)) {
			return;
		}
		Transform colliderTrans = FindHitTargetTransform(hit.collider.transform);
		if (target != colliderTrans) {
			return;
		}
		print("hitrigiddrag: "+colliderTrans.gameObject);
		if (!colliderTrans.rigidbody && !colliderTrans.GetComponent<PrepRigidbody>()) {
			return;
		}
		TouchAnim anim = colliderTrans.GetComponent<TouchAnim>();
		if (!anim || !anim.GetSelected()) {
			return;
		}
		Disassemble diss = colliderTrans.GetComponent<Disassemble>();
		Rigidbody body;
		// A Disassemble refusing the drag may hand it to redirectDrag: that object is selected
		// without highlight and, if it accepts, its rigidbody is dragged instead; otherwise no
		// drag starts.
		if (diss && !diss.StartDrag(hit.point)) {
			if (diss.redirectDrag) {
				diss = diss.redirectDrag;
				anim = diss.GetComponent<TouchAnim>();
				anim.highlightOnSelect = false;
				diss.SendMessage("OnSelected", null, SendMessageOptions.DontRequireReceiver);
				if (!diss.StartDrag(hit.point)) {
					return;
				}
				body = diss.GetComponent<Rigidbody>();
			} else {
				return;
			}
		} else if (hit.collider is CharacterController) {
			// For a CharacterController the rigidbody is taken from the collider's game object.
			body = hit.collider.gameObject.rigidbody;
		} else {
			body = hit.rigidbody;
		}
		
		if (!springJoint)
		{
			GameObject go = new GameObject("Rigidbody dragger");
			Rigidbody body2 = go.AddComponent<Rigidbody>();
			springJoint = go.AddComponent<SpringJoint>();
			// Kinematic, so the helper stays exactly where it is placed and only the connected
			// body is pulled.
			body2.isKinematic = true;
		}

		// Placing the joint at the hit point pulls the body from where it was grabbed.
		springJoint.transform.position = hit.point;
		
		// anchor based on what you clicked
		if (attachToCenterOfMass)
		{
			// Centre of mass is turned into a world point and then into the helper's local space
			// for the anchor.
			Vector3 anchor = hit.rigidbody.transform.TransformDirection(hit.rigidbody.centerOfMass) + hit.rigidbody.transform.position;
			anchor = springJoint.transform.InverseTransformPoint(anchor);
			springJoint.anchor = anchor;
		}
		else
		{
			springJoint.anchor = Vector3.zero;
		}
		springJoint.spring = spring;
		springJoint.damper = damper;
		// Slack the body may move before the spring pulls.
		springJoint.maxDistance = dragDistance;
		springJoint.connectedBody = body;
		
		isDragging = true;
		// hit.distance keeps the grab point at the same depth along each new pointer ray.
		StartCoroutine("DragObject", hit.distance);
	}
	
	/// <summary>
	/// Each frame while ContinueDrag holds, moves the helper along the pointer ray and passes its
	/// position to any Disassemble on the body; the body's drag and angularDrag are raised
	/// meanwhile and restored afterward.
	/// </summary>
	public IEnumerator DragObject(float distance)
	{
		float oldDrag = springJoint.connectedBody.drag;
		float oldAngularDrag = springJoint.connectedBody.angularDrag;
		Disassemble diss = springJoint.connectedBody.gameObject.GetComponent<Disassemble>();
		springJoint.connectedBody.drag = drag;
		springJoint.connectedBody.angularDrag = angularDrag;
		while (ContinueDrag())
		{
			Ray ray = FindCameraScreenPointToRay(Input.mousePosition);
			springJoint.transform.position = ray.GetPoint(distance);
			if (diss) {
				diss.DoDrag(springJoint.transform.position);
			}
			yield return 0;
		}
		
		isDragging = false;
	    if (diss) {
			diss.StopDrag();
		}
		// If the body was destroyed during the drag, nothing is restored.
		if (springJoint.connectedBody)
		{
			springJoint.connectedBody.drag = oldDrag;
			springJoint.connectedBody.angularDrag = oldAngularDrag;
			springJoint.connectedBody = null;
		}
	}
	
	public bool ContinueDrag() {
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android) { 
			// On touch platforms a second finger ends the drag.
			return Input.touchCount == 1;
		}
		return Input.GetMouseButton(0);
	}
	
	public bool ProcessHitGUI(Vector3 screenPos) {
		bool hitGUI = false;
		// Input positions have y up from the bottom while GUI rects have y down, so y is flipped;
		// e.g. on a 480 px high screen y 100 becomes 380.
		Vector3 screenPos2 = new Vector3(screenPos.x, Screen.height - screenPos.y, 0);
		foreach (Rect guiElem in guiElements) {
			if (guiElem.Contains(screenPos2)) {
				hitGUI = true;
				break;
			}
		}
		return hitGUI;
	}
	
	public bool ProcessHitDeadZone(Vector3 screenPos) {
		bool hitDeadZone = false;
		// Same y flip as for GUI rectangles.
		Vector3 screenPos2 = new Vector3(screenPos.x, Screen.height - screenPos.y, 0);
		foreach (Rect guiElem in deadZones) {
			if (guiElem.Contains(screenPos2)) {
				hitDeadZone = true;
				break;
			}
		}
		return hitDeadZone;
	}
	
	public bool ProcessHitCameraLook(Vector3 screenPos) {
		Vector3 screenPos2 = new Vector3(screenPos.x, Screen.height - screenPos.y, 0);
		return cameraLookZone.Contains(screenPos2);
	}
	
	/// <summary>
	/// Joystick-style strafe: a touch in the look zone pushes camera and pivot together in the
	/// camera's frame. The middle fifth of the zone does nothing; outside it only the dominant axis
	/// is used, measured from the edge of that centre.
	/// </summary>
	private void StrafeCamera(Touch touch) {
		if (!ProcessHitCameraLook(touch.position)) {
			return;
		}
		Vector2 p = new Vector2(touch.position.x, 
								Screen.height - touch.position.y);
		Rect center = cameraLookZone;
		center.x += 2*cameraLookZone.width/5;
		center.y += 2*cameraLookZone.height/5;
		center.width = cameraLookZone.width/5;
		center.height = cameraLookZone.height/5;
		if (center.Contains(p)) { // dead zone
			return;
		}
		p = p - cameraLookZone.center;
		if (Mathf.Abs(p.x) > Mathf.Abs(p.y)) {
			p = new Vector2(p.x - Mathf.Sign(p.x) * center.width / 2, 0);
		} else {
			p = new Vector2(0, p.y - Mathf.Sign(p.y) * center.height / 2);
		}
		// place the camera according to direction and position relative to pan center
		float strafeX = 0.32F * Mathf.Sign(p.x) * 
							Mathf.Pow(p.x * 0.25f / cameraLookScale, 2) * realDeltaTime;
		float strafeZ = -0.32F * Mathf.Sign(p.y) * 
							Mathf.Pow(p.y * 0.25f / cameraLookScale, 2) * realDeltaTime;
		Vector3 strafeDir = new Vector3(strafeX, 0, strafeZ);
		Vector3 orient = transform.TransformDirection(strafeDir);
		// constrain the zoom out
		Vector3 completeStrafe = transform.position + orient;
		// The check compares the camera's world position length with distanceMax; beyond it the
		// step becomes a vector along that position of length distanceMax minus that length,
		// pointing back toward the world origin.
		if (completeStrafe.magnitude > distanceMax) {
			orient = (distanceMax - completeStrafe.magnitude) * completeStrafe.normalized;
		}
		transform.Translate(orient, Space.World);
		// Pivot moves by the same vector, keeping the orbit distance unchanged.
		cameraTarget.transform.Translate(orient, Space.World);
	}
	
	// Find out which camera we need to use to get a ray to the screen
	public Ray FindCameraScreenPointToRay(Vector3 screenPos) {
		// With 3D on, the first camera whose viewport contains the point casts the ray, so either
		// half of a split screen works; otherwise, or if none match, the main camera.
		if (turnOn3D) {
			Vector3 p;
			foreach (Camera c in Camera.allCameras) {
				p = c.ScreenToViewportPoint(screenPos);
				if (p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1) {
					return c.ScreenPointToRay(screenPos);
				}
			}
		}
		return Camera.main.ScreenPointToRay(screenPos);
	}
	
	/// <summary>
	/// Walks up from the hit collider to the first object with a TouchAnim and returns it, or the
	/// root if none exists. A TouchAnim with highlightOnSelect off, as Drag leaves a redirect
	/// object, gets highlighting back and is deselected, and the current selection is dropped.
	/// </summary>
	public Transform FindHitTargetTransform(Transform colliderTrans) {
		// find the touchanim object upward
		TouchAnim target = colliderTrans.GetComponent<TouchAnim>();
		Transform targetTransform = colliderTrans;
		while (!target && colliderTrans.parent) {
			target = colliderTrans.parent.GetComponent<TouchAnim>();
			targetTransform = colliderTrans.parent;
			colliderTrans = colliderTrans.parent;
		}
		if (target) {
			print ("hit valid "+target.gameObject.name);
			if (!target.highlightOnSelect) {
				target.highlightOnSelect = true;
				target.OnDeselected();
				if (this.target) {
					this.target.gameObject.SendMessage("OnDeselected", null, SendMessageOptions.DontRequireReceiver);
				}
				this.target = null;
			}
		}
		return targetTransform;
	}
	
	public Transform GetCameraTarget() {
		return cameraTarget;
	}
	
	/// <summary>
	/// With 3D on, swings the camera around the pivot by leftRightIncrement degrees per real
	/// second, reversing once the angle passes leftRightSeparation or drops below 0; e.g. 16 and 2
	/// give sweeps of about 0.125 s.
	/// </summary>
	public void Wiggle() {
		if (turnOn3D) {
			float rotDiff = realDeltaTime;
			if (leftRightDirection) {
				transform.RotateAround(cameraTarget.position, Vector3.up, leftRightIncrement * rotDiff);
			} else {
				transform.RotateAround(cameraTarget.position, Vector3.up, -leftRightIncrement * rotDiff);
			}
			if (leftRightDirection) {
				leftRightState += leftRightIncrement * rotDiff;
			} else {
				leftRightState -= leftRightIncrement * rotDiff;
			}
			print(leftRightState);
			if (leftRightState > leftRightSeparation && leftRightDirection) {
				leftRightDirection = !leftRightDirection;
			}
			if (leftRightState < 0 && !leftRightDirection) {
				leftRightDirection = !leftRightDirection;
			}
		}
	}
	
	/// <summary>
	/// Main camera on the left half, the copy on the right turned leftRightSeparation degrees
	/// around the pivot; with 3D off the copy is disabled and the main camera goes full screen. The
	/// copy is placed only per call, so it needs calling again after the camera moves.
	/// </summary>
	public void CrossEye3D() {
		if (turnOn3D) {
			Camera.main.rect = new Rect(0, 0, 0.5f, 1);
			// set up a second camera of view from the current position
			secondaryCamera.transform.position = Camera.main.transform.position;
			secondaryCamera.transform.rotation = Camera.main.transform.rotation;
			secondaryCamera.transform.RotateAround(cameraTarget.position, Vector3.up, leftRightSeparation);
			secondaryCamera.rect = new Rect(0.5f, 0, 0.5f, 1);
			// make it render stuff again
			secondaryCamera.enabled = true;
		} else {
			// stop rendering the new camera
			secondaryCamera.enabled = false;
			// remap it to full screen
			Camera.main.rect = new Rect(0, 0, 1.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// As CrossEye3D with the halves swapped: main camera right, offset copy left.
	/// </summary>
	public void StraightEye3D() {
		if (turnOn3D) {
			Camera.main.rect = new Rect(0.5f, 0, 0.5f, 1);
			// set up a second camera of view from the current position
			secondaryCamera.transform.position = Camera.main.transform.position;
			secondaryCamera.transform.rotation = Camera.main.transform.rotation;
			secondaryCamera.transform.RotateAround(cameraTarget.position, Vector3.up, leftRightSeparation);
			secondaryCamera.rect = new Rect(0, 0, 0.5f, 1);
			// make it render stuff again
			secondaryCamera.enabled = true;
		} else {
			// stop rendering the new camera
			secondaryCamera.enabled = false;
			// remap it to full screen
			Camera.main.rect = new Rect(0, 0, 1.0f, 1.0f);
		}
	}
}
