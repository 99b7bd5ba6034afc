/*
 * Each frame copies the device's physical orientation to the screen for the two portrait and two
 * landscape cases; face-up, face-down and unknown readings leave the screen orientation unchanged.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
	protected void Update () {
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		} else if (Input.deviceOrientation == DeviceOrientation.Portrait) {
			Screen.orientation = ScreenOrientation.Portrait;
		} else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
		}
	}
}
