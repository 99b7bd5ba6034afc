/*
 * Inspector-editable record holding a rope, a joint object and a hidden FixedJoint.
 */
using UnityEngine;

[System.Serializable]
public class ConnectedRope
{
	public UltimateRope rope = null;
	public GameObject ropeJoint = null;
	
	[HideInInspector] public FixedJoint fixedJoint = null;
}
