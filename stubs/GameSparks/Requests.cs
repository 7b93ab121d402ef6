// Stand-in for the GameSparks SDK (a game's server), in-process: requests; Send answers synchronously from InProcessServer.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Server = GameSparks.Core.InProcessServer;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        readonly Func<GSData, TResponse> wrap;

        protected GSTypedRequest(Func<GSData, TResponse> wrap)
        {
            this.wrap = wrap;
        }

        internal abstract Dictionary<string, object> Run();

        public void Send(Action<TResponse> callback)
        {
            Send(callback, callback);
        }

        // The callback runs before Send returns; messages the request caused (achievement earned,
        // authenticated) are raised after it.
        public void Send(Action<TResponse> success, Action<TResponse> error)
        {
            // An unreachable server answers at once with a timeout error here, where the
            // GameSparks SDK first waits out its request timeout.
            Dictionary<string, object> answer = GS.Available ? Run() : Server.Error("error", "timeout");
            answer["@class"] = "." + typeof(TResponse).Name;
            TResponse response = wrap(new GSData(answer));
            Action<TResponse> callback = response.HasErrors ? error : success;
            if (callback != null)
            {
                callback(response);
            }
            Server.FlushMessages();
        }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        string userName;
        string password;

        public AuthenticationRequest() : base(d => new AuthenticationResponse(d))
        {
        }

        public AuthenticationRequest SetUserName(string userName)
        {
            this.userName = userName;
            return this;
        }

        public AuthenticationRequest SetPassword(string password)
        {
            this.password = password;
            return this;
        }

        internal override Dictionary<string, object> Run()
        {
            Server.Account a = Server.Find(x => x.UserName != null && x.UserName == userName);
            if (a == null || a.Password != password)
            {
                return Server.Error("DETAILS", "UNRECOGNISED");
            }
            return Server.SignIn(a, false);
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        string userName;
        string password;
        string displayName;

        public RegistrationRequest() : base(d => new RegistrationResponse(d))
        {
        }

        public RegistrationRequest SetUserName(string userName)
        {
            this.userName = userName;
            return this;
        }

        public RegistrationRequest SetPassword(string password)
        {
            this.password = password;
            return this;
        }

        public RegistrationRequest SetDisplayName(string displayName)
        {
            this.displayName = displayName;
            return this;
        }

        internal override Dictionary<string, object> Run()
        {
            if (string.IsNullOrEmpty(userName))
            {
                return Server.Error("USERNAME", "REQUIRED");
            }
            if (string.IsNullOrEmpty(password))
            {
                return Server.Error("PASSWORD", "REQUIRED");
            }
            if (Server.Find(x => x.UserName == userName) != null)
            {
                return Server.Error("USERNAME", "TAKEN");
            }
            return Server.SignIn(Server.Create(userName, password, displayName ?? userName), true);
        }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        // The SDK fills the device id from the platform; here it comes from the machine and OS user.
        string deviceId = "device-" + Environment.MachineName + "-" + Environment.UserName;

        public DeviceAuthenticationRequest() : base(d => new AuthenticationResponse(d))
        {
        }

        internal override Dictionary<string, object> Run()
        {
            Server.Account a = Server.Find(x => x.DeviceId == deviceId);
            if (a != null)
            {
                return Server.SignIn(a, false);
            }
            a = Server.Create(null, null, null);
            a.DeviceId = deviceId;
            return Server.SignIn(a, true);
        }
    }

    public class GooglePlayConnectRequest : GSTypedRequest<GooglePlayConnectRequest, AuthenticationResponse>
    {
        string code;
        string displayName;
        bool doNotLink;

        public GooglePlayConnectRequest() : base(d => new AuthenticationResponse(d))
        {
        }

        public GooglePlayConnectRequest SetCode(string code)
        {
            this.code = code;
            return this;
        }

        /// <summary>
        /// The redirect URI is dropped: no code is exchanged with Google here, while the GameSparks
        /// server uses it to exchange the code with Google.
        /// </summary>
        public GooglePlayConnectRequest SetRedirectUri(string redirectUri)
        {
            return this;
        }

        public GooglePlayConnectRequest SetDisplayName(string displayName)
        {
            this.displayName = displayName;
            return this;
        }

        public GooglePlayConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLink)
        {
            this.doNotLink = doNotLink;
            return this;
        }

        /// <summary>
        /// The flag is ignored: a Google identity already on an account always switches to it,
        /// while the GameSparks server switches only when this flag is set and otherwise reports
        /// the account as already linked.
        /// </summary>
        public GooglePlayConnectRequest SetSwitchIfPossible(bool switchIfPossible)
        {
            return this;
        }

        // The Google identity is the code itself: the Google Play Games stand-in derives it from the
        // player, so the same player always lands on the same account. An unknown identity is linked
        // to the current player (unless told not to) or gets a new account.
        internal override Dictionary<string, object> Run()
        {
            string google = code;
            if (string.IsNullOrEmpty(google))
            {
                return Server.Error("code", "REQUIRED");
            }
            Server.Account a = Server.Find(x => x.GoogleId == google);
            if (a != null)
            {
                return Server.SignIn(a, false);
            }
            bool link = !doNotLink && Server.Current != null && Server.Current.GoogleId == null;
            a = link ? Server.Current : Server.Create(null, null, displayName);
            a.GoogleId = google;
            if (a.DisplayName == null)
            {
                a.DisplayName = displayName;
            }
            return Server.SignIn(a, !link);
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        string eventKey;
        string rankAttribute;
        readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public LogEventRequest() : base(d => new LogEventResponse(d))
        {
        }

        public LogEventRequest SetEventKey(string eventKey)
        {
            this.eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            attributes[name] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value)
        {
            attributes[name] = value;
            if (rankAttribute == null)
            {
                rankAttribute = name;
            }
            return this;
        }

        /// <summary>
        /// Any event key is accepted and stored here, while the GameSparks server takes only the
        /// event keys configured for the game.
        /// </summary>
        internal override Dictionary<string, object> Run()
        {
            if (Server.Current == null)
            {
                return Server.NotAuthorized();
            }
            if (string.IsNullOrEmpty(eventKey))
            {
                return Server.Error("eventKey", "REQUIRED");
            }
            Server.LogEvent(eventKey, attributes, rankAttribute);
            return new Dictionary<string, object>();
        }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base(d => new AccountDetailsResponse(d))
        {
        }

        internal override Dictionary<string, object> Run()
        {
            Server.Account a = Server.Current;
            if (a == null)
            {
                return Server.NotAuthorized();
            }
            // Currencies and virtual goods are always empty here, while the GameSparks server
            // reports the player's balances and goods.
            return new Dictionary<string, object>
            {
                { "achievements", new List<string>(a.Achievements) },
                { "currencies", new Dictionary<string, object>() },
                { "displayName", a.DisplayName },
                { "userId", a.UserId },
                { "virtualGoods", new Dictionary<string, object>() }
            };
        }
    }

    public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
    {
        string shortCode;
        long entryCount = 50;

        public AroundMeLeaderboardRequest() : base(d => new AroundMeLeaderboardResponse(d))
        {
        }

        public AroundMeLeaderboardRequest SetLeaderboardShortCode(string shortCode)
        {
            this.shortCode = shortCode;
            return this;
        }

        public AroundMeLeaderboardRequest SetEntryCount(long entryCount)
        {
            this.entryCount = entryCount;
            return this;
        }

        // Up to entryCount rows ahead of the player, the player and up to entryCount behind; the
        // top entryCount rows when the player has no entry.
        internal override Dictionary<string, object> Run()
        {
            if (Server.Current == null)
            {
                return Server.NotAuthorized();
            }
            List<Dictionary<string, object>> rows = Server.Board(shortCode);
            int me = rows.FindIndex(r => (string)r["userId"] == Server.Current.UserId);
            int start = me < 0 ? 0 : (int)Math.Max(0, me - entryCount);
            return new Dictionary<string, object>
            {
                { "data", rows.Skip(start).Take((int)(me < 0 ? entryCount : me - start + 1 + entryCount)).ToList() },
                { "leaderboardShortCode", shortCode }
            };
        }
    }

    public class ListAchievementsRequest : GSTypedRequest<ListAchievementsRequest, ListAchievementsResponse>
    {
        public ListAchievementsRequest() : base(d => new ListAchievementsResponse(d))
        {
        }

        internal override Dictionary<string, object> Run()
        {
            if (Server.Current == null)
            {
                return Server.NotAuthorized();
            }
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (Server.AchievementDefinition d in Server.Achievements)
            {
                list.Add(new Dictionary<string, object>
                {
                    { "earned", Server.Current.Achievements.Contains(d.ShortCode) },
                    { "name", d.Name },
                    { "shortCode", d.ShortCode }
                });
            }
            return new Dictionary<string, object> { { "achievements", list } };
        }
    }

    public class EndSessionRequest : GSTypedRequest<EndSessionRequest, EndSessionResponse>
    {
        public EndSessionRequest() : base(d => new EndSessionResponse(d))
        {
        }

        internal override Dictionary<string, object> Run()
        {
            // Nothing is ended here: the player stays signed in, and the answer carries no session
            // duration, which the GameSparks server reports.
            return Server.Current == null ? Server.NotAuthorized() : new Dictionary<string, object>();
        }
    }
}
