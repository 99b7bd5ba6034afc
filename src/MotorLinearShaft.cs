/*
 * Slides this object from its start position along linkedTranslationDirection by radius times the
 * sine of the motor angle: radius 1 at 90 degrees gives a full unit offset. It is ignored once
 * disassembled.
 */
using UnityEngine;

[AddComponentMenu("Objects/Motor Linear Shaft")]
public class MotorLinearShaft : MonoBehaviour
{
	public float radius = 1;
	
	//used by LinkedMotor
	public Vector3 linkedTranslationDirection;
	
	Disassemble dis;
	
	Vector3 oriPosition;
	
	protected void Start()
	{
		dis = GetComponent<Disassemble>();
		oriPosition = transform.localPosition;
	}
	
	public void OnLinkedMotor( float rotationAngle )
	{
		if(dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		transform.localPosition = oriPosition + radius*Mathf.Sin(Mathf.Deg2Rad*rotationAngle)*linkedTranslationDirection;
	}
}
