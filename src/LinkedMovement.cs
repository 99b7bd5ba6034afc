/*
 * Turns a stream of linked rotation angles or movement distances, chosen by linkedMovementMode,
 * into step-by-step translation, rotation and scaling of this transform. DoLinkedMovement keeps
 * the previous input and adds each change to deltaangle. It applies the total once it passes
 * rotateThreshold, or once it first passes rotateDelay, after which rotateDelay is set to zero.
 * The first input only sets the baseline.
 */
using UnityEngine;

public class LinkedMovement : MonoBehaviour {
	
	public LinkedMovementMode linkedMovementMode;
	public Vector3 linkedTranslationDirection;
	public Vector3 linkedRotationDirection;
	public Vector3 linkedScaleDirection;
	public float rotateThreshold;
	public float rotateDelay;
	public float angleOffset;

	private bool init;
	private float prevangle;
	private float deltaangle;
	private Disassemble dis;
	
	protected void Start () {
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedRotation(float angle) {
		if (linkedMovementMode == LinkedMovementMode.Rotation) {
			DoLinkedMovement(angle);
		}
	}
	
	public void OnLinkedMovement(float deltadist) {	
		if (linkedMovementMode == LinkedMovementMode.Translation) {			
			DoLinkedMovement(deltadist);
		}
	}

	private void DoLinkedMovement(float angle)
	{
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
		{
			return;
		}
		// Inputs smaller in magnitude than angleOffset are ignored entirely, which gives a dead
		// zone around zero.
		if (angleOffset > 0 && Mathf.Abs(angle) < angleOffset)
		{
			return;
		}
		if (!init)
		{
			prevangle = angle;
			init = true;
		}
		else
		{
			if (prevangle != angle)
			{
				deltaangle += angle - prevangle;
				Vector3 transvec = deltaangle * linkedTranslationDirection;
				Vector3 rotatevec = deltaangle * linkedRotationDirection;
				Vector3 scalevec = deltaangle * linkedScaleDirection;
				if (Mathf.Abs(rotateDelay) > 0 && Mathf.Abs(deltaangle) > rotateDelay)
				{
					
					transform.Translate(transvec);
					// The angle is the length of the scaled direction, with the sign of the
					// change. For example, deltaangle -2 with direction (0,3,0) gives a length of
					// 6, so the object rotates -6 degrees about that axis.
					transform.localRotation *= Quaternion.AngleAxis(Mathf.Sign(deltaangle) * rotatevec.magnitude, linkedRotationDirection);
					transform.localScale += scalevec;
					deltaangle = 0;
					rotateDelay = 0;
				}
				else if (Mathf.Abs(deltaangle) > rotateThreshold)
				{
					if (linkedTranslationDirection != Vector3.zero)
					{
						transform.Translate(transvec);
					}
					if (linkedRotationDirection != Vector3.zero)
					{
						transform.localRotation *= Quaternion.AngleAxis(Mathf.Sign(deltaangle) * rotatevec.magnitude, linkedRotationDirection);
					}
					if (linkedScaleDirection != Vector3.zero)
					{
						transform.localScale += scalevec;						
					}
					deltaangle = 0;
				}
				prevangle = angle;
			}
		}		
	}
	
	protected void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;

		Gizmos.DrawRay(transform.position, 
			5 * transform.TransformDirection(linkedRotationDirection).normalized);
	}
}
