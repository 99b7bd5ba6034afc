using UnityEngine;

// Holds the constraint a part is under now; Disassemble.CanDrag asks for it.
public class Reconstrain : MonoBehaviour {
	[System.Serializable]
	public class Constraint {
		public ConstraintCondition constrainCondition;
	}
	
	public Constraint currentConstraint;
	
	public Constraint GetCurrentConstraint() {
		return currentConstraint;
	}
}
