/*
 * Achievements provider backed by GameSparks. InitOnAwake subscribes to AchievementEarnedMessage
 * and forwards each earned name to AchievementUnlocked, and LoadAchievements fetches the list into
 * achievementsList. Unlocks and increments are sent as player-service events named after the enum
 * value. Every server call is skipped while PlayerServices.ConnectedNow is false, and nothing is
 * queued for later.
 */
using System;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Collections.Generic;
using UnityEngine;


//==============================GameSparksAchievements==========================================
public class GameSparksAchievements : Singleton<GameSparksAchievements>, IAchievements
{
    /// <summary>
    /// Replaced as a whole on each successful load; it stays as before when the request fails or is
    /// skipped.
    /// </summary>
    public List<ListAchievementsResponse._Achievement> achievementsList = new List<ListAchievementsResponse._Achievement>();

    public Action<string> AchievementUnlocked { get; set; }

    void InitOnAwake()
    {
        // Subscribing here lets earned-achievement messages from the server reach
        // AchievementUnlocked.
        AchievementEarnedMessage.Listener += AchievementMessageHandler;
    }

    private void AchievementMessageHandler(AchievementEarnedMessage _message)
    {
        // The null check lets a message arrive before anyone has subscribed.
        if (AchievementUnlocked != null) AchievementUnlocked(_message.AchievementName);
    }


    public void LoadAchievements()
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;

        // The response arrives asynchronously; errors are only logged, and the list is left
        // unchanged.
        new ListAchievementsRequest().Send((response) =>
        {
            if (response.HasErrors)
            {
                Singleton<Dispather>.GetInstance().Logger.WriteLog(response.Errors.JSON);
            }
            else
            {
                Singleton<Dispather>.GetInstance().Logger.WriteLog("Account Details Found...");
                // Clear, then AddRange, so the list mirrors the latest response without
                // duplicates.
                achievementsList.Clear();
                achievementsList.AddRange(response.Achievements);
            }
        });

    }

    public void UnlockAchievements()
    {
        // Only logs; actual unlocking happens one achievement at a time through the methods below.
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Try to unlock achievements");
    }

    public void UnlockAchievement(AchievementListZD2 achievement)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;
        // The enum value's name is used as the event code, so enum names must match the events
        // configured on the server.
        Singleton<Dispather>.GetInstance().PlayerServices.Event(achievement.ToString());
    }

    public void UnlockAchievement(AchievementListZD1 achievement)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;
        Singleton<Dispather>.GetInstance().PlayerServices.Event(achievement.ToString());
    }

    public void IncrementAchievement(AchievementListZD2 achievement, int value)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;
        Dictionary<string,object> attributes= new Dictionary<string, object>();
        // The increment is sent as a single Value attribute on the event.
        attributes.Add("Value", value);
        Singleton<Dispather>.GetInstance().PlayerServices.EventAttributed(achievement.ToString(),attributes);
    }

    public void IncrementAchievement(AchievementListZD1 achievement, int value)
    {
        if (!Singleton<Dispather>.GetInstance().PlayerServices.ConnectedNow) return;
        Dictionary<string,object> attributes= new Dictionary<string, object>();
        attributes.Add("Value", value);
        Singleton<Dispather>.GetInstance().PlayerServices.EventAttributed(achievement.ToString(),attributes);
    }
}
