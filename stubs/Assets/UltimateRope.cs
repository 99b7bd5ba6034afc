// Stand-in for the rope asset's UltimateRope script. Rope simulation is physics, which is plain
// here: initialising the rope does nothing visible.
using UnityEngine;

public class UltimateRope : MonoBehaviour {
	public void InitRope() {
	}
}
