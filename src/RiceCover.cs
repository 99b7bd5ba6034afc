/*
 * Opens a rice cooker lid when its linked button is touched and closes it when the lid is rotated
 * back to zero. Opening rotates by onRotate and makes the lid removable only with a mandatory 90
 * degree turn about x. Closing undoes this and touches the button switch. Each change plays the on
 * or off clip.
 */
using UnityEngine;

[AddComponentMenu ("Objects/RiceCover")]
public class RiceCover : MonoBehaviour {
	public bool			isClosed = true;
	public float		closeThreshold;
	public Vector3		closeRotate;
	public ButtonSwitch	buttonSwitch;
	public AudioClip	onSoundClip;
	public AudioClip	offSoundClip;
	
	public Vector3		offRotate;
	public Vector3		onRotate;
	
	/// <summary>
	/// Set on open and cleared once the rotation passes closeThreshold, so the zero angle seen
	/// right after opening does not close the lid again.
	/// </summary>
	private bool		initialOpen;
	private Disassemble	dis;
	
	// Use this for initialization
	protected void Start () {
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedTouch( bool isOn ) {
		if (isClosed && isOn) {
			RiceCoverOpen();
		}
	}
	
	public void RiceCoverOpen()
	{
		dis.canDisassemble = true;
		dis.rotationDirection = new Vector3(1,0,0);
		dis.rotationAngle = 90;
		dis.rotationMandatory = true;
		transform.Rotate(onRotate);
		isClosed = false;
		initialOpen = true;
		PlaySound(true);
	}
	
	public void RiceCoverClose()
	{
		dis.canDisassemble = false;
		dis.rotationDirection = Vector3.zero;
		dis.rotationAngle = 0;
		dis.rotationMandatory = false;
		transform.Rotate(offRotate);
		isClosed = true;
		PlaySound(false);
	}
	
	/// <summary>
	/// Needs both clips; the temporary sound object is destroyed when its clip ends.
	/// </summary>
	private void PlaySound( bool isOn ) {
		if (onSoundClip && offSoundClip) {
			GameObject audObj = new GameObject("Button sound");
			AudioSource audSrc = audObj.AddComponent<AudioSource>();
			audObj.transform.position = transform.position;
			audSrc.playOnAwake = false;
			if (isOn) {
				audSrc.clip = onSoundClip;
			} else {
				audSrc.clip = offSoundClip;
			}
			audSrc.Play();
			Destroy(audObj, audSrc.clip.length);		
		}
	}
	
	public void OnLinkedDisassemble( DisassembleState distate ) {
		if (distate==DisassembleState.Disassembled) {
			dis.disassembleOnExceedConstraint = true;
		}
	}
	
	public void OnLinkedRotation( float angle ) {
		if (dis && dis.GetDisassembleState()==DisassembleState.Disassembled)
			return;
		
		if (!isClosed && !initialOpen && angle==0) {
			RiceCoverClose();
			buttonSwitch.canOn = true;
			buttonSwitch.OnTouch();	
			buttonSwitch.canOn = true;
			return;
		}
		if (angle > closeThreshold) {
			initialOpen = false;			
		}
	}	
}
