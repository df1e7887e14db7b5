using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Logs through UnityEngine.Debug. The level is a bit mask: 1 logs, 4 errors (15 is all).
    /// </summary>
    public static class Debugger
    {
        /// <summary>
        /// Tag to colour (six hex digits, no '#').
        /// </summary>
        public static readonly Dictionary<string, string> LogTagMap = new Dictionary<string, string>();

        private static int level = 15;

        public static void SetLogLevel(int logLevel)
        {
            level = logLevel;
        }

        public static void Log(string msg)
        {
            if ((level & 1) != 0) Debug.Log(msg);
        }

        public static void Log(string msg, string tag)
        {
            Log(LogTagMap.TryGetValue(tag, out var colour) ? $"<color=#{colour}>[{tag}]</color> {msg}" : $"[{tag}] {msg}");
        }

        public static void LogError(string msg)
        {
            if ((level & 4) != 0) Debug.LogError(msg);
        }
    }
}
