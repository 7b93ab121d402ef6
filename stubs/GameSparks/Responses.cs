// Stand-in for the GameSparks SDK (a game's server): typed responses, views over the response's JSON data.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData data)
        {
            response = data;
        }

        public string JSONString
        {
            get { return response.JSON; }
        }

        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        public bool HasErrors
        {
            get { return response.BaseData.ContainsKey("error"); }
        }

        protected List<T> Rows<T>(string name, System.Func<IDictionary<string, object>, T> make)
        {
            List<T> list = new List<T>();
            object v;
            if (response.BaseData.TryGetValue(name, out v) && v is IEnumerable<object>)
            {
                foreach (object row in (IEnumerable<object>)v)
                {
                    list.Add(make((IDictionary<string, object>)row));
                }
            }
            return list;
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data)
        {
        }

        public string DisplayName { get { return response.GetString("displayName"); } }
        public string UserId { get { return response.GetString("userId"); } }
    }

    public class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData data) : base(data)
        {
        }

        public string DisplayName { get { return response.GetString("displayName"); } }
        public string UserId { get { return response.GetString("userId"); } }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data)
        {
        }
    }

    public class EndSessionResponse : GSTypedResponse
    {
        public EndSessionResponse(GSData data) : base(data)
        {
        }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data)
        {
        }

        public string DisplayName { get { return response.GetString("displayName"); } }
        public string UserId { get { return response.GetString("userId"); } }
    }

    public class LeaderboardData : GSData
    {
        public LeaderboardData(IDictionary<string, object> values) : base(values)
        {
        }

        public IDictionary<string, object> JSONData { get { return BaseData; } }
        public long? Rank { get { return GetLong("rank"); } }
        public string UserId { get { return GetString("userId"); } }
        public string UserName { get { return GetString("userName"); } }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data)
        {
        }

        public IList<LeaderboardData> Data { get { return Rows("data", r => new LeaderboardData(r)); } }
    }

    public class AroundMeLeaderboardResponse : LeaderboardDataResponse
    {
        public AroundMeLeaderboardResponse(GSData data) : base(data)
        {
        }
    }

    public class ListAchievementsResponse : GSTypedResponse
    {
        public ListAchievementsResponse(GSData data) : base(data)
        {
        }

        public IList<_Achievement> Achievements { get { return Rows("achievements", r => new _Achievement(r)); } }

        public class _Achievement : GSData
        {
            public _Achievement(IDictionary<string, object> values) : base(values)
            {
            }

            public string Description { get { return GetString("description"); } }
            public bool? Earned { get { return GetBoolean("earned"); } }
            public string Name { get { return GetString("name"); } }
            public string ShortCode { get { return GetString("shortCode"); } }
        }
    }
}
