/*
 * Browns a slice of bread while it is switched on and overlapping the toaster collider. A burn
 * level first drives the shader's _Blend value, then tints the color toward onTint and turns smoke
 * on. Leaving the toaster or switching off stops the smoke.
 */
using UnityEngine;

[AddComponentMenu("Objects/ToasterBread")]
public class ToasterBread : MonoBehaviour {
	public Color onTint;
	public float blendMultiplier;
	public float blackDivisor;
	public GameObject toasterCollider;
	public ParticleLinked breadSmoke;
	public bool canOn = true;
	private bool isOn;
	private Color oriColor;
	private float burnLevel;
	
	protected void Start() {
		oriColor = renderer.material.color;
	}
	
	protected void Update() {
		if(isOn) {
			if(toasterCollider.collider.bounds.Intersects(collider.bounds)) {
				if(!canOn)
					return;
				// burnLevel only grows, so browning carries over between toastings. For example,
				// blendMultiplier 0.2 fills _Blend in 5 s, and blackDivisor 2 reaches full tint 10
				// s after that.
				burnLevel += Time.deltaTime*blendMultiplier;
				if(burnLevel <= 1)
					renderer.material.SetFloat("_Blend", burnLevel);
				else {
					renderer.material.color =
						Color.Lerp(oriColor, onTint,
						(burnLevel-1)/blackDivisor);
					breadSmoke.OnLinkedTouch(true);
				}
			}
			else
				breadSmoke.OnLinkedTouch(false);
		}
		else {
			breadSmoke.OnLinkedTouch(false);
		}
	}
	
	public void OnLinkedTouch(bool onState) {
		isOn = onState;
	}
	
	public void OnLinkedDisassemble(DisassembleState distate) {
		if(distate != DisassembleState.Assembled) {
			isOn = false;
			canOn = false;
		}
	}
}
