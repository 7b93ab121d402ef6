/*
 * Links the CharacterJoint on a ragdoll bone to the nearest Rigidbody above it, so a bone set up
 * without a connected body still hangs on its parent.
 */
using UnityEngine;

public class AutoLinkJoint : MonoBehaviour
{
    void Awake()
    {
        CharacterJoint joint = GetComponent<CharacterJoint>();
        if (joint.connectedBody == null)
            joint.connectedBody = transform.parent.GetComponentInParent<Rigidbody>();
    }
}
