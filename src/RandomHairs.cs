/*
 * On enable, chooses which child to show. With the Haloween setting child 0 is activated;
 * otherwise child 0 is always hidden and one child from index 1 upward is shown.
 */
using Smooth.Algebraics;


using UnityEngine;

public class RandomHairs : MonoBehaviour {

	void OnEnable () {
        if (transform.childCount == 0) return;

        // In this branch the other children keep whatever active state they already had.
        if (PlayerBinaryDataManager.SettingsData.Haloween)
        {
            // 100% santahat =(
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            if (transform.childCount == 1)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                return;
            }

            int i = Utils.RandomRange(1, transform.childCount - 1);
            for (int ii = 0; ii < transform.childCount; ii++)
            {
                transform.GetChild(ii).gameObject.SetActive(ii==i);
            }
        }
    }
}
