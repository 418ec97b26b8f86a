/* Stand-in for Mono.Android's Android.OS.Bundle: a map of named values. */
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutInt(string key, int value)
        {
            Values[key] = value;
        }

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }

        public string GetString(string key)
        {
            return Values.TryGetValue(key, out object value) ? value as string : null;
        }

        public int GetInt(string key)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public bool ContainsKey(string key)
        {
            return Values.ContainsKey(key);
        }
    }
}
