/*
 * Activates one random child and records its index in PlayerData.LastSoundtrack.
 */
using UnityEngine;

public class ShowRndChildren : MonoBehaviour {

    private void Start () {
        int rnd;
        // Rerolls while the pick equals the last stored index, unless there is only one child;
        // with 3 children and last index 1, it repeats until it gets 0 or 2.
        do
        {
            rnd = Utils.RandomRange(0, transform.childCount - 1);

        } while (transform.childCount > 1 && PlayerBinaryDataManager.PlayerData.LastSoundtrack == rnd);
            
        transform.GetChild(rnd).gameObject.SetActive(true);
        PlayerBinaryDataManager.PlayerData.LastSoundtrack = rnd;
    }
	
}
