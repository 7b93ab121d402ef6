/*
 * Ad contract: plain and rewarded ads, shown with close and reward callbacks.
 */
using System;

public interface IAdProvider
{
    bool isAdLoading { get; }
    bool isRewardedAdLoading { get; }
    void InitAD();
    void LoadAD();
    void ShowAD(Action onclose);
    void ShowRewardedAD(Action onclose, Action rewardCallback);
}
