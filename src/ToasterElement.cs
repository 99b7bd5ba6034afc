/*
 * Fades a heating element's emission color and child light intensity in over transitionTime after
 * it is switched on, and back out after it is switched off; disassembly switches it off and blocks
 * further switching.
 */
using UnityEngine;

[AddComponentMenu("Objects/ToasterElement")]
public class ToasterElement : MonoBehaviour {
	public Color onTint;
	public float transitionTime;
	public float lightIntensity;
	public bool canOn = true;
	private Color oriColor;
	private float offTime, onTime;
	private bool isOn;
	
	protected void Start() {
		oriColor = renderer.material.GetColor("_Emission");
	}
	
	protected void Update() {
		Light[] lights = GetComponentsInChildren< Light>();
		if(isOn && Time.time<onTime+transitionTime) {
			// Values are written only inside the fade window. For example, transitionTime 2 and
			// lightIntensity 1 give an intensity of 0.25 half a second after switching on.
			renderer.material.SetColor("_Emission", Color.Lerp(oriColor, onTint, (Time.time-onTime)/transitionTime));
			foreach(Light light in lights)
				light.intensity = lightIntensity*(Time.time-onTime)/transitionTime;
		}
		if(!isOn && Time.time<offTime+transitionTime) {
			renderer.material.SetColor("_Emission", Color.Lerp(onTint, oriColor, (Time.time-offTime)/transitionTime));
			foreach(Light light in lights)
				light.intensity = lightIntensity*(1-(Time.time-offTime)/transitionTime);
		}
	}
	
	public void OnLinkedTouch(bool onState) {
		if(!canOn)
			return;
		isOn = onState;
		if(isOn)
			onTime = Time.time;
		else
			offTime = Time.time;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		if(distate != DisassembleState.Assembled) {
			// Switching off before clearing canOn lets the fade-out start; in the reverse order
			// the call would be ignored.
			OnLinkedTouch(false);
			canOn = false;
		}
	}
}
