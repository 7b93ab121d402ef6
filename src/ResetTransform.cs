/*
 * On each enable, sets the chosen local transform parts to zero: position to the origin, rotation
 * to identity and scale to zero.
 */
using UnityEngine;

public class ResetTransform : MonoBehaviour {

    public bool ResetPosition=false;
    public bool ResetRotation=false;
    public bool ResetScale=false;

    void OnEnable () {

        if (ResetPosition) transform.localPosition=Vector3.zero;

        if (ResetRotation) transform.localRotation = Quaternion.Euler(Vector3.zero);

        if (ResetScale) transform.localScale = Vector3.zero;

    }
}
