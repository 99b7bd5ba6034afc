/*
 * Pushes this object's rigidbody in response to linked rotation or movement messages. Each message
 * stores the received amount in delta and applies a one-off relative force and torque. FixedUpdate
 * then adds linkedConstantForceDirection scaled by that last delta on each physics step, and plays
 * or stops the attached audio according to speed. Nothing is applied once the Disassemble
 * component reports Disassembled, or after a trigger hit from an object in disableOnCollisionWith
 * clears canOn.
 */
using UnityEngine;


public class LinkedForce : MonoBehaviour {	
	
	public Vector3 linkedForceDirection;
	public Vector3 linkedTorqueDirection;
	public Vector3 linkedConstantForceDirection;
	
	private Disassemble dis;
	/// <summary>
	/// Holds the last value passed to either linked message and keeps it between messages. The
	/// constant force therefore keeps running until a message with 0 arrives.
	/// </summary>
	private float delta;
	public bool canOn = true;
	public GameObject[] disableOnCollisionWith = new GameObject[0];
	
	protected void Start () {
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedRotation(float angle) {
		if (!canOn) {
			return;
		}
		delta = angle;
		UseTheForce();
	}
	
	public void OnLinkedMovement(float dist) {
		if (!canOn) {
			return;
		}
		delta = dist;
		UseTheForce();
	}

    public void FixedUpdate()
    {
		if (!canOn) {
			return;
		}
        if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
        {            
            if (audio && audio.isPlaying)
            {
                audio.Stop();
            }            
        }
        else
        {
            if (linkedConstantForceDirection != Vector3.zero && Mathf.Abs(delta) > 0)
            {				
                // A missing rigidbody is created on demand through PrepRigidbody; if that
                // component is also missing, the step is skipped.
                if (rigidbody == null)
                {
                    PrepRigidbody prep = GetComponent<PrepRigidbody>();
                    if (prep == null)
                    {
                        // No rigidbody
                        return;
                    }
                    prep.CreateRigidbody();
                }
                if (!rigidbody.isKinematic) {
                    rigidbody.AddRelativeForce(linkedConstantForceDirection * delta);
                }
                if (audio)
                {
                    // Audio follows speed: it plays above 0.1 units per second and stops below
                    // that, so a stalled object goes silent.
                    if (rigidbody.velocity.magnitude > 0.1f)
                    {
                        if (!audio.isPlaying) audio.Play();
                    }
                    else
                    {
                        if (audio.isPlaying) audio.Stop();
                    }
                }				
            }
        }
    }	
	
	public void OnTriggerEnter(Collider other) {
		foreach(GameObject g in disableOnCollisionWith) {
			if (other.gameObject == g) {
				print ("linked force disable");
				if (audio && audio.isPlaying)
            	{
                	audio.Stop();
            	}
				canOn = false;
				break;
			}
		}
	}

	
	private void UseTheForce()
	{
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
		{
			return;
		}
		if (rigidbody == null)
		{
			PrepRigidbody prep = GetComponent<PrepRigidbody>();
			if (prep == null)
			{
				// No rigidbody
				return;
			}
			prep.CreateRigidbody();
		}
		if (linkedForceDirection != Vector3.zero)
		{
			rigidbody.AddRelativeForce(linkedForceDirection);
		}
		if (linkedTorqueDirection != Vector3.zero)
		{
			rigidbody.AddRelativeTorque(linkedTorqueDirection);
		}
	}
}
