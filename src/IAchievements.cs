/*
 * Achievement service contract: each achievement of either game is unlocked or advanced by its
 * enum code, and AchievementUnlocked receives a string.
 */
using System;

public interface IAchievements
{
    Action<string> AchievementUnlocked { get; set; }
    void LoadAchievements();
    void UnlockAchievements();
    void UnlockAchievement(AchievementListZD1 achievement);
    void UnlockAchievement(AchievementListZD2 achievement);
    void IncrementAchievement(AchievementListZD1 achievement, int value);
    void IncrementAchievement(AchievementListZD2 achievement, int value);
}
