/*
 * Config classes that fill themselves from server data. OnlineRewardConfig and SignConfig read
 * integer fields from a dictionary through DataUtil.TryGetInt, with 0 as the fallback.
 * LotteryConfig and AmountConfig parse a JObject and build a new item list on each SetConfig call.
 * AmountConfig can also look up an activity by amount and work out which activity follows the
 * current one.
 */
using Common.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

public class OnlineRewardConfig : IConfig
{
    public int DayTimes { get; private set; }
    public int MaxTimes { get; private set; }
    public int RewardNum { get; private set; }
    public int NeedTime { get; private set; }
    public void SetConfig(Dictionary<string, object> dic)
    {
        DayTimes = DataUtil.TryGetInt(dic, "day_times", 0);
        MaxTimes = DataUtil.TryGetInt(dic, "max_times", 0);
        RewardNum = DataUtil.TryGetInt(dic, "reward_num", 0);
        NeedTime = DataUtil.TryGetInt(dic, "need_time", 0);
    }
}
public class SignConfig : IConfig
{
    public int Id  { get; private set; }
    public int Reward { get; private set; }
    public void SetConfig(Dictionary<string, object> dic)
    {

        Id = DataUtil.TryGetInt(dic, "id", 0);
        Reward = DataUtil.TryGetInt(dic, "reward", 0);
    }
}
public class LotteryConfig
{
    public int Need_Phone_Shard;
    public int Lottery_Count;
    public List<Item> Items { get; private set; }
    public void SetConfig(JObject jobject)
    {

        // These reads have no defaults: for a missing key GetValue returns null, and the ToObject
        // call on it throws.
        Need_Phone_Shard = jobject.GetValue("need_phone_shard").ToObject<int>();
        Lottery_Count = jobject.GetValue("lottery_count").ToObject<int>();
        JArray jArray = jobject.GetValue("lottery_items").ToObject<JArray>();
        Items = new List<Item>();
        for (int i = 0; i < jArray.Count; i++)
        {
            JToken jt = jArray[i];
            Item item = new Item();
            item.Id = jt["id"].ToObject<int>();
            item.Type = jt["type"].ToObject<int>();
            item.Name = jt["name"].ToObject<string>();
            item.Num = jt["num"].ToObject<int>();
            Items.Add(item);
        }
    }

    /// <summary>
    /// 获取类型
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetItemType(int id)
    {
        if (Items != null)
        {
            foreach (var item in Items)
            {
                if (item.Id == id)
                {
                    return item.Type;
                }
            }
        }
        // Unknown ids, or a call before SetConfig, give type 0.
        return 0;
    }

    public class Item
    {
        public int Id;
        public int Type;
        public string Name;
        public int Num;
    }
}

public class AmountConfig
{
    public List<Item> Items { get; private set; }
    public void SetConfig(JObject jobject)
    {

        JArray jArray = jobject.GetValue("activity_amounts").ToObject<JArray>();
        Items = new List<Item>();
        for (int i = 0; i < jArray.Count; i++)
        {
            JToken jt = jArray[i];
            // Item is a struct, so assigning both fields is enough before it is added.
            Item item;
            item.Amount = jt["amount"].ToObject<int>();
            item.Need_Day = jt["need_day"].ToObject<int>();
            Items.Add(item);
        }

    }
    public Item GetActivity(int amount)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].Amount == amount)
            {

                return Items[i];
            }
        }
        // When nothing matches, the result is a new item with that amount and Need_Day 0, not
        // null.
        return new Item {Amount = amount };

    }

    /// <summary>
    /// 当前活动状态
    /// </summary>
    public int CheckActivState(Item CurrActiv, DateTime joinTime, DateTime localTime)
    {


        // Returns -2 when CurrActiv matches no item on both amount and days, and -1 when it
        // matches but TimeOverOneDay gives 0 for the two times. Otherwise it returns the index of
        // the next item, wrapping to 0 after the last: with 3 items, a match at index 2 gives 0.
        int state = -2;
        for (int i = 0; i < Items.Count; i++)
        {

            if (CurrActiv.Amount == Items[i].Amount && Items[i].Need_Day == CurrActiv.Need_Day)
            {
                if (Utils.TimeOverOneDay(localTime, joinTime) == 0)
                {
                    state = -1;
                    break;
                }
                else
                {
                    state = i += 1;
                    state = state >= Items.Count ?0: state;
                    break;
                }
            }
        }
        return state;
    }
    public Item GetDefualtActivity()
    {
        if (Items.Count > 0)
        {
            return Items[0];
        }
        else
        {
            // With no items this is an Item whose Amount and Need_Day are both 0.
            return default(Item);
        }
    }
    /// <summary>
    /// 当前活动
    /// </summary>
    public struct Item
    {
        public int Amount;
        public int Need_Day;
    }
}
