/*
 * On Awake, sets fullscreen at half the current width and height, with 4x anti-aliasing.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {

	void Awake () {
		Screen.SetResolution(Screen.width / 2, Screen.height / 2, true);
		QualitySettings.antiAliasing = 4;
	}
}
