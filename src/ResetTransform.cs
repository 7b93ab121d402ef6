/*
 * On each enable, resets the chosen local transform parts: position to the origin, rotation to
 * identity and scale to one.
 */
using UnityEngine;

public class ResetTransform : MonoBehaviour {

    public bool ResetPosition=false;
    public bool ResetRotation=false;
    public bool ResetScale=false;

    void OnEnable () {

        if (ResetPosition) transform.localPosition=Vector3.zero;

        if (ResetRotation) transform.localRotation = Quaternion.Euler(Vector3.zero);

        if (ResetScale) transform.localScale = Vector3.one;

    }
}
