/***
 * 广告ID配置
 * **/
namespace Script.BuildPack
{
   /// <summary>
   /// Static writable strings holding one ad slot ID per ad type for two ad networks, plus the
   /// channel ID; because they are fields and not constants, they can be reassigned at runtime.
   /// </summary>
   public static class AndroidChannel
    {
        // 穿山甲激励视频广告(RewardAd 或 FullScreenAd)
        public static string RewardSlotIDAndroid = "REWARD_SLOT_ID_PLACEHOLDER";
        // 穿山甲横幅广告
        public static string BannerAdSlotIDAndroid = "BANNER_SLOT_ID_PLACEHOLDER";
        // 穿山甲开屏广告
        public static string SplashAdSlotIDAndroid = "SPLASH_SLOT_ID_PLACEHOLDER";
        // 穿山甲信息流广告
        public static string FeedAdSlotIDAndroid = "FEED_SLOT_ID_PLACEHOLDER";
        // 穿山甲插屏广告
        public static string FullScreenAdSlotIDAndroid = "FULLSCREEN_SLOT_ID_PLACEHOLDER";

        //优量汇激励视频广告
        public static string YLHRewardId = "YLH_REWARD_ID_PLACEHOLDER";
        // 优量汇插屏广告
        public static string YLHinsterId = "YLH_INTERSTITIAL_ID_PLACEHOLDER";

        //渠道ID
        public static string ChannelID = "1";
    }
}
