using UnityEngine;

public class RadarMark : MonoBehaviour
{
    public Material GetMaterial() { return null; }
}
