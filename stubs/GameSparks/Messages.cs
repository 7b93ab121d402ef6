// Stand-in for the GameSparks SDK (a game's server): messages the server pushes to the player.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public class AchievementEarnedMessage
    {
        readonly GSData data;

        public static Action<AchievementEarnedMessage> Listener;

        internal AchievementEarnedMessage(IDictionary<string, object> values)
        {
            data = new GSData(values);
        }

        internal static void Raise(AchievementEarnedMessage message)
        {
            if (Listener != null)
            {
                Listener(message);
            }
        }

        public string AchievementName { get { return data.GetString("achievementName"); } }
    }
}
