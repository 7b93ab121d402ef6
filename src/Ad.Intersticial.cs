/*
 * Shows Google Mobile Ads interstitials. InitAD creates the ad object for the fixed unit id,
 * LoadAD requests a creative, and ShowAD displays it only once the SDK reports it loaded.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class NativeAdmobProvider : Singleton<NativeAdmobProvider>, IAdProvider
{

    private InterstitialAd interstitial;

    private string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

    public void InitAD()
    {
        interstitial = new InterstitialAd(adUnitId);
    }

    public void LoadAD()
    {
        // Creates the interstitial lazily, so calling LoadAD alone is enough. ShowAD and
        // isAdLoading read the field directly and need InitAD or LoadAD to have run first.
        if (interstitial == null) InitAD();

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);

    }

    public void ShowAD(Action onclose)
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void ShowRewardedAD(Action onclose, Action rewardCallback) { }

    public bool isAdLoading
    {
        get
        {
            return !interstitial.IsLoaded();
        }
    }

    public bool isRewardedAdLoading { get { return false; } }

}
