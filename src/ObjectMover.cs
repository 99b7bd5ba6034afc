/*
 * Carries the listed objects along with this object while they sit inside its collider bounds.
 * Start records each one's offset in this object's local frame; each Update either adds this
 * object's movement since the last frame or, with allowMovement off, snaps the object to the
 * recorded offset. Objects whose Disassemble reports Disassembled are left alone.
 */
using UnityEngine;
using System;

public class ObjectMover : MonoBehaviour {
	public bool allowMovement = true;
	public GameObject[] gameObjects = new GameObject[0];
	private Vector3 prevPos;
	private Vector3[] relativePos = new Vector3[0];

	// Use this for initialization
	void Start () {
		prevPos = transform.position;
		relativePos = new Vector3[gameObjects.Length];
		for (int i = 0; i < gameObjects.Length; i++) {
			relativePos[i] = transform.InverseTransformDirection(gameObjects[i].transform.position - transform.position);
		}
	}
	
	void Update () {
		for (int i = 0; i < gameObjects.Length; i++) {
			GameObject go = gameObjects[i];
			bool contains = collider.bounds.Contains(go.transform.position);
			if (contains) {
				Disassemble diss = go.GetComponent<Disassemble>();
				if (diss && diss.GetDisassembleState() == DisassembleState.Disassembled) {
					continue;
				}
				if (allowMovement) {
					go.transform.Translate (transform.position - prevPos, Space.World);
				} else {
					go.transform.position = transform.TransformDirection(relativePos[i]) + transform.position;
				}
			}
		}
		prevPos = transform.position;
	}
}
