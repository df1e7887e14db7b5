// Stand-in for the WeChat sign-in SDK: authorizing always succeeds with a fresh auth code.
using System;
using UnityEngine;

public static class WeChatSDK
{
    /// <summary>
    /// Answers on a later frame with a new code ("wx" and a GUID).
    /// </summary>
    public static void Authorize(Action<string> onCode)
    {
        EngineLoop.Post(() => onCode("wx" + Guid.NewGuid().ToString("N")));
    }
}
