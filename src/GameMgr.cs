/*
 * Drives app start-up and the per-level flow. After the agreement page on first launch and a
 * splash ad, it requests configs, logs in and raises a shared loadPregress value, which the
 * InitData coroutine watches each frame to fill the loading bar. Login copies the server's player
 * record into UserInfo. On start-up it then adds progress and waits for loadOver before
 * broadcasting MSG_DataInitOver; when given a callback it reloads the level music and calls back
 * instead. PassLevel advances the level, runs the red-pack counter and its ad path, and reloads
 * the level.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using NORDAVIA;
using Common.Utils;
using Common;

public class GameMgr : MonoSingleton<GameMgr>
{
    /// <summary>
    /// 下关直接添加的钻石数
    /// </summary>
    public int NextAddDiamond;
    public List<Texture2D> RandomAvatarList = new List<Texture2D>();
    //给虚拟货币增加价值
    public float DiamondRatio = 10000;
    public int RandomAvatarCount = 4;


    public Image LoadPregress;
    public GameObject LoadPage;
    public Text LoadText;

    public float loadPregress;
    private int loadStep= 1;
    private bool isFirstFlag = true;

    public List<Vector2> btnPosList = new List<Vector2> {
        new Vector2 (0, 80),
        new Vector2 (0, -175),
        new Vector2 (0, -430) };
    /// <summary>
    /// 是否是加载重启
    /// </summary>
    public bool IsReload = false;
    private bool loadOver = false;
    private bool isLoadGame;
    private float timer = 0;
   
    protected  void Start() {
        // A missing FirstOpen key reads as 0, so the agreement page is shown and LoadGame is
        // passed to it; otherwise loading starts at once.
        if (PlayerPrefs.GetInt("FirstOpen",0)==0)
        {
            MonoSingleton<AgreementPage>.Inst.ShowPage(LoadGame);
        }
        else
        {
            LoadGame();
        }
      
    }
    private void LoadGame()
    {
        ADMgr.Inst.PlaySplashAd(StartLoadGame);
    }
    private void StartLoadGame()
    {
     
        // isLoadGame makes every call after the first return at once, so InitData is started a
        // single time.
        if (isLoadGame)
        {
            return;
        }
        isLoadGame = true;
        UserInfo.Version = Application.version;
        Debug.unityLogger.logEnabled = Configuration.Instance.A_NeedLog;
        Debugger.SetLogLevel(15);
        SetLoadPregress(0.1f);
        StartCoroutine(InitData());
    }
    void SetLoadPregress(float progress)
    {
        // Maps raw progress 0..1 onto 30%..100% of the bar: 0.1 shows 37% and 1 shows 100%.
        progress = 0.3f+ 0.7f * progress;
        LoadPregress.fillAmount = progress ;
        LoadText.text = progress.ToString("P0");
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <returns></returns>
    public IEnumerator InitData()
    {
       
        // Progress comes from elsewhere: the start-up login adds 0.2, each LoadLevel adds 0.25,
        // and each OnceLoadMusicCmp adds 0.2 until loading is over.
        RequestConfig();
        Login();
        while (true)
        {
            // loadStep lets the 0.6 threshold trigger LoadLevel once, and that call adds a further
            // 0.25.
            if (loadPregress >= 0.6f && loadStep == 1)
            {
              
                loadStep = 2;
                LoadLevel();
            } 
            else if (loadPregress > 1.01)
            {
                Debugger.Log("完成加载");
                SetLoadPregress(1);
                // Setting loadOver releases WaitLoad and stops OnceLoadMusicCmp from adding more
                // progress.
                loadOver = true;
                LoadPage.SetActive(false);
               
                MonoSingleton<SDKMgr>.Inst.InitUmeng();
               
                break;
            }
                SetLoadPregress(loadPregress);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// 加载一次音乐进度
    /// </summary>
    public void OnceLoadMusicCmp()
    {
        if (!loadOver)
        {
            loadPregress += 0.2f;
        }
    }
    /// <summary>
    /// 游戏登录拿数据
    /// </summary>
    public void Login(Action loginSucceedCallBack=null)
    {
        HttpHandler.Login(delegate (JToken jToken)
        {
            // If PlayerID already holds something other than -1 when this response arrives, the
            // login is treated as a reload.
            IsReload = UserInfo.PlayerID != -1;
            JObject jObject = jToken.ToObject<JObject>();
            UserInfo.PlayerID = jObject.GetValue("playerId").ToObject<int>();
            UserInfo.DiamondCnt = jObject.GetValue("diamond").ToObject<int>();
            UserInfo.ServerTime = jObject.GetValue("serverTime").ToObject<DateTime>();
            // The server's level is stored one higher here, so server level 0 becomes NowLevel 1.
            UserInfo.NowLevel = jObject.GetValue("level").ToObject<int>()+1;
            UserInfo.PlayerLevel = jObject.GetValue("userLevel").ToObject<int>();
            UserInfo.SignDayNum = jObject.GetValue("signDayNum").ToObject<int>();
            UserInfo.NowBlood = jObject.GetValue("hp").ToObject<int>();
            UserInfo.AddHpTime = jObject.GetValue("addHpTime").ToObject<DateTime>();
            UserInfo.UserAlias = jObject.GetValue("nickName").ToString();
            UserInfo.CashId = jObject.GetValue("cashId").ToObject<int>();
            UserInfo.PhoneShard = jObject.GetValue("phoneShard").ToObject<int>();
            UserInfo.LastLotteryCount = jObject.GetValue("lastLotteryCount").ToObject<int>();
            UserInfo.LastLotteryDate = jObject.GetValue("lastLotteryDate").ToObject<DateTime>();
            // A missing or non-array taskIds is skipped. Ids are added to the existing collection
            // without clearing it first.
            JArray taskIds = jObject.GetValue("taskIds") as JArray;
            if (taskIds != null)
            {
                foreach (JToken item in taskIds)
                {
                    UserInfo.ReceivedTaskIds.Add(item.ToObject<int>());
                }
            }
          
            JArray receivedCashIds = jObject.GetValue("receivedCashIds") as JArray;
            if (receivedCashIds != null)
            {
                foreach (JToken item in receivedCashIds)
                {
                    UserInfo.ReceivedCashIds.Add(item.ToObject<int>());
                }
            }
            UserInfo.RedProgress = jObject.GetValue("redEnergy").ToObject<int>();
            UserInfo.DoubleDiamond = jObject.GetValue("doubleDiamond").ToObject<int>();
            UserInfo.AdRedCount = jObject.GetValue("adRedCount").ToObject<int>();
            UserInfo.RedNum = jObject.GetValue("redNum").ToObject<int>();
            UserInfo.WXOpenid = jObject.GetValue("wxOpenid").ToObject<string>();
            int doubleRound = jObject.GetValue("doubleRound").ToObject<int>();
            string avatarURL = jObject.GetValue("headUrl").ToString();
            // An empty URL or the literal "default" means no custom avatar. Otherwise the texture
            // is fetched asynchronously and MSG_LoadUserAvatarComplete is broadcast when it
            // arrives, which can be after login has finished.
            if (!string.IsNullOrEmpty(avatarURL) && avatarURL != "default")
            {
                Debug.Log("玩家头像地址" + avatarURL);
                HttpHandler.GetRawImage(avatarURL, delegate (HTTPRequest request, HTTPResponse response) {
                    UserInfo.UserAvatar = response.DataAsTexture2D;
                    Messenger.Broadcast(Constant.MSG_LoadUserAvatarComplete);
                    Debugger.Log("获取玩家头像完成");
                
                });
            }



            // With a callback, the level music is reloaded directly and loading progress is left
            // alone; without one, this is the start-up login.
            if (loginSucceedCallBack != null)
            {
                LoadMusic();
                Messenger<int>.Broadcast(Constant.MSG_SetDoubleRound, doubleRound);
                loginSucceedCallBack();
            }
            else
            {
                // On a reload the level is loaded here at once instead of waiting for InitData's
                // 0.6 threshold, and that call also adds 0.25.
                if (IsReload)
                {
                    LoadLevel();
                }

                loadPregress += 0.2f;
                // WaitLoad holds MSG_DataInitOver back until InitData sets loadOver.
                StartCoroutine(WaitLoad());
                Messenger<int>.Broadcast(Constant.MSG_SetDoubleRound, doubleRound);

                Debugger.Log("登录完成");
            }
        });
    }
    /// <summary>
    /// 等待加载
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitLoad()
    {
        while (true)
        {
            if (loadOver)
            {
                Messenger.Broadcast(Constant.MSG_DataInitOver);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// 请求配置文件
    /// </summary>
    public void RequestConfig()
    {
        Debugger.Log("请求配置文件");

        HttpHandler.GetMusicConfig();
        HttpHandler.GetStaticConfig();
    }
    /// <summary>
    /// 加载音乐
    /// </summary>
    void LoadMusic()
    {

        // Reads the answer for the current level from its music config entry. GetLevelDic wraps
        // the level, so levels beyond the list reuse earlier entries.
        UserInfo.NowLevelAnswer = Convert.ToInt32(GetLevelDic(UserInfo.NowLevel)["answer"]);
        MonoSingleton<RequestMusic>.Inst.LoadMusic(UserInfo.NowLevel);
    }
    /// <summary>
    /// 暂停答题音乐
    /// </summary>
    public void PauseMusic()
    {
        MonoSingleton<RequestMusic>.Inst.PauseMusic();
        MonoSingleton<AudioMgr>.Inst.PlayBGM();
    }
    /// <summary>
    /// 播放答题页面音乐
    /// </summary>
    public void PlayMusic()
    {
        StartCoroutine(WaitMusicLoad());
    }
    IEnumerator WaitMusicLoad()
    {
        while (!MonoSingleton<RequestMusic>.Inst.IsLoadDone)
        {
            yield return new WaitForEndOfFrame();
        }
        MonoSingleton<AudioMgr>.Inst.Pause();
        // On the first play only, waits up to 3 seconds of accumulated frame time before the
        // update check. isFirstFlag is then cleared, so later plays skip both the wait and the
        // check.
        while (isFirstFlag)
        {
            if ((timer += Time.deltaTime) >= 3)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        if (isFirstFlag)
        {
            isFirstFlag = false;
            MonoSingleton<SDKMgr>.Inst.CheckUpdate();
        }
        MonoSingleton<RequestMusic>.Inst.PlayeMusic();
    }
    /// <summary>
    /// 计算游戏币和人民币
    /// </summary>
    /// <returns></returns>
    public string[] CalcMoney()
    {
        string[] results = new string[2];
        // Counts at or above DiamondRatio are shown in thousands, floored: 12345 with a ratio of
        // 10000 gives "12K". Smaller counts are shown exactly.
        if (UserInfo.DiamondCnt >= DiamondRatio)
        {
            results[0] = Mathf.FloorToInt(UserInfo.DiamondCnt / 1000f) + "K";
        }
        else
        {
            results[0] = UserInfo.DiamondCnt.ToString();
        }
        // Integer division truncates to two decimals before the division by 100.0. For 12345
        // diamonds: 1234500 / 10000 = 123, then 1.23, followed by the 元 suffix.
        results[1] = (UserInfo.DiamondCnt * 100 / (long)DiamondRatio / 100.0) + "元";
        return results;
    }
    /// <summary>
    /// 每一次过关
    /// </summary>
    public void PassLevel()
    {
        UserInfo.NowLevel++;
        bool isInit = false;
        // Once red progress reaches RedMax it resets to 1 and the red-pack path runs; otherwise it
        // is incremented below. When AdRedCount is 0 the server is updated directly; on later
        // passes the ad-gated red pack opens after 0.2 s.
        if (UserInfo.RedProgress >= UserInfo.RedMax)
        {
            UserInfo.RedProgress = 1;
            isInit = true;
            if (UserInfo.AdRedCount == 0)
            {
                UIRoot<NextLevelPage, NextLevelPage.Data>.Active(new NextLevelPage.Data() { Number = NextAddDiamond, NeedRoldRun = false });
                UpdateAd(true);
            }
            else
            {
                UIRoot<NextLevelPage, NextLevelPage.Data>.Active(new NextLevelPage.Data() { Number = NextAddDiamond, NeedRoldRun = false });
                // Invoke finds the method by its name string, so renaming OpenLevelRedPack breaks
                // this call without a compile error.
                Invoke("OpenLevelRedPack", 0.2f);
            }
            UserInfo.AdRedCount++;
        }
        else
        {
            UIRoot<NextLevelPage, NextLevelPage.Data>.Active(new NextLevelPage.Data() { Number = NextAddDiamond, NeedRoldRun = true });
        }
        if (!isInit)
        {
            UserInfo.RedProgress++;
        }
        // LoadLevel also adds 0.25 to loadPregress, which no longer reaches the bar once InitData
        // has ended.
        LoadLevel();
    }

    void OpenLevelRedPack()
    {
        UIRoot<LevelRedPackPage>.Active();
        // The callback is set after the page is activated. When the reward ad succeeds, the update
        // is sent with isFirst false and the page is closed.
        LevelRedPackPage.CallBack = delegate {
            string error;
            ADMgr.Inst.PlayRewardAd((string str) => {
                Debugger.Log("红包激励视频成功");
                UpdateAd(false);
              
                UIRoot<LevelRedPackPage>.Disable();
            },out error);
        };
    }
  

    void UpdateAd(bool isFirst)
    {
       
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // redEnergy carries the progress value as it stands at this call; in PassLevel that is the
        // value already reset to 1.
        parameters.Add("adType", "0");
        parameters.Add("redEnergy", UserInfo.RedProgress.ToString());
        HttpHandler.Update(parameters, delegate (JToken token) {
            JObject jobject = token.ToObject<JObject>();
            int redDiamond = jobject["redDiamond"].ToObject<int>();
            long diamondTotal = jobject["diamondTotal"].ToObject<long>();
            if (isFirst)
            {
                // Server diamond figures are divided by the float DiamondRatio into currency
                // amounts, so fractions remain: 5000 / 10000 gives 0.5.
                UIRoot<CashRedPage, CashRedPage.Data >.Active(new CashRedPage.Data (redDiamond / DiamondRatio, diamondTotal / DiamondRatio, isFirst));
            }
            else
            {
                MonoSingleton<DoubleRewardCtrl>.Inst.Show(2, redDiamond);
            }


            Messenger<long>.Broadcast(Constant.MSG_SetDiamondUI, diamondTotal);
        });
    }
    /// <summary>
    /// 加载关卡相关的内容
    /// </summary>
    public void LoadLevel()
    {
        LoadMusic();
        loadPregress += 0.25f;
    }
    public List<Texture2D> GetRandomAvatarList()
    {
        return RandomAvatarList;
    }
    /// <summary>
    /// 获取关卡相关的内容
    /// </summary>
    public Dictionary<string, object> GetLevelDic(int level)
    {
        // Modulo wraps the level onto the config list: with 50 entries, level 51 uses entry 1. An
        // empty list makes this throw.
        return ConfigInfo.MusicConfigList[level % ConfigInfo.MusicConfigList.Count];
    }
    protected override void Construct()
    {

    }

    protected override void Release()
    {

    }
}
