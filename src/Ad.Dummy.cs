using UnityEngine;

public class DummyAdProvider : Singleton<DummyAdProvider>, IAdProvider
{
    public void InitAD() { Singleton<Dispather>.GetInstance().Logger.WriteLog("AD Inited"); }
    public void LoadAD() { Singleton<Dispather>.GetInstance().Logger.WriteLog("Load AD"); }
    public void ShowAD(System.Action onclose) { Singleton<Dispather>.GetInstance().Logger.WriteLog("ShowAD"); }
    public void ShowRewardedAD(System.Action onclose, System.Action rewardCallback) { Singleton<Dispather>.GetInstance().Logger.WriteLog("ShowRewardedAD"); if (rewardCallback != null) rewardCallback(); }

    /// <summary>
    /// Both loading flags are always false, so callers always see an ad as ready.
    /// </summary>
    public bool isAdLoading { get { return false; } }
    public bool isRewardedAdLoading { get { return false; } }

}
