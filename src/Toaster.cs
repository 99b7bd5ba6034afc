/*
 * Runs a toaster's pop-up timer. Touching the lever starts a countdown scaled by a dial rotation.
 * When the countdown expires, the toaster tells buttonLogic to move up and eases the slide switch
 * back to its rest position, reporting its distance from rest to the spring. Pressing one toaster
 * pops its partner through PopToaster, and disassembly pops it too.
 */
using UnityEngine;

[AddComponentMenu("Objects/Toaster")]
public class Toaster : MonoBehaviour {
	public float offTimer;
	public GameObject buttonLogic;
	public Disassemble slideSwitch, slideSpring, slideRod;
	public float transitionTime;
	public Toaster toaster;  // 2nd toaster reference
	public bool canOn = true;
	private float offTime, offTimeMultiplier, popTime;
	private bool isOn;
	private Vector3 offPosition;
	private Disassemble dis;
	private bool isDragging;
	
	protected void Start() {
		dis = GetComponent< Disassemble>();
		if(slideSwitch)
			offPosition = slideSwitch.transform.localPosition;
	}
	
	protected void Update() {
		if(isDragging)
			return;
		if(!slideSwitch)
			return;
		if(!canOn)
			return;
		if(slideSwitch.GetDisassembleState() == DisassembleState.Disassembled ||
			slideRod.GetDisassembleState() == DisassembleState.Disassembled)
			return;
		if(isOn && Time.time>offTime) {
			buttonLogic.SendMessage("OnLinkedMovement", MovementState.MovingUp, SendMessageOptions.DontRequireReceiver);
			popTime = Time.time;
			isOn = false;
		}
		if(!isOn && slideSwitch.transform.localPosition != offPosition) {
			slideSwitch.transform.localPosition =
				Vector3.Slerp(slideSwitch.transform.localPosition, offPosition, (Time.time-popTime)/transitionTime);
			slideSpring.SendMessage("OnLinkedMovement",
				(slideSwitch.transform.localPosition-offPosition).magnitude,
				SendMessageOptions.DontRequireReceiver);
			slideSwitch.ResetProgressTransform();
		}
	}
	
	public void PopToaster() {
		if(isOn)
			offTime = Time.time;
	}
	
	public void OnLinkedTouch(bool onState) {
		if(dis != null && dis.GetDisassembleState() == DisassembleState.Disassembled)
			return;
		// Resets timer of another toaster
		if(toaster)
			toaster.PopToaster();
		// Start timer
		isOn = onState;
		if(isOn)
			offTime = Time.time + offTimer*(1+2*offTimeMultiplier);
	}
	
	public void OnLinkedRotation(float angle) {
		// A rotation of 300 gives a multiplier of 1, which triples the timer.
		offTimeMultiplier = angle/300;
	}
	
	public void OnDragStart() {
		isDragging = true;
	}
	
	public void OnDragStop() {
		isDragging = false;
		// Restarts the return ease from wherever the switch was dropped.
		popTime = Time.time;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		if(distate != DisassembleState.Assembled)
			PopToaster();
	}
}
