/*
 * Runs a rope-hung elevator car and counterweight across three floors, moving the car,
 * counterweight, rope anchors and listeners together by the same vertical step. The car's height
 * is turned into a fractional floor index, and lit call buttons give the requested floor, the
 * nearest one in the travel direction. Each frame, Update reads that index and checks for free
 * fall; while falling, it only makes the car and counterweight follow their physics masses.
 * Otherwise it picks a request and, with the door closed, lets ProcessFloorRequests choose moving
 * or landing. The state switch then drives motion, and landing opens the door. Start must run
 * first, because it swaps the position markers for copies.
 */
using UnityEngine;

[AddComponentMenu("Objects/Elevator")]
public class Elevator : MonoBehaviour {
	/// <summary>
	/// Sizes the per-floor button arrays and outerDoors (two per floor), and caps manual upward
	/// travel at fractional index 2.
	/// </summary>
	public const int MAX_FLOORS = 3;
	
	/// <summary>
	/// Rope starts move with the car and rope ends move the opposite way, like the counterweight;
	/// ropes are re-applied after each move.
	/// </summary>
	public GameObject[] ropeStarts;
	public GameObject[] ropeEnds;
	public QuickRope2[] ropes;

	public GameObject elevator;
	public GameObject counterweight;
	public ElevatorDoor elevatorDoor;

	/// <summary>
	/// Its height, compared with floorPositions, gives the fractional floor index. Start replaces
	/// it with a copy under the same parent.
	/// </summary>
	public GameObject elevatorPosition;
	/// <summary>
	/// Each gets OnLinkedMovement with distanceOffset on every frame the car is driven.
	/// </summary>
	public GameObject[] elevatorListeners = new GameObject[0];

	/// <summary>
	/// Holds pairs: floor f uses indices f*2 and f*2+1. These are handed to the car door while the
	/// car is landed at that floor.
	/// </summary>
	public GameObject[] outerDoors = new GameObject[MAX_FLOORS * 2];

	public ButtonSwitch[] upButtons = new ButtonSwitch[MAX_FLOORS];
	public ButtonSwitch[] downButtons = new ButtonSwitch[MAX_FLOORS];
	public ButtonSwitch[] liftButtons = new ButtonSwitch[MAX_FLOORS];
	/// <summary>
	/// Index 0 requests upward and index 1 downward manual travel, the same as the Up and Down
	/// arrow keys.
	/// </summary>
	public ButtonSwitch[] manualOverrideButtons = new ButtonSwitch[2];

	public TextMesh[] floorDisplays = new TextMesh[4];
	public TextMesh[] directionDisplays = new TextMesh[4];
	
	public ElevatorState elevatorState;
	/// <summary>
	/// Floors 0 and 1 set the scale of the fractional index and must differ in height. Floor 2 is
	/// the reference for distanceOffset.
	/// </summary>
	public GameObject[] floorPositions = new GameObject[MAX_FLOORS];
	public float elevatorMaxVelocity = 1.0f;
	public float elevatorMoveTime = 1.0f;
	/// <summary>
	/// Measured in floor units: once the request is nearer than this, moving turns into landing.
	/// </summary>
	public float landingZoneDistance = 0.25f;
	public float landingZoneTime = 1.0f;
	/// <summary>
	/// Measured in floor units: IsLanded needs the gap below this, so 0.001 is a thousandth of the
	/// floor 0 to 1 spacing.
	/// </summary>
	public float landingAlignmentThreshold = 0.001f;
	/// <summary>
	/// SmoothDamp carries this velocity from frame to frame, and the moving and landing phases
	/// share it.
	/// </summary>
	private Vector3 elevatorVelocity = Vector3.zero;
	/// <summary>
	/// -1 means no floor is requested.
	/// </summary>
	private int floorRequestIndex = -1;
	
	public AudioClip motorStartSound;
	public AudioClip motorRunningSound;
	public AudioClip motorStopSound;
	public AudioClip dingDongSound;

	public AudioClip crashSound;
	public GameObject elevatorMass;
	public GameObject counterweightMass;
	public GameObject[] elevatorShackles;
	public GameObject[] counterweightShackles;
	public GameObject sheave;

