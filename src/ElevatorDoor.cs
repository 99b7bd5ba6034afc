/*
 * Animates an elevator door mechanism by turning a main gear between recorded closed and open
 * rotations and aiming two push rods at their nuts. A Closed, Opening, Open and Closing state
 * machine runs it. The elevator calls OpenDoor on landing, ProcessDoorButtons while stopped and
 * ResetDoorButtons while moving, and sets elevatorOuterDoors. Every animated frame, the nut travel
 * and gear angle go to the listeners and outer doors. Start must run first, because it records the
 * closed pose.
 */
using UnityEngine;

[AddComponentMenu("Objects/Elevator Door")]
public class ElevatorDoor : MonoBehaviour {
	public GameObject mainGear;
	public Vector3 gearRotationAxis;
	public GameObject pushRod1;
	public GameObject pushRod1Nut;
	public GameObject pushRod2;
	public GameObject pushRod2Nut;

	/// <summary>
	/// Seconds the door stays Open before closing on its own.
	/// </summary>
	public float doorTimeout = 5.0f;

	public ButtonSwitch doorOpenButton;
	public ButtonSwitch doorCloseButton;

	public ElevatorDoorState doorState;

	public AudioClip doorSound;
	
	/// <summary>
	/// Seconds for a full travel; partial travels are scaled in CalculateMoveDuration.
	/// </summary>
	public float doorOpeningDuration = 2.0f;
	public float openAngle = 125.0f;

	public GameObject[] elevatorDoorListeners = new GameObject[0];
	/// <summary>
	/// The Elevator sets these to the landed floor's pair, or to null between floors.
	/// </summary>
	public GameObject[] elevatorOuterDoors = new GameObject[2];

	/// <summary>
	/// Time.time when the current move began or the door came to rest. It drives Slerp progress and
	/// the open timeout.
	/// </summary>
	private float doorCurrentTime = 0.0f;
	private float doorMoveDuration;
	
	private Quaternion doorCloseRotation;
	private Quaternion doorOpenRotation;
	/// <summary>
	/// The gear rotation when the current move began, so a reversal mid-travel continues from where
	/// the gear is.
	/// </summary>
	private Quaternion doorStartRotation;

	/// <summary>
	/// World-space nut offsets from the gear in the closed pose. Added to the gear's current
	/// position, they give each nut's closed spot.
	/// </summary>
	private Vector3 pushRod1NutClosePos;
	private Vector3 pushRod2NutClosePos;
	
	bool canOn = true;

	// Use this for initialization
	void Start () {
		doorCloseRotation = mainGear.transform.localRotation;
		doorOpenRotation = doorCloseRotation * Quaternion.AngleAxis(openAngle, gearRotationAxis);
		
		pushRod1NutClosePos = pushRod1Nut.transform.position - mainGear.transform.position;
		pushRod2NutClosePos = pushRod2Nut.transform.position - mainGear.transform.position;
		
		audio.clip = doorSound;
	}
	
	public void OpenDoor() {
		if (doorState == ElevatorDoorState.Closed || doorState == ElevatorDoorState.Closing) {
			// The duration is computed before doorState changes, because it depends on the state
			// being left.
			doorMoveDuration = CalculateMoveDuration(ElevatorDoorState.Opening);

			doorState = ElevatorDoorState.Opening;
			doorStartRotation = mainGear.transform.localRotation;
			doorCurrentTime = Time.time;
			audio.Play();
		}
	}

