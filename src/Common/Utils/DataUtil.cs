using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Utils
{
    /// <summary>
    /// Reads config values as Newtonsoft hands them over (long, double, string, JValue); a missing
    /// or null key gives the default.
    /// </summary>
    public static class DataUtil
    {
        public static int TryGetInt(Dictionary<string, object> dic, string key, int def)
        {
            return dic.TryGetValue(key, out var v) && v != null ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : def;
        }

        public static float TryGetFloat(Dictionary<string, object> dic, string key, float def)
        {
            return dic.TryGetValue(key, out var v) && v != null ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : def;
        }

        public static string TryGetString(Dictionary<string, object> dic, string key, string def)
        {
            return dic.TryGetValue(key, out var v) && v != null ? v.ToString() : def;
        }
    }
}
