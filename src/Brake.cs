using UnityEngine;

[AddComponentMenu("Objects/Brake")]
public class Brake : MonoBehaviour {
	public Momentum wheel;
	public float maxAngle=90.0f;
	public float minDrag=100.0f;
	public float maxDrag=1000.0f;

	/// <summary>
	/// Raises the linked rotation event from LinkedRotation
	/// </summary>
	public void OnLinkedRotation (float angle)
	{
		if(wheel) {
			wheel.drag=minDrag+Mathf.Abs(angle)*(maxDrag-minDrag)/maxAngle;
			print("brake: "+wheel.drag);
		}
	}
}
