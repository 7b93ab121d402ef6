/*
 * Enters the shop screen: sets the header for online or offline, starts the shop if needed and
 * waits for it, then shows the offline panel if it is still not loaded and redraws ShopGoodsInfo.
 */
using System.Collections;
using UnityEngine;

public class ShopUI : MonoBehaviour
{
    public GameObject OfflineMode;
    public GameObject OfflineTitle;
    public GameObject CoinsTitle;

    public void EnterShop()
    {
        // StartCoroutine cannot run on an inactive object, so entering while hidden does nothing.
        if (isActiveAndEnabled)
            StartCoroutine(LoadShop());
    }

    IEnumerator LoadShop()
    {
        //if player disconnect from server, shop should be offline
        if (Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow)
        {
            OfflineTitle.SetActive(false);
            CoinsTitle.SetActive(true);
        }
        else
        {
            OfflineTitle.SetActive(true);
            CoinsTitle.SetActive(false);
        }
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //If Shop Not load, init shop
            if (!Singleton<Dispather>.GetInstance().Shop.Loaded)
                Singleton<Dispather>.GetInstance().Shop.Init();

            //Wait for shop initialize or wait for 1 min
            float timer = 0;
            // Waits at most about 60 seconds, then goes on with whatever state the shop has; with
            // no internet the wait is skipped.
            while (!Singleton<Dispather>.GetInstance().Shop.Loaded)
            {
                if (timer > 60f)
                {
                    break;
                }
                yield return null;
                timer += Time.deltaTime;
            }
        }

        //Window and Loader operations
        OfflineMode.SetActive(!Singleton<Dispather>.GetInstance().Shop.Loaded);      
        Singleton<Dispather>.GetInstance().Analytics.SendView("Shop");
        FindObjectOfType<ShopGoodsInfo>().Reload();
        Singleton<PlayServices>.GetInstance().HideLoader();
    }

    public void ExitShop()
    {
        Singleton<Dispather>.GetInstance().Analytics.SendView("Main Menu");
    }
}
