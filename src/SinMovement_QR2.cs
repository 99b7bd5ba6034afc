/*
 * Swings the object along world X between -5 and 5, keeping Y and Z at zero.
 */
using UnityEngine;

public class SinMovement_QR2 : MonoBehaviour {
	
	void Update () {
        this.transform.position = new Vector3(Mathf.Sin(Time.time * 0.5f) * 5.0f, 0, 0);
	}

}
