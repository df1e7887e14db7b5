/*
 * Reaches the game's library classes by reflection to test the helper rules they rely on. Call
 * finds a static method of any visibility by name and invokes it; Set writes a static field the
 * same way; the returned objects are used through dynamic. The tests cover file helpers, the class
 * pool, static config parsing and its lookups, the money text, signed HTTP requests, and the
 * VesselRefresh finder, which maps keyed nodes to fields.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;

/// <summary>The library calls, with the rules of Utils and DataUtil they rest on (versions, days, money, config values), through the game's classes.</summary>
public class LibraryTests
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    /// <summary>
    /// The target is null, so only static methods work. The name must be unique in its type,
    /// because GetMethod by name alone fails on overloads.
    /// </summary>
    static dynamic Call(Game game, string type, string method, params object[] args) => game.Type(type).GetMethod(method, All).Invoke(null, args);

    static void Set(Game game, string type, string member, object value) => game.Type(type).GetField(member, All).SetValue(null, value);

    [Fact]
    public void FileToolsSaveAppendAndReadWithOrWithoutSuffix()
    {
        using var game = new Game();
        string file = Path.Combine(game.Data, "cfg");
        // Passes one argument or two, depending on whether text is given, to match the FileTools
        // method's parameters.
        dynamic Files(string method, string path, string text = null) => Call(game, "FileTools", method, text == null ? new object[] { path } : new object[] { path, text });
        // Saving "ab" over a longer text must replace the whole file, leaving no tail, so the
        // append gives exactly "abc".
        Assert.True(Files("SaveTextToFile", file + ".json", "a longer text") && Files("SaveTextToFile", file + ".json", "ab") && Files("AppendTextToFile", file + ".json", "c"));
        Assert.Equal("abc", Files("ReadTextFromFile", file + ".json"));
        Assert.Equal("abc", Files("ReadTextFromFileIgnoreSuffix", file));
        Files("AppendTextToFile", file + ".txt", "txt");
        // Once cfg.txt also exists, a read without the suffix is expected to return the .txt
        // content.
        Assert.Equal("txt", Files("ReadTextFromFileIgnoreSuffix", file));
        Assert.Null(Files("ReadTextFromFileIgnoreSuffix", file + "2"));
        // A missing file reads as null without the suffix but as "" with the suffix.
        Assert.Equal("", Files("ReadTextFromFile", file + "2"));
        // Saving to a path that is a directory reports false instead of throwing.
        Assert.False(Files("SaveTextToFile", game.Data, "x"));
    }

    [Fact]
    public void ClassPoolReusesReturnedItems()
    {
        using var game = new Game();
        // The names use reflection's forms: `1 for the one-parameter generic and + for the nested
        // RunBuilder.
        dynamic pool = Activator.CreateInstance(game.Type("Pool.ClassPool`1").MakeGenericType(game.Type("UI_GoldRun+RunBuilder")));
        dynamic a = pool.GetAItem(null), b = pool.GetAItem(null);
        // After two gets, index 2 holds nothing and gives null rather than throwing.
        Assert.Null(pool[2]);
        pool.Retrive(a);
        pool.Retrive(a);
        Assert.Same(b, pool[0]);
        // The next get hands back the returned item a rather than making a new one.
        Assert.Same(a, pool.GetAItem(null));
        pool.Clear();
        Assert.Equal(0, pool.Length);
        Assert.NotNull(pool.GetAItem(null));
        Assert.NotNull(pool.GetAItem(null));
        // After Clear, gets make new items, and the third is not the item at index 0.
        Assert.NotSame(pool[0], pool.GetAItem(null));
    }

    [Fact]
    public void StaticConfigParsesSectionsAndLooksUpByItsRules()
    {
        using var game = new Game();
        var json = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "oss", "config.json")));
        // Channel 1 gets new_version 1.0.10 and channel 2 gets 0.1. ad_restore_num is removed to
        // check its default.
        json["channel"] = JArray.Parse("[{channelId: 1, new_version: '1.0.10', isHide: true}, {channelId: 2, new_version: '0.1', isHide: true}]");
        ((JObject)json["hp"]).Remove("ad_restore_num");
        game.Type("UnityEngine.Application").GetProperty("version").SetValue(null, "1.0.9");
        Call(game, "ConfigInfo", "SetStaticConfig", json.ToString());
        // With the app at 1.0.9, 1.0.10 counts as newer, so versions compare part by part as
        // numbers. Against 1.0, IsHide turns true.
        Assert.False((bool)game.Get("ConfigInfo", "IsHide"));
        json["channel"][0]["new_version"] = "1.0";
        Call(game, "ConfigInfo", "SetStaticConfig", json.ToString());
        Assert.True((bool)game.Get("ConfigInfo", "IsHide"));
        dynamic cash = game.Get("ConfigInfo", "CashConfigs"), hp = game.Get("ConfigInfo", "HpConfig");
        // The removed ad_restore_num reads as 0. Only the first cash item is new.
        Assert.True(cash.Count == 6 && cash[0].CashNum == 0.3f && cash[0].IsNew && !cash[1].IsNew && hp.Max == 5 && hp.AdRestoreNum == 0);
        // AdRedCount picks a red pocket: 0 and 3 give id 1, 4 gives id 2, and 2000000 gives none,
        // which ?. and ?? turn into 0.
        foreach (var (count, id) in new[] { (0, 1), (3, 1), (4, 2), (2000000, 0) })
        {
            Set(game, "UserInfo", "AdRedCount", count);
            Assert.Equal(id, Call(game, "ConfigInfo", "GetRedPocketCfg")?.Id ?? 0);
        }
        dynamic lottery = game.Get("ConfigInfo", "LotteryConfig"), amounts = game.Get("ConfigInfo", "_AmountConfig");
        // A known item 3 gives type 3, and an unknown 9 gives 0.
        Assert.True(lottery.GetItemType(3) == 3 && lottery.GetItemType(9) == 0);
        dynamic first = amounts.GetDefualtActivity(), last = amounts.GetActivity(2000), none = amounts.GetActivity(7);
        // An amount with no entry, such as 7, still yields an activity with Amount 7 and Need_Day
        // 0.
        Assert.True(first.Amount == 300 && first.Need_Day == 5 && last.Need_Day == 180 && none.Amount == 7 && none.Need_Day == 0);
        // night is yesterday 23:59 and morning is today 00:01, so the two straddle midnight.
        // evening is 23:00 today.
        DateTime night = DateTime.Today.AddMinutes(-1), morning = DateTime.Today.AddMinutes(1), evening = DateTime.Today.AddHours(23);
        // Both times are today for the first activity (Need_Day 5), which gives -1. night to
        // morning gives 1, the 180-day activity gives 0, and the Need_Day 0 one gives -2.
        Assert.Equal(-1, amounts.CheckActivState(first, morning, evening));
        Assert.Equal(1, amounts.CheckActivState(first, night, morning));
        Assert.Equal(0, amounts.CheckActivState(last, night, morning));
        Assert.Equal(-2, amounts.CheckActivState(none, night, morning));
        json["activity_amounts"] = new JArray();
        Call(game, "ConfigInfo", "SetStaticConfig", json.ToString());
        // An empty activity list gives a default activity with Amount 0 instead of failing.
        Assert.Equal(0, ((dynamic)game.Get("ConfigInfo", "_AmountConfig")).GetDefualtActivity().Amount);
    }

    [Fact]
    public void MoneyTextFollowsTheDiamondRatioAndLevelsWrapAround()
    {
        using var game = Game.Started();
        dynamic mgr = game.Get("GameMgr", "Inst");
        // 10000 diamonds make one yuan, to two decimals: 12345 shows 12K and 1.23元. 5300, under
        // 10000, shows in full. 10000 shows 10K and 1元, with no decimals.
        foreach (var (diamonds, text) in new[] { (12345L, "12K 1.23元"), (5300L, "5300 0.53元"), (10000L, "10K 1元") })
        {
            Set(game, "UserInfo", "DiamondCnt", diamonds);
            Assert.Equal(text, string.Join(" ", (string[])mgr.CalcMoney()));
            Assert.Equal(text.Split(' ')[1], Call(game, "Utils", "ToCNY", diamonds) + "元");
        }
        int count = ((dynamic)game.Get("ConfigInfo", "MusicConfigList")).Count;
        // Level count + 1 wraps around to level 1's entry.
        Assert.Equal(mgr.GetLevelDic(1)["id"], mgr.GetLevelDic(count + 1)["id"]);
    }

    [Fact]
    public void SignedRequestsWithFieldsOrNoneAreAccepted()
    {
        using var game = Game.Started();
        var answers = new List<JToken>();
        Action<JToken> add = answers.Add;
        // The feedback text holds +, &, = and Chinese, so the signed request must carry such
        // characters. All three replies have to arrive.
        Call(game, "HttpHandler", "UserFeedBack", "a+b&c=d 好听", add);
        Call(game, "HttpHandler", "LevelSync", false, 1, false, add);
        Call(game, "HttpHandler", "GetWithdrawalInfo", add);
        Assert.True(game.Until(() => answers.Count == 3));
        // Exactly one reply is an object carrying continuityLogin, and its value is 1.
        Assert.Equal(1, answers.Single(a => a.Type == JTokenType.Object && a["continuityLogin"] != null)["continuityLogin"]);
    }

    [Fact]
    public void FinderMapsKeysAboveVesselNodesAndFillsAVessel()
    {
        using var game = new Game();
        Type refresh = game.Type("VesselRefresh.VesselRefresh");
        // Builds a GameObject under parent. Given a key, it adds a VesselRefresh and sets that
        // component's private key field.
        dynamic Node(string name, dynamic parent, string key)
        {
            dynamic go = Activator.CreateInstance(game.Type("UnityEngine.GameObject"), name);
            if (parent != null) go.transform.SetParent(parent.transform);
            if (key != null) refresh.GetField("key", All).SetValue(go.AddComponent(refresh), key);
            return go;
        }
        dynamic root = Node("root", null, null), tex = Node("tex", root, "Tex"), sub = Node("sub", root, "Sub"), inner = Node("inner", sub, "Inner");
        tex.AddComponent(game.Type("UnityEngine.UI.Image"));
        tex.SetActive(false);
        sub.AddComponent(game.Type("VesselNode"));
        dynamic finder = Call(game, "VesselRefresh.VesselRefresh", "Finder", root.transform, "tree");
        // Sub holds a VesselNode, so neither Sub nor Inner below it is in root's map. Only Tex is.
        Assert.Equal(new[] { "Tex" }, ((IEnumerable<string>)finder.Pairs.Keys).ToArray());
        // Mapping an inactive node leaves it inactive.
        Assert.False(tex.activeSelf);
        dynamic vessel = Activator.CreateInstance(game.Type("ImageText+ItemVessel"));
        finder.SetRefres(vessel);
        // SetRefres fills the vessel's Tex field with the Image on the node keyed Tex.
        Assert.Same(tex.GetComponent(game.Type("UnityEngine.UI.Image")), vessel.Tex);
        // A finder started at sub itself does reach Inner, the node it kept out of root's map.
        Assert.Same(inner, Call(game, "VesselRefresh.VesselRefresh", "Finder", sub.transform, "sub").GetGameObject("Inner"));
    }
}
