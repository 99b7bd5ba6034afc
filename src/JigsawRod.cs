/*
 * Once linked movement exceeds threshold, reparents every attached object under this rod, a single
 * time only.
 */
using UnityEngine;

[AddComponentMenu("Objects/Jigsaw Rod")]
public class JigsawRod : MonoBehaviour 
{
	public GameObject[] attachedObjects;
	public float threshold;
	
	bool done = false;
	
	public void OnLinkedMovement(float distance)
	{
		if(distance > threshold && !done)
		{
			foreach(GameObject attachedObject in attachedObjects)
			{
				attachedObject.transform.parent = transform;
			}
			
			done = true;
		}
	}
}
