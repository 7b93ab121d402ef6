/*
 * Ad provider that combines two others. Init and load go to both the native AdMob and the Unity
 * providers. Interstitial ShowAD sends every fourth call to Unity and the rest to AdMob, and
 * rewarded ads always go to Unity. Each loading flag reads from the provider that serves that kind
 * of ad.
 */
using UnityEngine;

public class AdMediator : Singleton<AdMediator>, IAdProvider
{
    /// <summary>
    /// Counts ShowAD calls and is reset to 0 on the fourth, so calls 1 to 3 go to AdMob and call 4
    /// goes to Unity.
    /// </summary>
    private int counter;

    public bool isAdLoading
    {
        get { return Singleton<NativeAdmobProvider>.GetInstance().isAdLoading; }
    }

    public bool isRewardedAdLoading
    {
        get { return Singleton<UnityAdProvider>.GetInstance().isRewardedAdLoading; }
    }

    public void InitAD()
    {
        Singleton<NativeAdmobProvider>.GetInstance().InitAD();
        Singleton<UnityAdProvider>.GetInstance().InitAD();
    }

    public void LoadAD()
    {
        Singleton<NativeAdmobProvider>.GetInstance().LoadAD();
        Singleton<UnityAdProvider>.GetInstance().LoadAD();
    }

    public void ShowAD(System.Action onclose)
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("ShowAd");
        counter++;
        if (counter == 4)
        {
            Singleton<UnityAdProvider>.GetInstance().ShowAD(onclose);
            counter = 0;
        }
        else Singleton<NativeAdmobProvider>.GetInstance().ShowAD(onclose);
    }

    public void ShowRewardedAD(System.Action onclose, System.Action rewardCallback)
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("ShowAdRewarded");
        Singleton<UnityAdProvider>.GetInstance().ShowRewardedAD(onclose, rewardCallback);
    }
}
