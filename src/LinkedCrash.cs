/*
 * When the trigger is entered by an object listed in onCollisionWith, calls OnDisassemble twice on
 * the Disassemble component of each object in disassembleThese. Objects without that component are
 * skipped.
 */
using UnityEngine;

public class LinkedCrash : MonoBehaviour {
	
	public GameObject[] onCollisionWith = new GameObject[0];
	public GameObject[] disassembleThese = new GameObject[0];
	
	public void OnTriggerEnter(Collider other) {
		foreach(GameObject g in onCollisionWith) {
			if (other.gameObject == g) {
				print ("linked crash disassemble");
				foreach(GameObject part in disassembleThese) {
					Disassemble d = part.GetComponent<Disassemble>();
					if (d) {
						d.OnDisassemble();
						d.OnDisassemble();
					}					
				}
				break;
			}
		}
	}
		
}
