// Stand-in for the GameSparks SDK (a game's server), in-process: the server's state and rules, in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GameSparks.Api.Messages;

namespace GameSparks.Core
{
    // Rules of this stand-in server:
    // - Accounts are found by user name and password, device id, or Google identity (the code
    //   sent by GooglePlayConnectRequest). The last successful authentication is the
    //   current player; every other request needs one, else it answers {"authentication":"NOTAUTHORIZED"}.
    // - Every logged event is stored. An event carrying a number attribute also posts to the
    //   leaderboard whose short code is the event key: the first number attribute set on the
    //   request is the ranking value, each player keeps his highest posting (descending order,
    //   earlier posting first on a tie), and the entry carries all attributes of that posting.
    // - Achievements are the server's configuration, shipped beside this stand-in in
    //   GameSparks/Achievements.csv (short code, name); logging an event whose key is an
    //   achievement's short code earns it (once), and an AchievementEarnedMessage is raised after
    //   the request's callback has run.
    internal static class InProcessServer
    {
        internal sealed class Account
        {
            public string UserId;
            public string UserName;
            public string Password;
            public string DisplayName;
            public string DeviceId;
            public string GoogleId;
            public readonly List<string> Achievements = new List<string>();
        }

        internal sealed class Posting
        {
            public Account Player;
            public double Value;
            public long Order;
            public DateTime When;
            public Dictionary<string, object> Attributes;
        }

        internal sealed class AchievementDefinition
        {
            public string ShortCode;
            public string Name;
        }

        internal static readonly List<Account> Accounts = new List<Account>();
        internal static readonly Dictionary<string, List<Posting>> Boards = new Dictionary<string, List<Posting>>();
        internal static readonly List<(string UserId, string EventKey, GSData Attributes)> Events = new List<(string, string, GSData)>();
        internal static readonly List<AchievementDefinition> Achievements = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "GameSparks", "Achievements.csv"))
            .Skip(1).Select(line => line.Split(',')).Select(f => new AchievementDefinition { ShortCode = f[0], Name = f[1] }).ToList();
        internal static readonly Queue<Action> PendingMessages = new Queue<Action>();
        internal static Account Current;
        static long players;
        static long postings;

        internal static void Clear()
        {
            Accounts.Clear();
            Boards.Clear();
            Events.Clear();
            PendingMessages.Clear();
            Current = null;
            players = 0;
            postings = 0;
        }

        internal static Dictionary<string, object> Error(string field, string reason)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { field, reason } } } };
        }

        internal static Dictionary<string, object> NotAuthorized()
        {
            return Error("authentication", "NOTAUTHORIZED");
        }

        internal static Account Create(string userName, string password, string displayName)
        {
            players++;
            Account a = new Account
            {
                UserId = players.ToString("x24", CultureInfo.InvariantCulture),
                UserName = userName,
                Password = password,
                DisplayName = displayName
            };
            Accounts.Add(a);
            return a;
        }

        internal static Account Find(Predicate<Account> match)
        {
            return Accounts.Find(match);
        }

        internal static Dictionary<string, object> SignIn(Account a, bool newPlayer)
        {
            Current = a;
            Action<string> authenticated = GS.GameSparksAuthenticated;
            if (authenticated != null)
            {
                PendingMessages.Enqueue(() => authenticated(a.UserId));
            }
            return new Dictionary<string, object>
            {
                { "authToken", Guid.NewGuid().ToString() },
                { "displayName", a.DisplayName },
                { "newPlayer", newPlayer },
                { "userId", a.UserId }
            };
        }

        internal static void LogEvent(string key, Dictionary<string, object> attributes, string rankAttribute)
        {
            Events.Add((Current.UserId, key, new GSData(new Dictionary<string, object>(attributes))));
            if (rankAttribute != null)
            {
                Post(key, attributes, Convert.ToDouble(attributes[rankAttribute], CultureInfo.InvariantCulture));
            }
            AchievementDefinition def = Achievements.Find(d => d.ShortCode == key);
            if (def != null && !Current.Achievements.Contains(key))
            {
                Current.Achievements.Add(key);
                AchievementEarnedMessage message = new AchievementEarnedMessage(new Dictionary<string, object>
                {
                    { "@class", ".AchievementEarnedMessage" },
                    { "achievementName", def.Name },
                    { "achievementShortCode", def.ShortCode },
                    { "messageId", Guid.NewGuid().ToString() },
                    { "playerId", Current.UserId },
                    { "title", def.Name }
                });
                PendingMessages.Enqueue(() => AchievementEarnedMessage.Raise(message));
            }
        }

        static void Post(string board, Dictionary<string, object> attributes, double value)
        {
            List<Posting> list;
            if (!Boards.TryGetValue(board, out list))
            {
                list = new List<Posting>();
                Boards[board] = list;
            }
            postings++;
            Posting old = list.Find(p => p.Player == Current);
            if (old != null && old.Value >= value)
            {
                return;
            }
            list.Remove(old);
            list.Add(new Posting { Player = Current, Value = value, Order = postings, When = DateTime.UtcNow, Attributes = new Dictionary<string, object>(attributes) });
            list.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Order.CompareTo(b.Order));
        }

        // The board: everyone, ranked.
        internal static List<Dictionary<string, object>> Board(string shortCode)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            List<Posting> list;
            if (!Boards.TryGetValue(shortCode ?? "", out list))
            {
                return rows;
            }
            foreach (Posting p in list)
            {
                Dictionary<string, object> row = new Dictionary<string, object>(p.Attributes);
                row["userId"] = p.Player.UserId;
                row["userName"] = p.Player.DisplayName;
                row["rank"] = (long)(rows.Count + 1);
                row["when"] = p.When.ToString("yyyy-MM-dd'T'HH:mm'Z'", CultureInfo.InvariantCulture);
                row["city"] = null;
                row["country"] = null;
                rows.Add(row);
            }
            return rows;
        }

        internal static void FlushMessages()
        {
            while (PendingMessages.Count > 0)
            {
                PendingMessages.Dequeue()();
            }
        }
    }
}
