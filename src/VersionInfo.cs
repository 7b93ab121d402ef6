/*
 * Shows Application.version in a Text the first time any instance starts. The static flag lasts
 * for the whole run, so later instances blank their label.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionInfo : MonoBehaviour
{
    public Text version;

    private string packagename = string.Empty;

    private static bool FirstRun=false;

    void Start()
    {
		if (FirstRun) {
			version.text = string.Empty;
			return;
		}
		FirstRun = true;

        version.text = Application.version;
    }
}
