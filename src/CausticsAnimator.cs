/*
 * Animates a projector's caustics by flipping its texture scale between minimum and maximum on two
 * independent repeating timers, one per axis.
 */
using UnityEngine;

[AddComponentMenu("Objects/CausticsAnimator")]
public class CausticsAnimator : MonoBehaviour {
	public Vector2 scaleSpeed;
	public float minXScale;
	public float minYScale;
	public float maxXScale;
	public float maxYScale;

	Projector projector;

	void Start() {
		projector=GetComponent<Projector>();
		if(projector) {
			InvokeRepeating("FlipFlopX", 0.0f, scaleSpeed.x);
			InvokeRepeating("FlipFlopY", 0.0f, scaleSpeed.y);
		}
	}

	void FlipFlopX() {
		Vector2 texScale=projector.material.mainTextureScale;
		// Any x other than maxXScale jumps to the maximum and the maximum drops to the minimum, so
		// a start at 1 with min 1 and max 2 gives 2, 1, 2.
		if(texScale.x != maxXScale) {
			projector.material.mainTextureScale=new Vector2(maxXScale,texScale.y);
		}
		else {
			projector.material.mainTextureScale=new Vector2(minXScale,texScale.y);
		}
	}
	void FlipFlopY() {
		Vector2 texScale=projector.material.mainTextureScale;
		if(texScale.y != maxYScale) {
			projector.material.mainTextureScale=new Vector2(texScale.x,maxYScale);
		}
		else {
			projector.material.mainTextureScale=new Vector2(texScale.x,minYScale);
		}
	}
}
