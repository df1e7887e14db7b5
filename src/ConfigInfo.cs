/*
 * Holds the game's design tables as static data filled from one server JSON text. SetStaticConfig
 * replaces every table with fresh objects, then parses each section and hands its fields to the
 * matching config class's SetConfig. Those SetConfig methods read keys through DataUtil helpers,
 * with 0 or empty text as fallback arguments. Other code, such as the bottom bar's red badge,
 * reads these tables afterwards, so they are null until the first call. GetRedPocketCfg picks the
 * ad red-packet tier for the player's ad count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Script.BuildPack;
using UnityEngine;


/// <summary>
/// 设计表
/// </summary>
public static class ConfigInfo
{
    /// <summary>
    /// Excluded from Json.NET serialization and not set by SetStaticConfig.
    /// </summary>
    [JsonIgnore]
    public static List<Dictionary<string, object>> MusicConfigList;

    /// <summary>
    /// 体力配置
    /// </summary>
    public static HpConfig HpConfig { get; private set; }
    /// <summary>
    /// 提现配置
    /// </summary>
    public static List<CashConfig> CashConfigs { get; private set; }
    /// <summary>
    /// 模型配置
    /// </summary>
    public static List<FigureConfig> FigureConfigs { get; private set; }
    /// <summary>
    /// 广告红包档次
    /// </summary>
    public static List<RedpocketConfig> RedpocketConfigs { get; private set; }
    /// <summary>
    /// 日常任务配置
    /// </summary>
    public static List<TaskConfig> TaskConfigs { get; private set; }
    /// <summary>
    /// 现金任务配置
    /// </summary>
    public static List<CashTask> CashTasks { get; private set; }
    /// <summary>
    /// 在线奖励
    /// </summary>
    public static OnlineRewardConfig OnlineRewardConfig { get; private set; }
    /// <summary>
    /// 签到
    /// </summary>
    public static List<SignConfig> SignConfigs { get; private set; }
    /// <summary>
    /// 抽奖
    /// </summary>
    public static LotteryConfig LotteryConfig { get; private set; }
    /// <summary>
    /// 金额
    /// </summary>
    public static AmountConfig _AmountConfig { get; private set; }
    /// <summary>
    /// ios审核屏蔽
    /// </summary>
    public static bool IsHide { get; private set; }
    /// <summary>
    /// Read from notice_time as the last step of SetStaticConfig.
    /// </summary>
    public static int Notice_Time;

    /// <summary>
    /// 刮刮乐刷新时间
    /// </summary>
    public static float GuaGuaLeRefreshTime;

    /// <summary>
    /// 幸运数字刷新时间
    /// </summary>
    public static string LuckyNumberRefreshTime;

    /// <summary>
    /// Expects a JSON object that contains every key read below: hp, onlineReward, guaguale,
    /// lucky_number, channel, cash, cash_task, figure, redpocket, task, sign and notice_time.
    /// GetValue on a missing key gives null, and the next call on it throws. Json.NET turns nested
    /// arrays in the converted dictionaries into JArray, which RedpocketConfig relies on.
    /// </summary>
    public static void SetStaticConfig(string json)
    {
        Debug.Log(json);
        // Every table is rebuilt before parsing, so calling again replaces the data instead of
        // adding duplicate entries; MusicConfigList is not touched.
        CashConfigs = new List<CashConfig>();
        FigureConfigs = new List<FigureConfig>();
        RedpocketConfigs = new List<RedpocketConfig>();
        TaskConfigs = new List<TaskConfig>();
        OnlineRewardConfig = new OnlineRewardConfig();
        HpConfig = new HpConfig();
        SignConfigs = new List<SignConfig>();
        CashTasks = new List<CashTask>();
        LotteryConfig = new LotteryConfig();
        _AmountConfig = new AmountConfig();
        // The as cast gives null when the text is valid JSON but not an object.
        JObject jObject = JsonConvert.DeserializeObject(json) as JObject;
        HpConfig.SetConfig(jObject.GetValue("hp").ToObject<Dictionary<string, object>>());
        OnlineRewardConfig.SetConfig(jObject.GetValue("onlineReward").ToObject<Dictionary<string, object>>());
        GuaGuaLeRefreshTime = jObject.GetValue("guaguale").SelectToken("refresh_time").ToObject<float>();
        LuckyNumberRefreshTime= jObject.GetValue("lucky_number").SelectToken("draw_time").ToObject<string>();
        JArray channelArray = jObject.GetValue("channel").ToObject<JArray>();
        // Only the entry whose channelId, as text, equals AndroidChannel.ChannelID sets IsHide.
        // With no match, IsHide keeps its earlier value, which is false on the first load.
        foreach(JObject item in channelArray)
        {
            int channelId = item["channelId"].ToObject<int>();
            if(channelId.ToString() == AndroidChannel.ChannelID)
            {
                string version = item["new_version"].ToObject<string>();
                bool isHide = item["isHide"].ToObject<bool>();
                // When ComperaVersion of the server's new_version against the running app version
                // gives zero or less, the channel's isHide flag applies; otherwise hiding is off.
                if (Utils.ComperaVersion(version, Application.version)<=0)
                {
                    IsHide = isHide;
                }
                else
                {
                    IsHide = false;
                }

                Debug.Log($"渠道 ：{item["name"]} 服务器最新版本号 {version} 当前版本号 {Application.version} 是否审核屏蔽 {isHide} 当前版本是否需要屏蔽 {IsHide}");
            }
        }
        // The list sections below follow one pattern: each JSON object becomes a dictionary, fills
        // a new config object, and is appended, so list order matches the server's array order.
        List<JObject> cashList = jObject.GetValue("cash").ToObject<List<JObject>>();
        foreach (JObject item in cashList)
        {
            CashConfig config = new CashConfig();
            {
                config.SetConfig(item.ToObject<Dictionary<string, object>>());
                CashConfigs.Add(config);
            }
        }
        List<JObject> cashTaskList = jObject.GetValue("cash_task").ToObject<List<JObject>>();
        foreach (JObject item in cashTaskList)
        {
            CashTask config = new CashTask();
            {
                config.SetConfig(item.ToObject<Dictionary<string, object>>());
                CashTasks.Add(config);
            }
        }
        List<JObject> figureList = jObject.GetValue("figure").ToObject<List<JObject>>();
        foreach (JObject item in figureList)
        {
            FigureConfig config = new FigureConfig();
            {
                config.SetConfig(item.ToObject<Dictionary<string, object>>());
                FigureConfigs.Add(config);
            }
        }
        List<JObject> redpocketList = jObject.GetValue("redpocket").ToObject<List<JObject>>();
        foreach (JObject item in redpocketList)
        {
            RedpocketConfig config = new RedpocketConfig();
            {
                config.SetConfig(item.ToObject<Dictionary<string, object>>());
                RedpocketConfigs.Add(config);
            }
        }
        List<JObject> taskList = jObject.GetValue("task").ToObject<List<JObject>>();
        foreach (JObject item in taskList)
        {
            TaskConfig config = new TaskConfig();
            {
                config.SetConfig(item.ToObject<Dictionary<string, object>>());
                TaskConfigs.Add(config);
            }
        }

        List<JObject> signlist = jObject.GetValue("sign").ToObject<List<JObject>>();
        foreach (JObject item in signlist)
        {
            SignConfig config = new SignConfig();
            {
                config.SetConfig(item.ToObject<Dictionary<string, object>>());
                SignConfigs.Add(config);
            }
        }
        // These two receive the whole root object rather than one section.
        LotteryConfig.SetConfig(jObject);
        _AmountConfig.SetConfig(jObject);
        Notice_Time = jObject.GetValue("notice_time").ToObject<int>();
    }
    /// <summary>
    /// 获取红包类型
    /// </summary>
    /// <returns></returns>
    public static RedpocketConfig GetRedPocketCfg()
    {
        // An ad count of 0 is treated as 1, so a player with no ads watched gets the tier covering
        // 1.
        int adRedCount = UserInfo.AdRedCount == 0 ? 1 : UserInfo.AdRedCount;
        // Returns the first tier in list order whose Redpocket pair holds the count inclusively,
        // with Redpocket[0] as the low end and Redpocket[1] as the high end. For tiers [1,5] and
        // [6,10], a count of 6 gives the second tier. Every tier needs at least two entries, and
        // null comes back when no range covers the count.
        foreach (var item in RedpocketConfigs)
        {
            if (item.Redpocket[1] >= adRedCount && item.Redpocket[0] <= adRedCount)
            {
                return item;
            }
        }
        return null;
    }
}
#region  基础配置类型
/// <summary>
/// 体力配置
/// </summary>
public class HpConfig : IConfig
{
    /// <summary>
    /// 初始体力
    /// </summary>
    public int Init { get; private set; }
    /// <summary>
    /// 最大体力
    /// </summary>
    public int Max { get; private set; }
    /// <summary>
    /// 恢复时间
    /// </summary>
    public int RestoreTime { get; private set; }
    /// <summary>
    /// 恢复数量
    /// </summary>
    public int RestoreNum { get; private set; }

    /// <summary>
    /// 看广告恢复数量
    /// </summary>
    public int AdRestoreNum { get; private set; }

    /// <summary>
    /// Fills the stamina values from the hp section; each key passes 0 as the fallback argument.
    /// </summary>
    public void SetConfig(Dictionary<string, object> dic)
    {
        Init = Common.Utils.DataUtil.TryGetInt(dic, "init", 0);
        Max = Common.Utils.DataUtil.TryGetInt(dic, "max", 0);
        RestoreTime = Common.Utils.DataUtil.TryGetInt(dic, "restore_time", 0);
        RestoreNum = Common.Utils.DataUtil.TryGetInt(dic, "restore_num", 0);
        AdRestoreNum = Common.Utils.DataUtil.TryGetInt(dic, "ad_restore_num", 0);
    }
}
/// <summary>
/// 提现任务配置
/// </summary>
public class CashTask : IConfig
{
    /// <summary>
    /// Id
    /// </summary>
    public int Id { get; private set; }
    /// <summary>
    /// 达成条件
    /// </summary>
    public int Goal { get; private set; }
    /// <summary>
    /// 提现值
    /// </summary>
    public float Reward { get; private set; }
    /// <summary>
    /// Read from cash_task entries. BottomCtrl counts a task as claimable when PlayerLevel reaches
    /// Goal and Id is not in UserInfo.ReceivedCashIds.
    /// </summary>
    public void SetConfig(Dictionary<string, object> dic)
    {
        Id = Common.Utils.DataUtil.TryGetInt(dic, "id", 0);
        Goal = Common.Utils.DataUtil.TryGetInt(dic, "goal", 0);
        Reward = Common.Utils.DataUtil.TryGetFloat(dic, "reward", 0);
    }
}
/// <summary>
/// 提现配置
/// </summary>
public class CashConfig : IConfig
{
    /// <summary>
    /// 档次id
    /// </summary>
    public int Id { get; private set; }
    /// <summary>
    /// 提现数量
    /// </summary>
    public float CashNum { get; private set; }
    /// <summary>
    /// 所需总钞票数
    /// </summary>
    public int CashNeed { get; private set; }
    /// <summary>
    /// 是否显示提示new
    /// </summary>
    public bool IsNew { get; private set; }
    public void SetConfig(Dictionary<string, object> dic)
    {
        Id = Common.Utils.DataUtil.TryGetInt(dic, "id", 0);
        CashNum = Common.Utils.DataUtil.TryGetFloat(dic, "cash_num", 0);
        CashNeed = Common.Utils.DataUtil.TryGetInt(dic, "cash_need", 0);
        // Only an is_new of exactly 1 sets IsNew; 0, the fallback or any other number leaves it
        // false.
        IsNew = Common.Utils.DataUtil.TryGetInt(dic, "is_new", 0) == 1 ? true : false;
    }
}
/// <summary>
/// 模型配置
/// </summary>
public class FigureConfig : IConfig
{
    /// <summary>
    /// id
    /// </summary>
    public int Id { get; private set; }
    /// <summary>
    /// 模型编号
    /// </summary>
    public int Figure { get; private set; }
    /// <summary>
    /// 所需关卡等级
    /// </summary>
    public int Level { get; private set; }
    /// <summary>
    /// 奖励钞票数量
    /// </summary>
    public int RewardNum { get; private set; }
    /// <summary>
    /// 奖励钞票类型
    /// </summary>
    public int RewardType { get; private set; }
    /// <summary>
    /// Reads one figure entry; all five fields are integers with 0 as the fallback.
    /// </summary>
    public void SetConfig(Dictionary<string, object> dic)
    {
        Id = Common.Utils.DataUtil.TryGetInt(dic, "id", 0);
        Figure = Common.Utils.DataUtil.TryGetInt(dic, "figure", 0);
        Level = Common.Utils.DataUtil.TryGetInt(dic, "level", 0);
        RewardNum = Common.Utils.DataUtil.TryGetInt(dic, "reward_num", 0);
        RewardType = Common.Utils.DataUtil.TryGetInt(dic, "reward_type", 0);
    }
}
/// <summary>
/// 广告红包配置
/// </summary>
public class RedpocketConfig : IConfig
{
    /// <summary>
    /// id
    /// </summary>
    public int Id { get; private set; }
    /// <summary>
    /// 奖励档次
    /// </summary>
    public readonly List<int> Redpocket = new List<int>();
    /// <summary>
    /// 广告红包钞票间隔
    /// </summary>
    public int Interval { get; private set; }
    /// <summary>
    /// 总钞票最小值
    /// </summary>
    public int SumMin { get; private set; }
    /// <summary>
    /// 总钞票数量
    /// </summary>
    public int SumMan { get; private set; }
    /// <summary>
    /// 红包最小值
    /// </summary>
    public int RewardMin { get; private set; }
    /// <summary>
    /// 红包最大值
    /// </summary>
    public int RewardMax { get; private set; }

    /// <summary>
    /// Reads one redpocket entry. The redpocket key must be present and hold a JSON array, because
    /// it is read by indexer and cast with as. Its values are appended in order, which gives the
    /// [low, high] pair that GetRedPocketCfg checks.
    /// </summary>
    public void SetConfig(Dictionary<string, object> dic)
    {
        Id = Common.Utils.DataUtil.TryGetInt(dic, "id", 0);
        //Redpocket切数组
        foreach (JToken jToken in dic["redpocket"] as JArray)
        {
            Redpocket.Add(jToken.Value<int>());
        }
        Interval = Common.Utils.DataUtil.TryGetInt(dic, "interval", 0);
        SumMin = Common.Utils.DataUtil.TryGetInt(dic, "sum_min", 0);
        // SumMan takes the sum_max key.
        SumMan = Common.Utils.DataUtil.TryGetInt(dic, "sum_max", 0);
        RewardMin = Common.Utils.DataUtil.TryGetInt(dic, "reward_min", 0);
        RewardMax = Common.Utils.DataUtil.TryGetInt(dic, "reward_max", 0);
    }

}
/// <summary>
/// 现金在线奖励配置
/// </summary>
public class LevelCashConfig : IConfig
{
    /// <summary>
    /// id
    /// </summary>
    public int Id { get; private set; }
    /// <summary>
    /// 等级范围
    /// </summary>
    public readonly List<int> Level = new List<int>();

    /// <summary>
    /// 时间间隔
    /// </summary>
    public int Interval { get; private set; }
    /// <summary>
    /// 奖励钞票数量
    /// </summary>
    public int Reward { get; private set; }

    /// <summary>
    /// Uses the same array handling as RedpocketConfig: level must be a JSON array, copied in order
    /// into Level.
    /// </summary>
    public void SetConfig(Dictionary<string, object> dic)
    {
        Id = Common.Utils.DataUtil.TryGetInt(dic, "id", 0);
        //level json数组切换
        foreach (JToken jToken in dic["level"] as JArray)
        {
            Level.Add(jToken.Value<int>());
        }
        Interval = Common.Utils.DataUtil.TryGetInt(dic, "interval", 0);
        Reward = Common.Utils.DataUtil.TryGetInt(dic, "reward", 0);
    }
}
/// <summary>
/// 任务配置
/// </summary>
public class TaskConfig : IConfig
{
    /// <summary>
    /// id
    /// </summary>
    public int Id { get; private set; }
    /// <summary>
    /// 任务类型
    /// </summary>
    public int Type1 { get; private set; }
    /// <summary>
    /// 任务阶段目标
    /// </summary>
    public int Goal { get; private set; }
    /// <summary>
    /// 奖励
    /// </summary>
    public int Reward { get; private set; }
    /// <summary>
    /// 任务描述
    /// </summary>
    public string Text { get; private set; }
    /// <summary>
    /// Reads one task entry; Type1 comes from the type key. BottomCtrl counts the task as claimable
    /// once NowLevel minus one reaches Goal.
    /// </summary>
    public void SetConfig(Dictionary<string, object> dic)
    {
        Id = Common.Utils.DataUtil.TryGetInt(dic, "id", 0);
        Type1 = Common.Utils.DataUtil.TryGetInt(dic, "type", 0);
        Goal = Common.Utils.DataUtil.TryGetInt(dic, "goal", 0);
        Reward = Common.Utils.DataUtil.TryGetInt(dic, "reward", 0);
        Text = Common.Utils.DataUtil.TryGetString(dic, "text", "");
    }
}
#endregion
