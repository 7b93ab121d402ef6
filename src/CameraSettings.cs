/*
 * Sets the attached camera to draw opaque geometry front to back, once, when it starts.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
public class CameraSettings : MonoBehaviour
{
    private void Start()
    {
        Camera cam = GetComponent<Camera>();
        cam.opaqueSortMode = OpaqueSortMode.FrontToBack;
    }
}
