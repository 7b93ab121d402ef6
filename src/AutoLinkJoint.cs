using UnityEngine;

public class AutoLinkJoint : MonoBehaviour
{
}
