using UnityEngine;

[AddComponentMenu("Objects/HoseClamp")]
public class HoseClamp : MonoBehaviour {
	
	//used by LinkedMovement
	public Disassemble hose;
	public float clampDistance = 0.15f;
	
	public void OnLinkedMovement(float distance)
	{
		if( hose && distance >= clampDistance )
		{
			hose.SendMessage("OnClampOpen", null, SendMessageOptions.DontRequireReceiver);
			hose = null; //just so this message wont send again
		}
	}

}
