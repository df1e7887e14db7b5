using Newtonsoft.Json.Linq;
using Script.BuildPack;
using UnityEngine;

/// <summary>
/// Hands the SDK calls on: Umeng analytics and its update check, WeChat sign-in.
/// </summary>
public class SDKMgr : MonoSingleton<SDKMgr>
{
    public void InitUmeng()
    {
        UmengSDK.Init(AndroidChannel.ChannelID);
    }

    public void CheckUpdate()
    {
        UmengSDK.CheckUpdate(Application.version);
    }

    /// <summary>
    /// Binds WeChat: the sign-in code goes to the server, and the openid it answers is kept in
    /// UserInfo. Callers read UserInfo.WXOpenid on their next tap.
    /// </summary>
    public void WXLogin()
    {
        WeChatSDK.Authorize(code => HttpHandler.WXBingding(code, data => UserInfo.WXOpenid = data.Value<string>("wxOpenid")));
    }

    protected override void Construct() { }
    protected override void Release() { }
}
