/*
 * On enable, shows one randomly chosen child and hides all the others; does nothing if there are
 * no children.
 */
using UnityEngine;

public class RandomChildren : MonoBehaviour {

	void OnEnable () {
        if (transform.childCount == 0) return;

        int i = Utils.RandomRange(0, transform.childCount - 1);
        int ii = 0;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(ii == i);
            ii++;
        }
    }
}
