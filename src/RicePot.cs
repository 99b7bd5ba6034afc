/*
 * Cooks rice once per pot. The first switch-on starts steam, waits riceCookTime seconds, turns the
 * switch off and swaps raw rice for cooked rice. Later switch-ons are turned back off after 2
 * seconds. A linked rotation sets how far the Disassemble part may slide, and pulls it back when
 * it is past the new limit.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu ("Objects/RicePot")]
public class RicePot : MonoBehaviour {
	public GameObject 	rawRice;
	public GameObject 	cookedRice;
	public GameObject	riceWater;
	public ButtonSwitch	riceSwitch;
	public float		riceCookTime = 15;
	public ParticleLinked riceSteam;
	
	private bool		isCooked;
	private Disassemble	dis;
	private TouchAnim touchanim;
	
	// Use this for initialization
	protected void Start () {
		dis = GetComponent<Disassemble>();
		touchanim = GetComponent<TouchAnim>();
	}
	
	public IEnumerator OnLinkedTouch( bool isOn ) {
		if (dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			yield break;
		
		if (isOn && ! isCooked) {
			isCooked = true;
			riceSteam.OnLinkedTouch(true);
			yield return new WaitForSeconds(riceCookTime);
			if (riceSwitch.isOn) {
				riceSwitch.OnTouch();
			}
			riceSteam.OnLinkedTouch(false);
			
			// The pot may have been taken apart during the wait.
			if (dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
				yield break;
			
			Disassemble rawDis = rawRice.GetComponent<Disassemble>();
			
			Destroy(riceWater);
			
			if (rawDis.GetDisassembleState()==DisassembleState.Assembled)
			{
				Destroy(rawRice);
				cookedRice.SetActive(true);
			}
			
			cookedRice.AddComponent<TouchAnim>();
						
		} else if (isOn && isCooked) {
			yield return new WaitForSeconds(2);
			if (riceSwitch.isOn) {
				riceSwitch.OnTouch();
			}			
		}	
	}
	
	public void OnLinkedRotation( float angle ) {
		if (dis && dis.GetDisassembleState()==DisassembleState.Disassembled) {
			return;
		}
		
		// The angle is capped at 89 because tan grows without bound near 90; for example, 45
		// degrees gives 0.5 * 1 = 0.5.
		dis.constrainDistance = 0.5f * Mathf.Tan((angle>89?89:angle)*Mathf.Deg2Rad);
		if (dis.GetDistanceMoved() > dis.constrainDistance) {
			// This overshoot is negative, so the drag moves the part back along constrainDirection
			// onto the new limit.
			float distMoved = dis.constrainDistance - dis.GetDistanceMoved();
			Vector3 startPoint = dis.transform.position;
			touchanim.OnSelected();
			dis.StartDrag(startPoint);			
			touchanim.OnDeselected();
			Vector3 moveTo = startPoint + distMoved * dis.constrainDirection;
			dis.DoDrag(moveTo);
			dis.StopDrag();
		}		
		// 2.2 is reached near 77 degrees; from there the limit is held, and exceeding it
		// disassembles the part.
		if (dis.constrainDistance >= 2.2f) {
			dis.constrainDistance = 2.2f;
			dis.disassembleOnExceedConstraint = true;
		} else {
			dis.disassembleOnExceedConstraint = false;			
		}
	}
}
