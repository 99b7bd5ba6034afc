// Stand-in for the rope asset's QuickRope2 script. Rope simulation is physics, which is plain
// here: the settings are kept and applying them does nothing visible.
using UnityEngine;

public class QuickRope2 : MonoBehaviour {
	public bool enablePhysics;

	public void ApplyRopeSettings() {
	}
}
