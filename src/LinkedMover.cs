/*
 * Sends listeners a time value that ramps between 0 and duration. OnLinkedTouch starts a forward
 * run when switched on while time is 0, or a reverse run when switched off while time equals
 * duration. Update then sends OnLinkedMovement with the current time to every listener each frame.
 * It stops at either end, clamping time to that end so the next run can start.
 */
using UnityEngine;

public class LinkedMover : MonoBehaviour {
	
	public GameObject[] listeners = new GameObject[0];
	public bool isOn;
	public float duration;	
	public bool canOn = true;
	
	private bool isMoving;
	private float startTime;	
	private float time;
	
	public void OnLinkedTouch(bool onState) {
		if (!canOn) {
			return;
		}
		if (!isOn && onState) {
			isOn = onState;
			if (time == 0) {
				isMoving = true;
				startTime = Time.time;				
			}
		}
		else if (isOn && !onState) {
			isOn = onState;
			if (time == duration) {
				isMoving = true;
				startTime = Time.time;				
			}
		}
	}	
	
	void Update()
	{
		if (isMoving) {
			if (isOn) {
				time = Time.time - startTime;				
			}
			else {
				time = duration - (Time.time - startTime);				
			}
			
			foreach(GameObject g in listeners)
			{
				if (g) {
					g.SendMessage("OnLinkedMovement",
    	                time,
	        	        SendMessageOptions.DontRequireReceiver);
				}
			}
			
			if (time > duration) {
				time = duration;
				isMoving = false;
			}
			if (time < 0) {
				time = 0;
				isMoving = false;
			}
		}
	}

}
