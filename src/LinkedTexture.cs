/*
 * Scrolls and stretches a material's texture in response to linked rotation angles or movement
 * distances, chosen by linkedMovementMode. Each input after the first multiplies the change since
 * the previous input by the configured directions. It adds the result to the main texture offset
 * and scale of the material at materialIndex, and to the _BumpMap offset and scale when the
 * material has that property. Updates stop once the Disassemble component reports Disassembled.
 */
using UnityEngine;

public class LinkedTexture : MonoBehaviour {
	
	public LinkedMovementMode linkedMovementMode;
	public Vector2 linkedTranslationDirection;
	public Vector2 linkedScaleDirection;
	public int materialIndex;
	
	private bool init;
	private float prevangle;
	private float deltaangle;
	private Disassemble dis;
	
	protected void Start () {
		dis = GetComponent<Disassemble>();
	}
	
	public void OnLinkedRotation(float angle) {
		if (linkedMovementMode == LinkedMovementMode.Rotation) {
			DoLinkedMovement(angle);
		}
	}
	
	public void OnLinkedMovement(float deltadist) {		
		if (linkedMovementMode == LinkedMovementMode.Translation) {			
			DoLinkedMovement(deltadist);
		}		
	}

	private void DoLinkedMovement(float angle)
	{
		if (dis && dis.GetDisassembleState() == DisassembleState.Disassembled)
		{
			return;
		}
		// The first input only records the baseline, so the texture does not jump by the absolute
		// starting value.
		if (!init)
		{
			prevangle = angle;
			init = true;
		}
		else
		{
			if (prevangle != angle)
			{
				deltaangle += angle - prevangle;
				Vector2 transvec = deltaangle * linkedTranslationDirection;
				Vector2 scalevec = deltaangle * linkedScaleDirection;
				
				if (linkedTranslationDirection != Vector2.zero)
				{
					renderer.materials[materialIndex].mainTextureOffset += transvec;
					if (renderer.materials[materialIndex].HasProperty("_BumpMap")) {
						Vector2 ofs = renderer.materials[materialIndex].GetTextureOffset("_BumpMap");
						ofs += transvec;
						renderer.materials[materialIndex].SetTextureOffset("_BumpMap", ofs);
					}
				}
				if (linkedScaleDirection != Vector2.zero)
				{
					renderer.materials[materialIndex].mainTextureScale += scalevec;						
					if (renderer.materials[materialIndex].HasProperty("_BumpMap")) {
						Vector2 bumpScale = renderer.materials[materialIndex].GetTextureScale("_BumpMap");
						bumpScale += scalevec;
						renderer.materials[materialIndex].SetTextureScale("_BumpMap", bumpScale);
					}					
				}
				deltaangle = 0;
				prevangle = angle;
			}
		}		
	}
}
