/*
 * Spins the object at Rotate degrees per second on each axis; (0, 90, 0) gives a quarter turn per
 * second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Vector3 Rotate;

	// Update is called once per frame
	void Update () {
        transform.Rotate(Rotate * Time.deltaTime);
	}
}
