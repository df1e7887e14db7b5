using System;
using UnityEngine;
using UnityEngine.Events;
using static Common.Debugger;

namespace NORDAVIA
{
    /// <summary>
    /// No real ads are shown. Reward and splash callbacks fire at once, the full-screen ad reports
    /// at once that it closed after 0 seconds shown, the feed ad is only marked shown or hidden,
    /// and the banner calls do nothing.
    /// </summary>
    public class ADMgr : MonoSingleton<ADMgr>
    {
        /// <summary>
        /// 是否在实例初始化时初始化
        /// </summary>
        [Header("Awake中初始化")]
        public bool AwakeInit = false;
        public bool InitComplete = false;

        /// <summary>
        /// Guards AdMgrInit, so DontDestroyOnLoad and the log run only once.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// Whether a feed ad would be on screen.
        /// </summary>
        private bool feedAdShown;

        private static AndroidJavaObject activity;
        
        public static event Action<string> DefualtRewardAdCallBack;
        public System.Action<string> RewardAdLoadError;
        public System.Action<string> FullScreenAdLoadError;


        protected override void Construct()
        {
            LogTagMap.Add(LogSetting.AdLog, LogSetting.AdLogColor);
        }
        
        public void AdMgrInit()
        {
            if (!this.isInit)
            {
                Log("---> 初始化广告管理器  <---", LogSetting.AdLog);
                DontDestroyOnLoad(gameObject);
                isInit = true;
            }
        }

        /// <summary>
        /// The activity is fetched once and cached in a static, so later calls return the same
        /// object.
        /// </summary>
        public static AndroidJavaObject GetActivity()
        {
            if (activity == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }

            return activity;
        }


        public string UserID => UserInfo.PlayerID+"";

        /// <summary>
        /// 播放激励视频
        /// </summary>
        /// <param name="succeedAction"></param>
        /// <param name="msg"></param>
        public void PlayRewardAd(Action<string> succeedAction,out string msg)
        {
            // msg is always null here. The static event fires before succeedAction, which is
            // called without a null check, so it must not be null.
            msg = null;
            DefualtRewardAdCallBack?.Invoke("");
            succeedAction("");
        }

        /// <summary>
        /// 插屏广告
        /// </summary>
        /// <param name="adClose"></param>
        public void PlayFullScreenAd(out string msg,Action<int> adClose=null)
        {
            // No ad is shown: it closes at once, after 0 seconds shown.
            msg = "";
            adClose?.Invoke(0);
        }

        /// <summary>
        /// 开屏广告展示
        /// </summary>
        /// <param name="splashAdOver"></param>
        public void PlaySplashAd(Action splashAdOver)
        {
            // A null callback is allowed.
            splashAdOver?.Invoke();
        }

        /// <summary>
        /// 展示统一横幅广告
        /// </summary>
        public void ShowBannerAd()
        {
        }

        /// <summary>
        /// 隐藏统一横幅广告
        /// </summary>
        public void HideBannerAd()
        {
        }

        /// <summary>
        /// 展示信息流广告
        /// </summary>
        public void ShowFeedAd()
        {
            feedAdShown = true;
        }

        /// <summary>
        /// 隐藏信息流广告
        /// </summary>
        public void HideFeedAd()
        {
            feedAdShown = false;
        }
        protected override void Release()
        {
            Log("---> 释放广告管理器  <---", LogSetting.AdLog);
        }
    }
}
