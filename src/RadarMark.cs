/*
 * The mark a character shows on the radar. GetMaterial gives the mark its own material, so a
 * colour change stays on this character.
 */
using UnityEngine;

public class RadarMark : MonoBehaviour
{
    public Material GetMaterial()
    {
        return GetComponent<Renderer>().material;
    }
}
