/*
 * Maps a linked rotation angle or movement distance through an AnimationCurve to a pose measured
 * from the local position, rotation and scale captured in Start. Values are set from those
 * originals rather than added, so repeated inputs do not build up. Updates stop once the state is
 * Disassembled, whether that is read from the Disassemble component or received through
 * OnLinkedDisassemble.
 */
using UnityEngine;

public class LinkedMovementCurve : MonoBehaviour {
	
	public LinkedMovementMode linkedMovementMode;
	public Vector3 linkedTranslationDirection;
	public Vector3 linkedRotationDirection;
	public Vector3 linkedScaleDirection;
	public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); 
	public float scaleX = 1;
	public float scaleY = 1;
		
	private Disassemble dis;
	private Vector3 oriPosition; 
	private Quaternion oriRotation; 	
	private Vector3 oriScale;
	private bool canOn = true;
	
	protected void Start () {
		// Clamping makes inputs outside the curve's key range hold the first or last value instead
		// of wrapping around.
		curve.preWrapMode = WrapMode.ClampForever;
		curve.postWrapMode = WrapMode.ClampForever;
		
		dis = GetComponent<Disassemble>();
		oriPosition = transform.localPosition;
		oriRotation = transform.localRotation;
		oriScale = transform.localScale;
	}
	
	public void OnLinkedRotation(float angle) {
		if (linkedMovementMode == LinkedMovementMode.Rotation) {
			DoLinkedMovement(angle);
		}
	}
	
	public void OnLinkedMovement(float dist) {	
		if (linkedMovementMode == LinkedMovementMode.Translation) {			
			DoLinkedMovement(dist);
		}
	}

	private void DoLinkedMovement(float offset)
	{		
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
		{
			return;
		}
		if (!canOn) {
			return;
		}
		// The input is divided by scaleX before evaluation, and the result is multiplied by
		// scaleY. If the curve gives c at offset/scaleX, each vector is c*scaleY times its
		// direction; c 0.5 with scaleY 3 gives 1.5 times the direction.
		Vector3 transvec = curve.Evaluate(offset / scaleX) * scaleY * linkedTranslationDirection;
		Vector3 rotatevec = curve.Evaluate(offset / scaleX) * scaleY * linkedRotationDirection;
		Vector3 scalevec = curve.Evaluate(offset / scaleX) * scaleY * linkedScaleDirection;
		
		if (linkedTranslationDirection != Vector3.zero)
		{
			transform.localPosition = oriPosition + transvec;
		}
		if (linkedRotationDirection != Vector3.zero)
		{
			transform.localRotation = oriRotation * Quaternion.AngleAxis(Mathf.Sign(offset) * rotatevec.magnitude, linkedRotationDirection);
		}
		if (linkedScaleDirection != Vector3.zero)
		{
			transform.localScale = oriScale + scalevec;						
		}		
	}
	
	public void OnLinkedDisassemble(DisassembleState distate)
	{
		if (distate == DisassembleState.Disassembled) {
			canOn = false;
		}
	}
	
	protected void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;

		Gizmos.DrawRay(transform.position, 
			5 * transform.TransformDirection(linkedRotationDirection).normalized);
	}
}
