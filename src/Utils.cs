using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Shuffles the list in place (Fisher-Yates) and returns it.
    /// </summary>
    public static List<T> RandomSort<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
        return list;
    }

    /// <summary>
    /// True with probability p (0 to 1).
    /// </summary>
    public static bool RandomProbability(float p)
    {
        return UnityEngine.Random.Range(0f, 1f) < p;
    }

    /// <summary>
    /// Diamonds to yuan, 10000 to one, truncated to two decimals: 12345 gives "1.23".
    /// </summary>
    public static string ToCNY(long diamonds)
    {
        return (diamonds / 100 / 100.0).ToString();
    }

    /// <summary>
    /// The login code: MD5 of the configured device head and the device id.
    /// </summary>
    public static string GetDeviceMD5()
    {
        return GetStringMD5(Configuration.Instance.A_DeviceHead + SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Lowercase hex MD5 of the UTF-8 text.
    /// </summary>
    public static string GetStringMD5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    /// <summary>
    /// Lowercase hex HMAC-SHA256 of the UTF-8 text, keyed by the UTF-8 key.
    /// </summary>
    public static string GetHMACSHA256(string text, string key)
    {
        return Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
    }

    /// <summary>
    /// Compares dotted versions part by part, missing parts as 0: 1 when a is newer, -1 when older,
    /// 0 when equal ("1.2" vs "1.10" gives -1).
    /// </summary>
    public static int ComperaVersion(string a, string b)
    {
        string[] x = a.Split('.'), y = b.Split('.');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            int c = (i < x.Length ? int.Parse(x[i]) : 0).CompareTo(i < y.Length ? int.Parse(y[i]) : 0);
            if (c != 0) return c > 0 ? 1 : -1;
        }
        return 0;
    }

    /// <summary>
    /// Calendar days from join to local: 0 on the same day.
    /// </summary>
    public static int TimeOverOneDay(DateTime local, DateTime join)
    {
        return (local.Date - join.Date).Days;
    }

    /// <summary>
    /// True when the text is longer than n characters.
    /// </summary>
    public static bool StrLengthSingle(string str, int n)
    {
        return str.Length > n;
    }

    /// <summary>
    /// Player level from the level being played (1-based): five levels per player level.
    /// </summary>
    public static int CalculationPlayerLevel(int nowLevel)
    {
        return (nowLevel - 1) / 5 + 1;
    }
}
