// Stand-in for the GameSparks SDK (a game's server), in-process: the GS entry point.
using System;
using System.Collections.Generic;

namespace GameSparks.Core
{
    public static class GS
    {
        public static Action<bool> GameSparksAvailable;
        public static Action<string> GameSparksAuthenticated;

        // Stand-in only: tests take the server out of reach; ResetServer brings it back.
        public static bool Unreachable;

        public static bool Available
        {
            get { return !Unreachable; }
        }

        public static bool Authenticated
        {
            get { return InProcessServer.Current != null; }
        }

        // Forgets the signed-in player, as the SDK does with its stored auth token.
        public static void Reset()
        {
            InProcessServer.Current = null;
        }

        // Stand-in only: empties the in-memory server (accounts, events, leaderboards), signs out
        // and brings the server back in reach, for tests.
        public static void ResetServer()
        {
            InProcessServer.Clear();
            Unreachable = false;
        }

        // Stand-in only: every event the server has stored, in order (player id, key, attributes).
        public static IReadOnlyList<(string UserId, string EventKey, GSData Attributes)> ServerEvents
        {
            get { return InProcessServer.Events; }
        }
    }
}
