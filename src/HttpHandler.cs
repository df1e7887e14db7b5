/*
 * Wraps BestHTTP calls to the game server and a static file host. Game endpoints build a string
 * dictionary of form fields and go through PostRequest or GetRequest. These prepend ServerUrl, add
 * playerID, timestamp and a sign header from CalcSign, then parse a JSON envelope. Only when ret
 * is 200 do they hand its data token to the caller. Config files come through RequestJson, which
 * decrypts the body and passes the text on, and images use RequestTexture2D with the raw response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AvoEx;
using BestHTTP;
using Common;
using Messegers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Script.BuildPack;
using UIBinding;
using UnityEngine;

/// <summary>
/// 与服务器交互
/// </summary>
public class HttpHandler
{
    /// <summary>
    /// OssServerUrl prefixes the config file paths fetched through RequestJson.
    /// </summary>
    public static string ResServerUrl = "https://res.example/res/game";
    public static string OssServerUrl = "https://oss.example";

    /// <summary>
    /// Read from Configuration on every access, so a changed server address applies to the next
    /// PostRequest or GetRequest, which append their relative path to it.
    /// </summary>
    public static string ServerUrl
    {
        get
        {
            return Configuration.Instance.ServerAddr;
        }
    }

    /// <summary>
    /// Appended last to the text that CalcSign hashes; it is never sent as a header or field.
    /// </summary>
    private readonly static string httpKey = "YOUR_HTTP_SIGN_KEY";
    /// <summary>
    /// Incremented just before each send by RequestJson, PostRequest and GetRequest; callbacks log
    /// its value when they run, which can differ from the count at send time.
    /// </summary>
    private static int id = 0;
    private static string SESSION;
    
    /// <summary>
    /// The response text is decrypted with AesEncryptor and passed to callBack as a string, with no
    /// ret check; a null response shows a quit dialog and callBack is not run.
    /// </summary>
    static void RequestJson(string url,HTTPMethods type,Action<string> callBack)
    {
        using (var request = new HTTPRequest(new Uri(url), type, (req, response) =>
        {
            if (response == null)
            {
                Debugger.LogError("---> id:"+id + " 请求url " + url + " 未接收到数据，检查网络 ");
                FloatPage.SetContent("无法连接服务器，请检查网络", () =>
                {
                    Application.Quit();
                }).Show();
                return;
            }
            
            var decryptStr = AesEncryptor.DecryptString(response.DataAsText);
            callBack.Invoke(decryptStr);
        }))
        {
            id++;
            request.Send();
        }
    }

    public static void RequestTexture2D(string url,OnRequestFinishedDelegate callBack)
    {
        using (var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, callBack))
        {
            // Five-second timeout; the caller's delegate receives the raw request and response, so
            // handling a null response is up to it.
            request.Timeout = TimeSpan.FromSeconds(5);
            request.Send();
        }
    }

    /// <summary>
    /// repeat counts resends and starts at 0 from every public caller; fieldDic must not be null
    /// because it is enumerated for logging, form fields and the sign.
    /// </summary>
    static void PostRequest(string url, Dictionary<string, string> fieldDic, Action<JToken> callBack,int repeat = 0)
    {
        using (var request = new HTTPRequest(new Uri(ServerUrl + url), HTTPMethods.Post, (req, response) =>
        {
            if (response == null)
            {
                Debugger.LogError("---> id:"+id + " 请求url " + ServerUrl + url + " 未接收到数据，检查网络 ");
                // The quit dialog appears after more than three failed attempts, and the retries
                // end there.
                if (repeat > 3)
                {
                    FloatPage.SetContent("无法连接服务器，请检查网络", () =>
                    {
                        Application.Quit();
                    }).Show();
                    return;
                }
                
                // The first try has repeat 0 and failures resend with 1, 2, 3 and 4. A failure at
                // 4 opens the dialog, so at most five sends are made.
                PostRequest(url,fieldDic,callBack,++repeat);
                return;
            }

            string str = string.Empty;
            foreach (var item in fieldDic)
            {
                str += item.Key + ":" + item.Value + " ";
            }
            Debugger.Log("---> id:"+id + " 请求url " + ServerUrl + url + " 参数： " + str + " 服务器返回 " + response.DataAsText);

            // The body must be a JSON object with an integer ret; data is forwarded on 200 and msg
            // is shown otherwise.
            JObject jobj = JsonConvert.DeserializeObject<JObject>(response.DataAsText);

            int ret = jobj["ret"].Value<int>();

            if (ret == 200)
            {
                JToken JData = jobj["data"];
                callBack?.Invoke(JData);
            }
            else
            {
                // On any other ret the callback is not invoked, so callers only hear about
                // success.
                MonoSingleton<TipsPage>.Inst.ShowTip(jobj["msg"].ToString());
                Debugger.LogError("返回错误： 错误码：" + ret + " 错误信息 " + jobj["msg"]);
            }
        }))
        {
            id++;
            // The same round-trip (O) local timestamp string goes into both the timestamp header
            // and the sign input, so the two always match.
            string timeStamp = System.DateTime.Now.ToString("O");
            request.SetHeader("playerID", UserInfo.PlayerID.ToString());
            request.SetHeader("timestamp", timeStamp);
            foreach (var item in fieldDic)
            {
                request.AddField(item.Key, item.Value);
            }
            // The sign uses the same fieldDic values sent as form fields and the same PlayerID
            // string sent as the header.
            request.SetHeader("sign", CalcSign(fieldDic,UserInfo.PlayerID.ToString(),timeStamp));
            
            request.Send();
        }
    }

    /// <summary>
    /// Sends no form fields, so CalcSign gets null and signs only playerID, timestamp and key. The
    /// envelope is handled as in PostRequest, but a null response quits without retrying.
    /// </summary>
    static void GetRequest(string url, Action<JToken> callBack)
    {
        using (var request = new HTTPRequest(new Uri(ServerUrl + url), HTTPMethods.Get, (req, response) =>
        {
            if (response == null)
            {
                Debugger.LogError("---> id:"+id + " 请求url " + ServerUrl + url + " 未接收到数据，检查网络 ");

                FloatPage.SetContent("无法连接服务器，请检查网络", () =>
                {
                    Application.Quit();
                }).Show();
                return;
            }

            string result = response.DataAsText;
            Debugger.Log("---> id:"+id + "GET 请求url " + ServerUrl + url + " 服务器返回 " + response.DataAsText);
            
            JObject jobj = JsonConvert.DeserializeObject<JObject>(result);

            int ret = jobj["ret"].Value<int>();

            if (ret == 200)
            {
                JToken JData = jobj["data"];
                callBack?.Invoke(JData);
            }
            else
            {
                MonoSingleton<TipsPage>.Inst.ShowTip(jobj["msg"].ToString());
                Debugger.LogError("返回错误： 错误码：" + ret + " 错误信息 " + jobj["msg"]);
            }
        }))
        {
            // The header is omitted when PlayerID is -1; the sign still starts with the PlayerID
            // string either way.
            if (UserInfo.PlayerID != -1)
            {
                request.SetHeader("playerID", UserInfo.PlayerID.ToString());
            }
            
            string timeStamp = System.DateTime.Now.ToString("O");
            request.SetHeader("timestamp", timeStamp);
            request.SetHeader("sign", CalcSign(null,UserInfo.PlayerID.ToString(),timeStamp));
            request.Send();
        }
    }
    /// <summary>
    /// 获取音乐配置
    /// </summary>
    public static void GetMusicConfig()
    {
        // Each config load adds 0.2 to GameMgr's loadPregress once its JSON arrives, so music plus
        // static config contribute 0.4.
        RequestJson(OssServerUrl + "/config/music.json",HTTPMethods.Get, (json) =>
        {
            ConfigInfo.MusicConfigList = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(json);
            
            MonoSingleton<GameMgr>.Inst.loadPregress += 0.2f;
            Debugger.Log("音乐配置文件加载完成");
        });
    }

    /// <summary>
    /// 获取静态配置表
    /// </summary>
    public static void GetStaticConfig()
    {
        RequestJson(OssServerUrl + "/config/config.json",HTTPMethods.Get, (json) =>
        {
            ConfigInfo.SetStaticConfig(json);
            
            MonoSingleton<GameMgr>.Inst.loadPregress += 0.2f;
            Debugger.Log("静态配置表加载完成");
            
            // Broadcast only after SetStaticConfig has stored the table, so listeners of
            // MSG_ConfigLoaded can read it.
            Messenger.Broadcast(Constant.MSG_ConfigLoaded);
        });
    }

    /// <summary>
    /// 加载远程图片
    /// </summary>
    public static void GetRawImage(string url,OnRequestFinishedDelegate callBack)
    {
        RequestTexture2D(url,callBack);
    }
/// <summary>
/// 登录
/// </summary>
    public static void Login(Action<JToken> callBack)
    {
        string url = "/login";
        Dictionary<string, string> field = new Dictionary<string, string>();

        // Any platform other than Android or iPhone, the editor included, sends unknow as it
        // stands.
        string channel;
        
        if(Application.platform == RuntimePlatform.Android)
        {
            channel = "android";
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            channel = "ios";
        }
        else
        {
            channel = "unknow";
        }
        
        // code is the device hash from Utils.GetDeviceMD5, sent with the channel and
        // AndroidChannel.ChannelID; the data token goes straight to callBack.
        string code = Utils.GetDeviceMD5();
        
        field.Add("channel", channel);
        field.Add("channelId", AndroidChannel.ChannelID);
        field.Add("code", code);
        
        PostRequest(url, field, callBack);
    }
    
    public static void UserFeedBack(string content,Action<JToken> callBack)
    {
        string url = "/game/userQuestion";
        Dictionary<string, string> field = new Dictionary<string, string>();
        field.Add("context", content);
        PostRequest(url, field, callBack);
    }
    
    /// <summary>
    /// 完成关卡
    /// </summary>
    /// <param name="isWin">本关是否胜利: true/false</param>
    /// <param name="_level">关卡</param>
    /// <param name="isDouble">是否翻倍</param>
    public static void LevelSync(bool isWin,int _level,bool isDouble = false ,Action<JToken> callBack = null)
    {
        string url = "/game/levelSync";
        Dictionary<string, string> field = new Dictionary<string, string>();
        // bool.ToString yields True or False, and these capitalized strings are what the server
        // receives and CalcSign signs; hp comes from UserInfo.NowBlood at call time.
        field.Add("isWin", isWin.ToString());
        field.Add("isDouble", isDouble.ToString());
        field.Add("hp", UserInfo.NowBlood.ToString());
        field.Add("level", _level.ToString());
        PostRequest(url, field, callBack);
    }
    
    
    /// <summary>
    /// 客户端数据上传同步
    /// </summary>
    public static void Update(Dictionary<string, string> tmpDic, Action<JToken> callBack = null)
    {
        // tmpDic is sent unchanged as form fields and signed as given, so it must not be null.
        string url = "/game/update";
        
        PostRequest(url, tmpDic, callBack);
    }
    
    /// <summary>
    /// 现金列表
    /// </summary>
    public static void CashHistory(Action<JToken> callBack)
    {
        string url = "/game/redHistory";
        Dictionary<string, string> field = new Dictionary<string, string>();
        // The current local time in O format is sent as a field, so its value also enters the
        // sign; RequestRoulette does the same under LotteryTime.
        var time = DateTime.Now.ToString("O");
        field.Add("DataTime", time);
        PostRequest(url, field, callBack);
    }
    
    /// <summary>
    /// 领取日常任务奖励
    /// </summary>
    /// <param name="doubleIs">是否翻倍 true:翻倍</param>
    public static void ReceiveDailyTask(int taskId, bool doubleIs, Action<JToken> callBack)
    {
        string url = "/game/receiveTask";
        Dictionary<string, string> field = new Dictionary<string, string>();
        field.Add("taskId", taskId.ToString());
        field.Add("isDouble", doubleIs.ToString());
        PostRequest(url, field, callBack);
    }
    /// <summary>
    /// 领取签到奖励
    /// </summary>
    public static void ReceiveSignReward(bool isDouble, int day, Action<JToken> callBack)
    {
        string url = "/game/signDay";
        Dictionary<string, string> field = new Dictionary<string, string>();
        field.Add("isDouble", isDouble.ToString());
        field.Add("signDayNum", day.ToString());
        PostRequest(url, field, callBack);
    }
    /// <summary>
    /// 获取提现信息
    /// </summary>
    public static void GetWithdrawalInfo(Action<JToken> callBack)
    {
        string url = "/game/getWithdrawalInfo";
        GetRequest(url, callBack);
    }
    /// <summary>
    /// 获取翻倍回合
    /// </summary>
    public static void GetDoubleReward(Action<JToken> callBack)
    {
        string url = "/game/getDoubleRound";
        GetRequest(url, callBack);
    }
    /// <summary>
    /// 微信绑定接口
    /// </summary>
    /// <param name="code">授权码</param>
    public static void WXBingding(string code , Action<JToken> callBack)
    {
        string url = "/WXBind";
        Dictionary<string, string> field = new Dictionary<string, string>();
        field.Add("code", code);
        PostRequest(url, field, callBack);
    }
    /// <summary>
    /// 红包提现
    /// </summary>
    public static void RedWithdraw(string redID, Action<JToken> callBack)
    {
        string url = "/game/redWithdraw";
        Dictionary<string, string> field = new Dictionary<string, string>();
        field.Add("redId", redID);
        PostRequest(url, field, callBack);
    }
    /// <summary>
    /// 领取现金任务
    /// </summary>
    public static void ReceiveCashTask(string taskID, Action<JToken> callBack)
    {
        string url = "/game/receiveCashTask";
        Dictionary<string, string> field = new Dictionary<string, string>();
        field.Add("cashId", taskID);
        PostRequest(url, field, callBack);
    }
    /// <summary>
    /// 请求中间滚动幸运观众
    /// </summary>
    public static void RequestWinList(Action<JToken> callBack)
    {
        string url = "/game/getWinList";
        GetRequest(url, callBack);
    }
    /// <summary>
    /// 请求转盘数据
    /// </summary>
    public static void RequestRoulette(Action<JToken> callBack)
    {
        string url = "/game/lottery";
        Dictionary<string, string> field = new Dictionary<string, string>();
        var time = DateTime.Now.ToString("O");
        field.Add("LotteryTime", time);
        PostRequest(url, field, callBack);
    }


    /// <summary>
    /// Builds playerID&amp;, then each field value ordered by key, then timestamp&amp; and httpKey,
    /// and returns an HMAC-SHA256 keyed with the MD5 of UserInfo.PlayerID. For LevelSync with
    /// PlayerID 42, hp 5, a loss, not doubled and level 3, the keys sort to hp, isDouble, isWin and
    /// level. That gives 42&amp;5&amp;False&amp;False&amp;3&amp; followed by the timestamp, &amp;
    /// and httpKey.
    /// </summary>
    static string CalcSign(Dictionary<string, string> dic,string playerID,string TimeStamp)
    {
        StringBuilder str = new StringBuilder();
        str.Append(playerID).Append('&');
        if (dic != null)
        {
            List<string> keys = dic.Keys.ToList();
            // Keys set the order but are not written themselves; List.Sort orders them with the
            // current culture's string comparison.
            keys.Sort();
            foreach (var k in keys)
            {
                str.Append(dic[k]).Append('&');
            }
        }
        str.Append(TimeStamp).Append('&');
        str.Append(httpKey);
        // The HMAC key is derived from UserInfo.PlayerID directly rather than from the playerID
        // argument, though every caller here passes that same value's string.
        return Utils.GetHMACSHA256(str.ToString(),Utils.GetStringMD5(UserInfo.PlayerID.ToString()));
    }
}
