/*
 * Writes a float field, named by variableName, on a named component of targetObj, using a linked
 * rotation angle or movement distance as chosen by linkedCondition. The input is mapped linearly
 * from minSource..maxSource to variableMin..variableMax, with no clamping. With source 0..90 and
 * variable 0..1, an angle of 45 gives 0.5 and an angle of 180 gives 2.
 */
using UnityEngine;
using System.Reflection;

public class LinkedVariable : MonoBehaviour {
	
	public LinkedCondition linkedCondition;
	public GameObject targetObj;
	public string componentName;
	public string variableName;
	
	public float variableMin;
	public float variableMax;
	public float minSource;
	public float maxSource;
	
	public void OnLinkedRotation(float angle) {
        if (linkedCondition == LinkedCondition.Rotation)
        {
            float val = variableMin +
                (variableMax - variableMin) * (angle - minSource) / (maxSource - minSource);				
			Component component = targetObj.GetComponent(componentName);
			FieldInfo field = component.GetType().GetField(variableName);
			field.SetValue(component, val);			
        }
    }
	
	public void OnLinkedMovement(float deltadist) {	
        if (linkedCondition == LinkedCondition.Movement)
        {            
			float val = variableMin +
				(variableMax - variableMin) * (deltadist - minSource) / (maxSource - minSource);			
			Component component = targetObj.GetComponent(componentName);
			FieldInfo field = component.GetType().GetField(variableName);
			field.SetValue(component, val);							
		}
	}
	
}