	public void CloseDoor() {
		if (doorState == ElevatorDoorState.Open || doorState == ElevatorDoorState.Opening) {
			doorMoveDuration = CalculateMoveDuration(ElevatorDoorState.Closing);

			doorState = ElevatorDoorState.Closing;
			doorStartRotation = mainGear.transform.localRotation;
			doorCurrentTime = Time.time;
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!canOn)
			return;
		
		switch (doorState) {
		case ElevatorDoorState.Opening:
			// Progress is elapsed over duration; Slerp clamps it at 1, so the gear comes to rest
			// exactly at the target.
			mainGear.transform.localRotation = Quaternion.Slerp(doorStartRotation, doorOpenRotation, (Time.time - doorCurrentTime)/doorMoveDuration);
			
			CalculatePushRodAngle(pushRod1, pushRod1Nut, pushRod1NutClosePos + mainGear.transform.position, Vector3.right);
			CalculatePushRodAngle(pushRod2, pushRod2Nut, pushRod2NutClosePos + mainGear.transform.position, Vector3.left);

			// Reaching the open angle starts the timeout clock used by the Open case.
			if (Mathf.Approximately(CalculateGearAngle(), openAngle)) {
				doorCurrentTime = Time.time;
				doorStartRotation = mainGear.transform.localRotation;
				doorState = ElevatorDoorState.Open;
			}
			
			// Sends how far nut 1 is from its closed spot, plus the gear's angle from closed.
			NotifyLinkedMovements((pushRod1Nut.transform.position - (pushRod1NutClosePos + mainGear.transform.position)).magnitude, CalculateGearAngle());
			break;
			
		case ElevatorDoorState.Closing:
			mainGear.transform.localRotation = Quaternion.Slerp(doorStartRotation, doorCloseRotation, (Time.time - doorCurrentTime)/doorMoveDuration);
			
			CalculatePushRodAngle(pushRod1, pushRod1Nut, pushRod1NutClosePos + mainGear.transform.position, Vector3.right);
			CalculatePushRodAngle(pushRod2, pushRod2Nut, pushRod2NutClosePos + mainGear.transform.position, Vector3.left);
			
			if (Mathf.Approximately(CalculateGearAngle(), 0)) {
				doorCurrentTime = Time.time;
				doorStartRotation = mainGear.transform.localRotation;
				doorState = ElevatorDoorState.Closed;
			}

			NotifyLinkedMovements((pushRod1Nut.transform.position - (pushRod1NutClosePos + mainGear.transform.position)).magnitude, CalculateGearAngle());
			break;
		
		case ElevatorDoorState.Open:
			// The auto-close timer runs from the moment Open was reached, or from a press of the
			// open button while open.
			if (Time.time - doorCurrentTime > doorTimeout) {
				doorMoveDuration = CalculateMoveDuration(ElevatorDoorState.Closing);

				doorCurrentTime = Time.time;
				doorStartRotation = mainGear.transform.localRotation;
				doorState = ElevatorDoorState.Closing;
				audio.Play();
			}
			break;
		}
	}
	
	/// <summary>
	/// Closed: a lit close button is cleared, and the open button opens the door. Opening and
	/// Closing reverse direction when the opposite button is lit, clearing the other button. Open:
	/// the open button is cleared, and the close button starts closing.
	/// </summary>
	public void ProcessDoorButtons() {
		switch(doorState) {
		case ElevatorDoorState.Closed:
			if (doorCloseButton.isOn)
				doorCloseButton.OnTouch();
			
			if (doorOpenButton.isOn)
				OpenDoor();
			break;
		
		case ElevatorDoorState.Opening:
			if (doorCloseButton.isOn) {
				if (doorOpenButton.isOn)
					doorOpenButton.OnTouch();
				CloseDoor();
			}
			break;
			
		case ElevatorDoorState.Closing:
			if (doorOpenButton.isOn) {
				if (doorCloseButton.isOn)
					doorCloseButton.OnTouch();
				OpenDoor();
			}
			break;
		
		case ElevatorDoorState.Open:
			if (doorOpenButton.isOn) {
				doorOpenButton.OnTouch();
			}
			
			if (doorCloseButton.isOn) {
				CloseDoor();
			}
			break;
		}
	}
	
	public void ResetDoorButtons() {
		if (doorOpenButton.isOn)
			doorOpenButton.OnTouch();
		if (doorCloseButton.isOn)
			doorCloseButton.OnTouch();
	}
	
	/// <summary>
	/// Something hit the door while it was closing, so it reopens.
	/// </summary>
	public void OnCollisionEnter(Collision collision){
		if (doorState == ElevatorDoorState.Closing) {
			if (doorCloseButton.isOn)
				doorCloseButton.OnTouch();
			OpenDoor();
		}
	}

