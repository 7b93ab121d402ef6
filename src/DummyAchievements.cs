/*
 * Achievements provider that only logs: each call writes a line through the dispatcher's current
 * logger. The bulk unlock, single unlock and increment calls each do so on a newly started thread,
 * so the caller does not wait. AchievementUnlocked is stored but never raised in this class.
 */
using System;
using System.Threading;
using UnityEngine;


//==============================DummyAchievements==========================================
public class DummyAchievements : Singleton<DummyAchievements>, IAchievements
{
    public Action<string> AchievementUnlocked { get; set; }

    public void LoadAchievements()
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Achievements Loaded");
    }

    public void UnlockAchievements()
    {
        // Each call starts its own thread, so the selected logger receives writes from threads
        // other than Unity's main thread.
        new Thread(() => { Singleton<Dispather>.GetInstance().Logger.WriteLog("Check all Achievements"); }).Start();
    }

    public void UnlockAchievement(AchievementListZD2 achievement)
    {
        new Thread(() => { Singleton<Dispather>.GetInstance().Logger.WriteLog("Unlock " + achievement); }).Start();
    }

    public void UnlockAchievement(AchievementListZD1 achievement)
    {
        new Thread(() => { Singleton<Dispather>.GetInstance().Logger.WriteLog("Unlock " + achievement); }).Start();
    }

    public void IncrementAchievement(AchievementListZD2 achievement, int value)
    {
        new Thread(() => { Singleton<Dispather>.GetInstance().Logger.WriteLog("Increment " + achievement + " to " + value); }).Start();
    }

    public void IncrementAchievement(AchievementListZD1 achievement, int value)
    {
        new Thread(() => { Singleton<Dispather>.GetInstance().Logger.WriteLog("Increment " + achievement + " to " + value); }).Start();
    }
}
