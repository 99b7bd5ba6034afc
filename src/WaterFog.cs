/*
 * Swaps the scene's global fog and lighting settings while this object is below waterLevel, and
 * restores the values captured at Start when it is above.
 */
using UnityEngine;

[AddComponentMenu("Objects/WaterFog")]
public class WaterFog : MonoBehaviour {
	public float waterLevel;
	public FogMode fogMode;
	public Color fogColor;
	public float fogDensity, fogStartDistance, fogEndDistance;
	public Color ambientLight;
	public float haloStrength, flareStrength;
	private bool fogOld;
	private FogMode fogModeOld;
	private Color fogColorOld;
	private float fogDensityOld, fogStartDistanceOld, fogEndDistanceOld;
	private Color ambientLightOld;
	private float haloStrengthOld, flareStrengthOld;
	
	/// <summary>
	/// The snapshot is taken once, so any change made to these RenderSettings elsewhere after Start
	/// is overwritten on the next frame above water.
	/// </summary>
	protected void Start() {
		fogOld = RenderSettings.fog;
		fogModeOld = RenderSettings.fogMode;
		fogColorOld = RenderSettings.fogColor;
		fogDensityOld = RenderSettings.fogDensity;
		fogStartDistanceOld = RenderSettings.fogStartDistance;
		fogEndDistanceOld = RenderSettings.fogEndDistance;
		ambientLightOld = RenderSettings.ambientLight;
		haloStrengthOld = RenderSettings.haloStrength;
		flareStrengthOld = RenderSettings.flareStrength;
	}
	
	protected void LateUpdate() {
		// LateUpdate runs after all Update calls in the frame, so the test uses the object's final
		// position for that frame. All values are rewritten every frame, not only when crossing
		// the surface.
		if(this.transform.position.y < waterLevel) {
			RenderSettings.fogMode = fogMode;
			RenderSettings.fogColor = fogColor;
			RenderSettings.fogDensity = fogDensity;
			RenderSettings.fogStartDistance = fogStartDistance;
			RenderSettings.fogEndDistance = fogEndDistance;
			RenderSettings.ambientLight = ambientLight;
			RenderSettings.haloStrength = haloStrength;
			RenderSettings.flareStrength = flareStrength;
			RenderSettings.fog = true;
		}
		else {
			RenderSettings.fogMode = fogModeOld;
			RenderSettings.fogColor = fogColorOld;
			RenderSettings.fogDensity = fogDensityOld;
			RenderSettings.fogStartDistance = fogStartDistanceOld;
			RenderSettings.fogEndDistance = fogEndDistanceOld;
			RenderSettings.ambientLight = ambientLightOld;
			RenderSettings.haloStrength = haloStrengthOld;
			RenderSettings.flareStrength = flareStrengthOld;
			RenderSettings.fog = fogOld;
		}
	}
}