	public void OnLinkedDisassemble(DisassembleState distate) {
		// Any state other than Assembled freezes the door animation.
		if (distate != DisassembleState.Assembled) {
			canOn = false;
		}
	}
	
	void NotifyLinkedMovements(float dist, float angle) {
		foreach(GameObject listener in elevatorDoorListeners) {
			if (listener) {
				listener.SendMessage("OnLinkedMovement", dist, SendMessageOptions.DontRequireReceiver);
				listener.SendMessage("OnLinkedRotation", angle, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		foreach(GameObject outerDoor in elevatorOuterDoors) {
			if (outerDoor) {
				outerDoor.SendMessage("OnLinkedMovement", dist, SendMessageOptions.DontRequireReceiver);
				outerDoor.SendMessage("OnLinkedRotation", angle, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Returns degrees from the closed rotation, between 0 and 180.
	/// </summary>
	float CalculateGearAngle() {
		return Quaternion.Angle(mainGear.transform.localRotation, doorCloseRotation);
	}
	
	/// <summary>
	/// The rod is reset to rest before measuring. Two candidate directions are built with the nut's
	/// closed-height offset as y and x = ±sqrt(|dist|² − deltaY²). The candidate pointing along dir
	/// is chosen, and the rod turns by its angle from the nut. When neither candidate points along
	/// dir, an error is logged and the angle stays 0.
	/// </summary>
	float CalculatePushRodAngle(GameObject pushRod, GameObject pushNut, Vector3 pushNutYPos, Vector3 dir) {
		pushRod.transform.localRotation = Quaternion.identity;
		
		float pushRodAngle = 0.0f;
		Vector3 rotAxis = -gearRotationAxis; // rotation axis is -z. but because backdoor assembled at positive z, local z = global -z
		
		float deltaY = (pushNutYPos - pushRod.transform.position).y;
		Vector3 dist = pushNut.transform.position - pushRod.transform.position;
		Vector3 v1 = new Vector3(Mathf.Sqrt(dist.sqrMagnitude - Mathf.Pow(deltaY, 2)), deltaY, dist.z);
		Vector3 v2 = new Vector3(-v1.x, v1.y, v1.z);
		
		Debug.DrawRay(pushRod.transform.position, dist, Color.white);
		Debug.DrawRay(pushRod.transform.position, v1, Color.red);
		Debug.DrawRay(pushRod.transform.position, v2, Color.green);
		
		if (Vector3.Dot(v1, dir) > 0) {
			pushRodAngle = Vector3.Angle(dist, v1);
		}
		else if (Vector3.Dot(v2, dir) > 0) {
			pushRodAngle = Vector3.Angle(dist, v2);
		}
		else {
			Debug.LogError("CalculatePushRodAngle: no solution");
		}
		
		pushRod.transform.localRotation = Quaternion.AngleAxis(pushRodAngle, rotAxis);
		return pushRodAngle;
	}
	
	// time it takes to close a door from starting state to ending state
	float CalculateMoveDuration(ElevatorDoorState nextState) {
		float dur = doorOpeningDuration;
		
		switch (doorState) {
		case ElevatorDoorState.Closed:
			if (nextState == ElevatorDoorState.Opening) {
				dur = doorOpeningDuration;
			}
			break;
			
		case ElevatorDoorState.Open:
			if (nextState == ElevatorDoorState.Closing) {
				dur = doorOpeningDuration;
			}
			break;
		
		case ElevatorDoorState.Closing:
			if (nextState == ElevatorDoorState.Closed) {
				dur = doorOpeningDuration * CalculateGearAngle() / openAngle;
			}
			else if (nextState == ElevatorDoorState.Opening) {
				dur = doorOpeningDuration * (1f - CalculateGearAngle() / openAngle);
			}
			break;
		
		case ElevatorDoorState.Opening:
			if (nextState == ElevatorDoorState.Open) {
				dur = doorOpeningDuration * (1f - CalculateGearAngle() / openAngle);
			}
			else if (nextState == ElevatorDoorState.Closing) {
				dur = doorOpeningDuration * CalculateGearAngle() / openAngle;
			}
			break;
		}
		
		return dur;
	}
}
