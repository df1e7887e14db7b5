using System;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// Simple interface to allow receive callbacks on every Update call of the HTTPManager's heartbeat.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// Called every time by the HeartbeatManager.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
