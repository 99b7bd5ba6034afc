/*
 * Treats a screen as large when its diagonal, pixels divided by dpi, is at least 7 inches; a dpi
 * of zero counts as not large.
 */
using UnityEngine;

public class HardwareDetect : MonoBehaviour {
	
	public static bool IsLargeScreen() {
		if (Screen.dpi > 0) {
			float checksize = Mathf.Sqrt(Mathf.Pow(Screen.width / Screen.dpi, 2) +
                        Mathf.Pow(Screen.height / Screen.dpi, 2));
            if (checksize >= 7) {
				return true;
			}
			return false;
		}

		return false;
	}
}
