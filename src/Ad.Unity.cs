/*
 * Shows Unity Ads, using the default placement for plain ads and the "rewardedVideo" placement for
 * rewarded ones. A rewarded show stores the caller's callbacks in fields, covers the screen with
 * the PlayServices loader and pauses game time. HandleShowResult undoes both when the SDK reports
 * the outcome. InitAD and LoadAD only log, and readiness is polled through Advertisement.IsReady.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class UnityAdProvider : Singleton<UnityAdProvider>, IAdProvider
{
    private Action rewardCallback;
    private Action closeCallback;

    public bool isAdLoading
    {
        get
        {
            return !Advertisement.IsReady();
        }
    }
    public bool isRewardedAdLoading
    {
        get
        {
            return !Advertisement.IsReady("rewardedVideo");
        }
    }

    public void InitAD()
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Not implemented in UnityAdProvider");
    }

    public void LoadAD()
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Not implemented in UnityAdProvider");
    }

	public void ShowAD(Action onclose)
    {
        // Does nothing when no ad is ready, and onclose is never invoked here.
        if (Advertisement.IsReady())
        {
            Singleton<PlayServices>.GetInstance().ShowLoader("Show AD");
            Advertisement.Show();
            Singleton<PlayServices>.GetInstance().HideLoader();
        }
    }

    public void ShowRewardedAD(Action onclose, Action callback)
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {

            var options = new ShowOptions { resultCallback = HandleShowResult };
            // The callbacks are kept in fields because the result arrives later in
            // HandleShowResult. A second rewarded show overwrites the pending ones.
            rewardCallback = callback;
            closeCallback = onclose;
            Singleton<PlayServices>.GetInstance().ShowLoader("Show Rewarded AD");
            // Game time is frozen at scale 0 for the video and restored to 1 only in
            // HandleShowResult.
            Singleton<TimeController>.GetInstance().SetTimeScale(0, true);
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// The close callback, hiding the loader and restoring time run for every outcome. The reward
    /// runs only for Finished, not for Skipped or Failed.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
		if (closeCallback != null)
		closeCallback();
		Singleton<PlayServices>.GetInstance().HideLoader();
        Singleton<TimeController>.GetInstance().SetTimeScale(1, true);

        switch (result)
        {
            case ShowResult.Finished:
                Singleton<Dispather>.GetInstance().Logger.WriteLog("The ad was successfully shown.");
                if (rewardCallback != null)
                    rewardCallback();
                break;
            case ShowResult.Skipped:
                Singleton<Dispather>.GetInstance().Logger.WriteLog("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Singleton<Dispather>.GetInstance().Logger.WriteLog("The ad failed to be shown.");
                break;
        }
    }
}
