/*
 * Shows demo help text and switches scenes. LogicGlobal loads a scene by build index when a number
 * key is pressed. Each per-scene class draws the shared key hint and then its own instructions.
 */
using UnityEngine;

public class LogicGlobal : MonoBehaviour
{
	void Start ()
	{
	}
	
	/// <summary>
	/// Uses GUILayout, so it must be called from inside an OnGUI method, as LogicLamp and
	/// LogicSimpleRopes do.
	/// </summary>
	public static void GlobalGUI()
	{
		GUILayout.Label("Press 1-4 to select different sample scenes");
		GUILayout.Space(20);
	}
	
	void Update ()
	{
		// Keys 1 to 4 load the scenes at build indices 0 to 3.
		if (Input.GetKeyDown (KeyCode.Alpha1))
		{
			Application.LoadLevel(0);
		}
		if (Input.GetKeyDown (KeyCode.Alpha2))
		{
			Application.LoadLevel(1);
		}
		if (Input.GetKeyDown (KeyCode.Alpha3))
		{
			Application.LoadLevel(2);
		}
		if (Input.GetKeyDown (KeyCode.Alpha4))
		{
			Application.LoadLevel(3);
		}			
	}
}

public class LogicLamp : MonoBehaviour
{	
	void OnGUI ()
	{
		LogicGlobal.GlobalGUI();
		
		GUILayout.Label("Lamp rope physics test (procedural rope linked to a dynamic object)");
		GUILayout.Label("Move the mouse while holding down the left button to move the camera");
		GUILayout.Label("Use the spacebar to shoot balls and aim for the lamp to test the physics");		
 	}
}

public class LogicSimpleRopes : MonoBehaviour
{
	void OnGUI ()
	{
		LogicGlobal.GlobalGUI();
		
		GUILayout.Label("Simple persistent rope test (procedural rope and linkedobjects rope)");
		GUILayout.Label("Move the mouse while holding down the left button to move the camera");
		GUILayout.Label("Use the spacebar to shoot balls and aim for the ropes to test the physics");		
 	}	
}
