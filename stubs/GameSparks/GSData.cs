// Stand-in for the GameSparks SDK (a game's server): GSData, the JSON-like data bag of requests and responses.
using System.Collections.Generic;
using System.Text.Json;

namespace GameSparks.Core
{
    public class GSData
    {
        protected readonly Dictionary<string, object> data;

        public GSData()
        {
            data = new Dictionary<string, object>();
        }

        public GSData(IDictionary<string, object> values)
        {
            data = values as Dictionary<string, object> ?? new Dictionary<string, object>(values);
        }

        public IDictionary<string, object> BaseData
        {
            get { return data; }
        }

        public string JSON
        {
            get { return JsonSerializer.Serialize(data); }
        }

        public override string ToString()
        {
            return JSON;
        }

        public string GetString(string name)
        {
            object v;
            return data.TryGetValue(name, out v) && v != null ? v.ToString() : null;
        }

        public double? GetNumber(string name)
        {
            object v;
            if (data.TryGetValue(name, out v) && v != null && !(v is string) && !(v is bool) && v is System.IConvertible)
            {
                return System.Convert.ToDouble(v);
            }
            return null;
        }

        public long? GetLong(string name)
        {
            double? n = GetNumber(name);
            return n.HasValue ? (long?)(long)n.Value : null;
        }

        public int? GetInt(string name)
        {
            double? n = GetNumber(name);
            return n.HasValue ? (int?)(int)n.Value : null;
        }

        public bool? GetBoolean(string name)
        {
            object v;
            return data.TryGetValue(name, out v) && v is bool ? (bool?)(bool)v : null;
        }

        public GSData GetGSData(string name)
        {
            object v;
            return data.TryGetValue(name, out v) && v is IDictionary<string, object> ? new GSData((IDictionary<string, object>)v) : null;
        }
    }
}
