/*
 * Forwards selected events to every listener through SendMessage, optionally under another name.
 * An event passes only if its name appears in allowMessages. translateMessages is read at the same
 * index: a match at index i is renamed to translateMessages[i] when that entry exists, and keeps
 * its name otherwise.
 */
using UnityEngine;

public class MessageFilter : MonoBehaviour {
	
	public string[] allowMessages = new string[0];
	public string[] translateMessages = new string[0];
	public GameObject[] listeners = new GameObject[0];
	
	public void OnLinkedDisassemble(DisassembleState distate)
    {
		string msg = "OnLinkedDisassemble";
		if (!CheckFilter(msg)) {
			return;
		}
		msg = CheckTranslate(msg);
		foreach(GameObject g in listeners)
		{
			g.SendMessage(msg,
    	                distate,
	        	        SendMessageOptions.DontRequireReceiver);
		}		
    }
	
	public void OnJointBreak(float breakForce) {
		string msg = "OnJointBreak";
		if (!CheckFilter(msg)) {
			return;
		}
		msg = CheckTranslate(msg);
		foreach(GameObject g in listeners)
		{
			g.SendMessage(msg,
    	                breakForce,
	        	        SendMessageOptions.DontRequireReceiver);
		}				
	}
	
	public void OnCollisionEnter(Collision collision) {		
		string msg = "OnCollisionEnter";
		if (!CheckFilter(msg)) {
			return;
		}
		msg = CheckTranslate(msg);
		foreach(GameObject g in listeners)
		{
			g.SendMessage(msg,
    	                collision,
	        	        SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	private bool CheckFilter(string msg) {
		bool res = false;
		foreach(string m in allowMessages) {
			if (m == msg) {
				res = true;
				break;
			}
		}		
		return res;
	}
	
	private string CheckTranslate(string msg) {
		string res = msg;
		for(int i = 0; i < allowMessages.Length; i++) {
			// Only the first matching entry counts. For example, allowMessages {"OnJointBreak"}
			// with translateMessages {"X"} forwards joint breaks as X.
			if (allowMessages[i] == msg && i < translateMessages.Length) {
				res = translateMessages[i];
				break;
			}
		}
		return res;
	}
}