	/// <summary>
	/// Once either flag is set it is never cleared, so free fall cannot be left.
	/// </summary>
	private bool elevatorFreeFall = false;
	private bool counterweightFreeFall = false;
	private bool ropeFreeFall = false;
	/// <summary>
	/// Last seen mass positions. Each frame's difference is the shift copied onto the car and
	/// counterweight objects.
	/// </summary>
	private Vector3 elevatorPrevFallPos;
	private Vector3 counterweightPrevFallPos;

	/// <summary>
	/// Fractional floor index, e.g. 1.5 is halfway between floors 1 and 2, counted from 0.
	/// </summary>
	private float elevatorRelativePos;
	private Disassemble dis;
	/// <summary>
	/// Cleared by OnLinkedDisassemble. It stops normal control but not free-fall tracking.
	/// </summary>
	private bool canOn = true;
	
	// Use this for initialization
	void Start () {
		//force the clip to play motor run
		audio.clip = motorRunningSound;
		// May be absent. Update then skips the disassembled check.
		dis = GetComponent<Disassemble>();

		//create dummy local objects to store original transforms
		GameObject newPos = new GameObject(this.elevatorPosition.name + " Pos");
		// The copy keeps the same parent, so it follows whatever that parent moves, just as the
		// original marker did.
		newPos.transform.position = this.elevatorPosition.transform.position;
		newPos.transform.rotation = this.elevatorPosition.transform.rotation;
		newPos.transform.parent = this.elevatorPosition.transform.parent;
		this.elevatorPosition = newPos;
			
		// Floor copies get no parent, so they stay fixed in world space.
		for (int i=0; i<floorPositions.Length; i++) {
			newPos = new GameObject(this.floorPositions[i].name + " Pos");
			newPos.transform.position = this.floorPositions[i].transform.position;
			newPos.transform.rotation = this.floorPositions[i].transform.rotation;
			this.floorPositions[i] = newPos;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Once this object is disassembled, nothing runs, not even free-fall tracking.
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled) {
			return;
		}

		// Runs before everything else in the frame, since it also refreshes distanceOffset for the
		// listeners.
		elevatorRelativePos = GetElevatorPosition();

		// free falling crap
		CheckFreefall();

		// In free fall the masses move by physics, and their displacement since last frame is
		// added to the visible car and counterweight.
		if (elevatorFreeFall || counterweightFreeFall) {
			// free fall elevator mass with rigidbody
			Vector3 elevatorMassShift = Vector3.zero;
			Vector3 counterweightShift = Vector3.zero;

			// The mass becomes null after its crash, so its shift stays zero from then on.
			if (elevatorMass != null) {
				elevatorMassShift = elevatorMass.transform.position - elevatorPrevFallPos;
				elevator.transform.position = elevator.transform.position + elevatorMassShift;
				elevatorPrevFallPos = elevatorMass.transform.position;
			}

			if (counterweightMass != null) {
				counterweightShift = counterweightMass.transform.position - counterweightPrevFallPos;
				counterweight.transform.position = counterweight.transform.position + counterweightShift;
				counterweightPrevFallPos = counterweightMass.transform.position;
			}

			// Rope anchors follow the elevator-mass shift only while the car side is not flagged
			// as falling. Starts and ends move in opposite directions, as in normal travel.
			if (!elevatorFreeFall) {
				foreach(GameObject ropeStart in ropeStarts) {
					ropeStart.transform.position = ropeStart.transform.position + elevatorMassShift;
				}

				foreach(GameObject ropeEnd in ropeEnds) {
					ropeEnd.transform.position = ropeEnd.transform.position - elevatorMassShift;
				}
			}

			if (!counterweightFreeFall) {
				foreach(GameObject ropeStart in ropeStarts) {
					ropeStart.transform.position = ropeStart.transform.position - counterweightShift;
				}
				
				foreach(GameObject ropeEnd in ropeEnds) {
					ropeEnd.transform.position = ropeEnd.transform.position + counterweightShift;
				}
			}

			// Ropes are re-applied unless both sides are falling.
			if (!elevatorFreeFall || !counterweightFreeFall) {
				foreach(QuickRope2 rope in ropes) {
					rope.ApplyRopeSettings();
				}
			}
			// Requests, displays and driving are all skipped during free fall.
			return;
		}
		
		if (!canOn)
			return;
		
		// setup floor request
		floorRequestIndex = GetFloorRequestIndex();
		
		// process request if door is closed
		if (elevatorDoor.doorState == ElevatorDoorState.Closed) {
			// Requests only change the state while the door is closed, so a waiting car cannot
			// start with its door open or moving.
			ProcessFloorRequests();
		}
		
		// update displays
		UpdateDisplays();

		// move elevator, orchestrate doors, buttons
		switch(elevatorState) {
		// elevator is idle. check for request, and movement request with release buttons/keyboard
		
		case ElevatorState.Stopped:
			// Down is tested first, so it wins when both directions are held. The one-shot start
			// sound layers over the looping run clip set in Start.
			if (manualOverrideButtons[1].isOn || Input.GetKey(KeyCode.DownArrow)) {
				elevatorState = ElevatorState.MovingDown;
				audio.PlayOneShot(motorStartSound);
				audio.Play();
			}
			else if (manualOverrideButtons[0].isOn || Input.GetKey(KeyCode.UpArrow)) {
				elevatorState = ElevatorState.MovingUp;
				audio.PlayOneShot(motorStartSound);
				audio.Play();
			}
			
			// Example: landed at floor 1 links outerDoors[2] and [3]. Between floors no outer door
			// is linked, so the car door then drives none.
			if (GetLandedFloor() != -1) {
				elevatorDoor.elevatorOuterDoors[0] = outerDoors[GetLandedFloor() * 2];
				elevatorDoor.elevatorOuterDoors[1] = outerDoors[GetLandedFloor() * 2 + 1];
			}
			else {
				elevatorDoor.elevatorOuterDoors[0] = null;
				elevatorDoor.elevatorOuterDoors[1] = null;
			}
			// Door buttons are honoured only while stopped; the moving and landing states reset
			// them.
			elevatorDoor.ProcessDoorButtons();
			break;
		
		case ElevatorState.MovingUp:
		case ElevatorState.MovingDown:
			// reset door buttons
			elevatorDoor.ResetDoorButtons();

			// process elevator request
			if (floorRequestIndex != -1) {
				// Eases toward the requested floor at no more than elevatorMaxVelocity. Only the y
				// part of the step is used, so the car moves purely vertically and the
				// counterweight moves by the opposite amount.
				Vector3 targetPos = Vector3.SmoothDamp(elevatorPosition.transform.position, 
					floorPositions[floorRequestIndex].transform.position, 
					ref elevatorVelocity, elevatorMoveTime, elevatorMaxVelocity);
				Vector3 shift = new Vector3(0, (targetPos - elevatorPosition.transform.position).y, 0);
				
				elevator.transform.position += shift;
				counterweight.transform.position -= shift;

				foreach(GameObject ropeStart in ropeStarts) {
					ropeStart.transform.position += shift;
				}
				
				foreach(GameObject ropeEnd in ropeEnds) {
					ropeEnd.transform.position -= shift;
				}
				
				// distanceOffset was measured at the start of this frame, before this move.
				foreach(GameObject listener in elevatorListeners) {
					if (listener)
						listener.SendMessage("OnLinkedMovement", distanceOffset, SendMessageOptions.DontRequireReceiver);
				}
				foreach(QuickRope2 rope in ropes) {
					rope.ApplyRopeSettings();
				}
			}
				
			else if (manualOverrideButtons[1].isOn || Input.GetKey(KeyCode.DownArrow)) { // down movement request override
				// Manual travel runs at 1 unit per second along each transform's local axis, and
				// stops at floor 0. At the bottom, OnTouch is called on the down override button.
				if (elevatorRelativePos > 0) {
					elevator.transform.Translate(Vector3.down * Time.deltaTime);
					counterweight.transform.Translate(Vector3.up * Time.deltaTime);
					
					foreach(GameObject ropeStart in ropeStarts) {
						ropeStart.transform.Translate(Vector3.down * Time.deltaTime);
					}
					
					foreach(GameObject ropeEnd in ropeEnds) {
						ropeEnd.transform.Translate(Vector3.up * Time.deltaTime);
					}
					
					foreach(GameObject listener in elevatorListeners) {
						if (listener)
							listener.SendMessage("OnLinkedMovement", distanceOffset, SendMessageOptions.DontRequireReceiver);
					}
					
					foreach(QuickRope2 rope in ropes) {
						rope.ApplyRopeSettings();
					}

					elevatorState = ElevatorState.MovingDown;
				}
				else {
					manualOverrideButtons[1].OnTouch();
				}
			}
			else if (manualOverrideButtons[0].isOn || Input.GetKey(KeyCode.UpArrow)) { // up movement request override
				// MAX_FLOORS-1 = 2 is the top floor index.
				if (elevatorRelativePos < MAX_FLOORS-1) {
					elevator.transform.Translate(Vector3.up * Time.deltaTime);
					counterweight.transform.Translate(Vector3.down * Time.deltaTime);
				
					foreach(GameObject ropeStart in ropeStarts) {
						ropeStart.transform.Translate(Vector3.up * Time.deltaTime);
					}
					
					foreach(GameObject ropeEnd in ropeEnds) {
						ropeEnd.transform.Translate(Vector3.down * Time.deltaTime);
					}
					
					foreach(GameObject listener in elevatorListeners) {
						if (listener) {
							listener.SendMessage("OnLinkedMovement", distanceOffset, SendMessageOptions.DontRequireReceiver);
						}
					}
					foreach(QuickRope2 rope in ropes) {
						rope.ApplyRopeSettings();
					}
				
					elevatorState = ElevatorState.MovingUp;
				}
				else {
					manualOverrideButtons[0].OnTouch();
				}
			}
			else { // no request, and no override
				// With no request and no override the car stops. The run loop pauses and the stop
				// sound plays.
				elevatorState = ElevatorState.Stopped;
				audio.Pause();
				audio.PlayOneShot(motorStopSound);
			}
			break;
		
		case ElevatorState.LandingDown:
		case ElevatorState.LandingUp:
			// reset door buttons
			elevatorDoor.ResetDoorButtons();
		
			// get close to request floor, but still not there, then land
			if (floorRequestIndex == -1) { // request cancelled
				// The request vanished, for example because its button was released, so the car
				// stops where it is.
				elevatorState = ElevatorState.Stopped;
			}
			else if (IsLanded(floorRequestIndex)) {
				// On arrival, every lit call button for that floor is switched off, then the door
				// opens. The next frame's request scan then no longer finds this floor.
				if (downButtons[floorRequestIndex] != null && downButtons[floorRequestIndex].isOn) {
					downButtons[floorRequestIndex].OnTouch();
				}
				if (upButtons[floorRequestIndex] != null && upButtons[floorRequestIndex].isOn) {
					upButtons[floorRequestIndex].OnTouch();
				}
				if (liftButtons[floorRequestIndex] != null && liftButtons[floorRequestIndex].isOn) {
					liftButtons[floorRequestIndex].OnTouch();
				}
													
				elevatorState = ElevatorState.Stopped;
				elevatorDoor.OpenDoor();
			}
			else { // process elevator request
				// No maximum speed is given here, so only landingZoneTime limits the final
				// approach.
				Vector3 targetPos = Vector3.SmoothDamp(elevatorPosition.transform.position, 
					floorPositions[floorRequestIndex].transform.position, 
					ref elevatorVelocity, landingZoneTime);
				Vector3 shift = new Vector3(0, (targetPos - elevatorPosition.transform.position).y, 0);
				
				elevator.transform.position += shift;
				counterweight.transform.position -= shift;

				foreach(GameObject ropeStart in ropeStarts) {
					ropeStart.transform.position += shift;
				}
				
				foreach(GameObject ropeEnd in ropeEnds) {
					ropeEnd.transform.position -= shift;
				}
				
				foreach(GameObject listener in elevatorListeners) {
					if (listener)
						listener.SendMessage("OnLinkedMovement", distanceOffset, SendMessageOptions.DontRequireReceiver);
				}
				foreach(QuickRope2 rope in ropes) {
					rope.ApplyRopeSettings();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Called only with the door closed. Stopped and moving states pick a direction and may switch
	/// to landing; landing states are left unchanged. Example: position 1.8 and request 2 give a
	/// gap of 0.2, under 0.25, so MovingUp becomes LandingUp. When arriving from a moving state,
	/// the motor stops and the chime plays. Starting from Stopped with the target still far away
	/// starts the motor instead.
	/// </summary>
	void ProcessFloorRequests() {
		ElevatorState prevState = elevatorState;
			
		switch (elevatorState) {
		case ElevatorState.Stopped:
		case ElevatorState.MovingUp:
		case ElevatorState.MovingDown:
			if (floorRequestIndex != -1) {
				elevatorState = (elevatorRelativePos > floorRequestIndex) ? ElevatorState.MovingDown : ElevatorState.MovingUp;
				if (Mathf.Abs(floorRequestIndex - elevatorRelativePos) < landingZoneDistance) { // destination is near, start breaking
					//destination is below break moving down
					elevatorState = (elevatorState == ElevatorState.MovingDown) ? ElevatorState.LandingDown : ElevatorState.LandingUp;
					if (prevState == ElevatorState.MovingUp || prevState == ElevatorState.MovingDown) {
						audio.Pause();
						audio.PlayOneShot(motorStopSound);
						audio.PlayOneShot(dingDongSound);
					}
				}
				else if (prevState == ElevatorState.Stopped) {
					audio.PlayOneShot(motorStartSound);
					audio.Play();
				}
			}
			break;
		}
	}
		
	void UpdateDisplays() {
		foreach(TextMesh display in floorDisplays) {
			// Floors are shown counting from 1 and rounded, e.g. position 1.6 shows 3.
			display.text = Mathf.RoundToInt(elevatorRelativePos + 1).ToString();
		}
		
		// Shows "<" for down, ">" for up, and a blank when stopped.
		foreach(TextMesh display in directionDisplays) {
			if (elevatorState == ElevatorState.LandingDown || elevatorState == ElevatorState.MovingDown) {
				display.text = "<";
			}
			else if (elevatorState == ElevatorState.LandingUp || elevatorState == ElevatorState.MovingUp) {
				display.text = ">";
			}
			else {
				display.text = string.Empty;
			}
		}
	}
	
	public bool IsLanded(int floor) {
		return Mathf.Abs(floor - elevatorRelativePos) < landingAlignmentThreshold;
	}
	
	/// <summary>
	/// Returns the lowest floor within the alignment threshold, or -1 between floors.
	/// </summary>
	public int GetLandedFloor() {
		for (int i=0; i<MAX_FLOORS; i++)
			if (IsLanded(i))
				return i;
		return -1;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		// Any state other than Assembled disables control. Nothing here turns it back on.
		if (distate != DisassembleState.Assembled) {
			canOn = false;
		}
	}
	
	/// <summary>
	/// The car reference height minus the floor 2 marker height. GetElevatorPosition refreshes it,
	/// and it is sent to the listeners.
	/// </summary>
	float distanceOffset = 0.0f;

	/// <summary>
	/// Acts only during free fall. It plays the crash sound, disassembles each car child part whose
	/// collisionThreshold is finite, and destroys the mass; the null then stops Update following
	/// it.
	/// </summary>
	public void OnElevatorMassCollision(Collision collision) {
		print("elevator mass collide " + collision.gameObject);
		
		if (elevatorFreeFall || counterweightFreeFall) {
			audio.PlayOneShot(crashSound);

			Disassemble[] disGameObjects = elevator.GetComponentsInChildren<Disassemble>();
			foreach (Disassemble dis in disGameObjects) {
				if (dis.collisionThreshold != float.PositiveInfinity) {
					dis.OnDisassemble();
					dis.OnDisassemble();
				}
			}		
			Destroy(elevatorMass);
			elevatorMass = null;
		}		
	}
	
	/// <summary>
	/// Acts only during free fall. It plays the crash sound and destroys the counterweight mass,
	/// which stops its shift from being followed.
	/// </summary>
	public void OnCounterweightMassCollision(Collision collision) {
		print("counterweight mass collide " + collision.gameObject);

		if (elevatorFreeFall || counterweightFreeFall) {
			audio.PlayOneShot(crashSound);
		
			Destroy(counterweightMass);
			counterweightMass = null;
		}
	}

	/// <summary>
	/// A side falls once every one of its shackles reports Disassembled, and an empty shackle array
	/// counts as all released. Releasing the car also turns the counterweight mass into a
	/// rigidbody, but leaves counterweightFreeFall unset. The prev-position fields are seeded at
	/// release, so the first shift is zero.
	/// </summary>
	void CheckFreefall() {
		if (!elevatorFreeFall && elevatorMass != null) {
			elevatorFreeFall = true;
			foreach(GameObject shackle in elevatorShackles) {
				if (shackle.GetComponent<Disassemble>().GetDisassembleState() != DisassembleState.Disassembled) {
					elevatorFreeFall = false;
				}
			}
			
			if (elevatorFreeFall) {
				elevatorMass.transform.parent = null;
				elevatorMass.GetComponent<PrepRigidbody>().CreateRigidbody();
				
				elevatorPrevFallPos = elevatorMass.transform.position;
				
				if (counterweightMass != null) {
					counterweightMass.transform.parent = null;
					counterweightMass.GetComponent<PrepRigidbody>().CreateRigidbody();

					counterweightPrevFallPos = counterweightMass.transform.position;
				}
			}
		}
		if (!counterweightFreeFall && counterweightMass != null) {
			counterweightFreeFall = true;
			foreach(GameObject shackle in counterweightShackles) {
				if (shackle.GetComponent<Disassemble>().GetDisassembleState() != DisassembleState.Disassembled) {
					counterweightFreeFall = false;
				}
			}
			
			if (counterweightFreeFall) {
				if (elevatorMass != null) {
					elevatorMass.transform.parent = null;
					elevatorMass.GetComponent<PrepRigidbody>().CreateRigidbody();
					
					elevatorPrevFallPos = elevatorMass.transform.position;
				}

				counterweightMass.transform.parent = null;
				counterweightMass.GetComponent<PrepRigidbody>().CreateRigidbody();

				counterweightPrevFallPos = counterweightMass.transform.position;
			}
		}
		
		// Losing the sheave happens only once. It flags both sides as falling, gives the ropes
		// physics and releases whichever masses remain.
		if (!ropeFreeFall && sheave.GetComponent<Disassemble>().GetDisassembleState() == DisassembleState.Disassembled) {
			ropeFreeFall = true;
			elevatorFreeFall = true;
			counterweightFreeFall = true;
			
			foreach(QuickRope2 rope in ropes) {
				rope.enablePhysics = true;
				rope.ApplyRopeSettings();
			}

			if (elevatorMass != null) {
				elevatorMass.transform.parent = null;
				elevatorMass.GetComponent<PrepRigidbody>().CreateRigidbody();
				
				elevatorPrevFallPos = elevatorMass.transform.position;
			}
			
			if (counterweightMass != null) {
				counterweightMass.transform.parent = null;
				counterweightMass.GetComponent<PrepRigidbody>().CreateRigidbody();

				counterweightPrevFallPos = counterweightMass.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Picks the lit floor nearest the fractional position. Moving up scans floors from ceil(pos)
	/// upward, and moving down scans floors below ceil(pos); other states scan all. Example: at 1.3
	/// moving up only floor 2 is checked, and moving down checks floors 0 and 1. On a tie, the
	/// strict comparison keeps the lower floor.
	/// </summary>
	int GetFloorRequestIndex() {
		int index = -1;
		float nearest = Mathf.Infinity;
		
		int downStart = 0;
		int downEnd = MAX_FLOORS;
		if (elevatorState == ElevatorState.MovingUp) {
			downStart = Mathf.CeilToInt(elevatorRelativePos);
		}
		else if (elevatorState == ElevatorState.MovingDown) {
			downEnd = Mathf.CeilToInt(elevatorRelativePos);
		}
		
		for(int i = downStart; i < downEnd; i++) {
			if ((upButtons[i] != null && upButtons[i].isOn) || (downButtons[i] != null && downButtons[i].isOn) || (liftButtons[i] != null && liftButtons[i].isOn)) {
				if (Mathf.Abs(i-elevatorRelativePos) < nearest) {
					index = i;
					nearest = Mathf.Abs(i-elevatorRelativePos);
				}
			}
		}
		
		return index;
	}
	
	/// <summary>
	/// Index = (y - y0) / (y1 - y0). For example, floor heights 0 and 4 with the car at 6 give 1.5.
	/// </summary>
	public float GetElevatorPosition() {
		distanceOffset = elevatorPosition.transform.position.y - floorPositions[2].transform.position.y;
		return (elevatorPosition.transform.position.y - floorPositions[0].transform.position.y) / (floorPositions[1].transform.position.y - floorPositions[0].transform.position.y);
	}
}
