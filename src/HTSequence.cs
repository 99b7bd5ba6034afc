/*
 * Serializable data for one sequence entry: sprite sheet, offset, wait time, color, two object
 * references, a play flag and a fold-out state.
 */
using System;
using UnityEngine;

[Serializable]
public class HTSequence
{

	[SerializeField]
	public GameObject spriteSheet;
	[SerializeField]
	public Vector3 offset;
	[SerializeField]
	public float waittingTime;
	[SerializeField]
	public Color color;
	[SerializeField]
	public GameObject spriteSheetRef;
	[SerializeField]
	public GameObject oldSpriteSheetRef;
	[SerializeField]
	public bool play;
	[SerializeField]
	public bool foldOut = true;
}
