// Stand-in for the Umeng analytics SDK and its update check: the calls are only logged.
using UnityEngine;

public static class UmengSDK
{
    public static void Init(string channel)
    {
        Debug.Log("Umeng init, channel " + channel);
    }

    public static void CheckUpdate(string version)
    {
        Debug.Log("Umeng update check: " + version + " is current");
    }
}
