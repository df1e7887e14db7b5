// Stand-in for the game's server and its OSS file store: the game API (signed requests, players kept in memory by login code) and the encrypted config, song and avatar files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class GameServer
{
    class Player
    {
        public long Id, Diamond, DoubleDiamond, LastReward;
        public string Code, WxOpenid;
        public int Level, Hp, SignDayNum, PhoneShard, LotteryCount, RedEnergy = 1, AdRedCount, RedPending, RedNum, CashId, DoubleRound, RightToday, LoginDays, DoubledLevel;
        public DateTime AddHpTime, LastLotteryDate, LastSign, LastLogin, Day;
        public readonly List<int> TaskIds = new List<int>(), DoubledTasks = new List<int>(), CashIds = new List<int>(), Figures = new List<int>(), Tiers = new List<int>();
        public readonly List<Record> History = new List<Record>();
        public int UserLevel => Level / 5 + 1;
    }

    record Record(string CreateTime, double Amount)
    {
        public string DealWithTime => CreateTime;
    }

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    static readonly byte[] Mp3 = new byte[] { 0xFF, 0xFB, 0x90, 0x64 }.Concat(new byte[413]).ToArray();
    readonly string dir;
    readonly JsonNode cfg;
    readonly HashSet<string> songs;
    readonly Dictionary<string, Player> byCode = new Dictionary<string, Player>();
    readonly Dictionary<long, Player> byId = new Dictionary<long, Player>();
    readonly Random rnd = new Random();
    HttpListener listener;
    string prefix;

    public GameServer(string dataDir)
    {
        dir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "oss");
        cfg = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "config.json")));
        songs = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "music.json"))).AsArray()
            .Select(m => m["id"] + (string)m[m["answer"].ToString()]).ToHashSet();
    }

    public void Start(string prefix)
    {
        this.prefix = prefix;
        listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public void Stop() => listener?.Close();

    void Loop()
    {
        while (true)
        {
            HttpListenerContext c;
            try { c = listener.GetContext(); }
            catch { return; }
            try { Serve(c); }
            catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); c.Response.Abort(); }
        }
    }

    void Serve(HttpListenerContext c)
    {
        string path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath);
        byte[] body;
        if (path == "/config/config.json" || path == "/config/music.json")
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes("GuessSongStandInAesKey0123456789");
            aes.IV = Encoding.UTF8.GetBytes("GuessSongAesIV01");
            byte[] plain = File.ReadAllBytes(Path.Combine(dir, path.Substring(8)));
            body = Encoding.UTF8.GetBytes(Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV)));
        }
        else if (path.StartsWith("/music/") && path.EndsWith(".mp3") && songs.Contains(path[7..^4]))
        {
            body = Mp3;
        }
        else if (path == "/avatar.png")
        {
            body = Png;
        }
        else if (path == "/login" || path == "/WXBind" || path.StartsWith("/game/"))
        {
            body = Encoding.UTF8.GetBytes(Api(c.Request, path));
            c.Response.ContentType = "application/json; charset=utf-8";
        }
        else
        {
            body = Array.Empty<byte>();
            c.Response.StatusCode = 404;
        }
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body);
        c.Response.Close();
    }

    static string Ok(object data) => JsonSerializer.Serialize(new { ret = 200, data }, Json);

    static string Fail(string msg, int ret = 400) => JsonSerializer.Serialize(new { ret, msg }, Json);

    static string Md5(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));

    static int N(JsonNode n, string key) => (int)n[key];

    JsonNode Find(string section, string id) => cfg[section].AsArray().FirstOrDefault(n => n["id"].ToString() == id);

    string Api(HttpListenerRequest q, string path)
    {
        var f = HttpUtility.ParseQueryString(new StreamReader(q.InputStream).ReadToEnd());
        string pid = q.Headers["playerID"] ?? "-1";
        string text = pid + "&" + string.Concat(f.AllKeys.Order().Select(k => f[k] + "&")) + q.Headers["timestamp"] + "&YOUR_HTTP_SIGN_KEY";
        string sign = Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(Md5(pid)), Encoding.UTF8.GetBytes(text)));
        if (!string.Equals(sign, q.Headers["sign"], StringComparison.OrdinalIgnoreCase))
        {
            return Fail("签名错误", 401);
        }
        DateTime now = DateTime.Now;
        Player p;
        if (path == "/login")
        {
            string code = f["code"];
            if (!byCode.TryGetValue(code, out p))
            {
                p = new Player { Id = 100001 + byCode.Count, Code = code, Hp = N(cfg["hp"], "init"), AddHpTime = now };
                byCode[code] = byId[p.Id] = p;
            }
            Roll(p, now);
            Regen(p, now);
            p.LoginDays = p.LastLogin.Date == now.Date ? p.LoginDays : p.LastLogin.Date == now.Date.AddDays(-1) ? p.LoginDays + 1 : 1;
            p.LastLogin = now;
            return Ok(new
            {
                playerId = p.Id, diamond = p.Diamond, serverTime = now.ToString("s"), level = p.Level, userLevel = p.UserLevel,
                signDayNum = p.SignDayNum, hp = p.Hp, addHpTime = p.AddHpTime.ToString("s"), nickName = "玩家" + code[..Math.Min(6, code.Length)],
                cashId = p.CashId, phoneShard = p.PhoneShard, lastLotteryCount = p.LotteryCount, lastLotteryDate = p.LastLotteryDate.ToString("s"),
                taskIds = p.TaskIds, receivedCashIds = p.CashIds, redEnergy = p.RedEnergy, doubleDiamond = p.DoubleDiamond, adRedCount = p.AdRedCount,
                redNum = p.RedNum, wxOpenid = p.WxOpenid, doubleRound = p.DoubleRound, headUrl = prefix + "avatar.png"
            });
        }
        if (!long.TryParse(pid, out long id) || !byId.TryGetValue(id, out p))
        {
            return Fail("请先登录", 401);
        }
        Roll(p, now);
        bool dbl = f["isDouble"] == "True";
        long got = 0;
        JsonNode item;
        switch (path)
        {
            case "/game/levelSync":
                int lv = int.Parse(f["level"]);
                bool win = f["isWin"] == "True";
                if (win && dbl)
                {
                    if (lv != p.Level || p.DoubledLevel == lv)
                    {
                        return Fail("奖励已领取");
                    }
                    p.DoubledLevel = lv;
                    got = p.LastReward;
                    p.DoubleDiamond += got;
                }
                else if (win)
                {
                    if (lv != p.Level + 1)
                    {
                        return Fail("关卡进度不符");
                    }
                    p.Level = lv;
                    p.RightToday++;
                    got = rnd.Next(N(cfg["level_reward"], "min"), N(cfg["level_reward"], "max") + 1);
                    if (p.DoubleRound > 0)
                    {
                        p.DoubleRound--;
                        p.DoubleDiamond += got;
                        got *= 2;
                    }
                    p.LastReward = got;
                    if (p.RedEnergy >= N(RedTier(p), "interval"))
                    {
                        p.RedEnergy = 1;
                        p.AdRedCount++;
                        p.RedPending++;
                    }
                    else
                    {
                        p.RedEnergy++;
                    }
                }
                SetHp(p, int.Parse(f["hp"]), now);
                p.Diamond += got;
                return Ok(new { diamondTotal = p.Diamond, diamond = got, doubleRound = p.DoubleRound });
            case "/game/update":
                if (f["hp"] != null)
                {
                    SetHp(p, int.Parse(f["hp"]), now);
                }
                if (f["adType"] == "0")
                {
                    if (p.RedPending == 0)
                    {
                        return Fail("红包已领取");
                    }
                    p.RedPending--;
                    item = RedTier(p);
                    got = rnd.Next(N(item, "reward_min"), N(item, "reward_max") + 1);
                }
                else if (f["adType"] == "1")
                {
                    item = cfg["figure"].AsArray().LastOrDefault(n => N(n, "level") <= p.Level && N(n, "reward_num") > 0);
                    if (item == null || p.Figures.Contains(N(item, "id")))
                    {
                        return Fail("角色奖励已领取");
                    }
                    p.Figures.Add(N(item, "id"));
                    got = N(item, "reward_num");
                }
                p.Diamond += got;
                return Ok(new { redDiamond = got, diamondTotal = p.Diamond });
            case "/game/receiveTask":
                int taskId = int.Parse(f["taskId"]);
                item = Find("task", f["taskId"]);
                if (item == null || p.Level < N(item, "goal"))
                {
                    return Fail("任务目标未达成");
                }
                if (p.TaskIds.Contains(taskId) && (!dbl || p.DoubledTasks.Contains(taskId)))
                {
                    return Fail("奖励已领取");
                }
                got = N(item, "reward") * (dbl && !p.TaskIds.Contains(taskId) ? 2 : 1);
                if (dbl)
                {
                    p.DoubledTasks.Add(taskId);
                }
                if (!p.TaskIds.Contains(taskId))
                {
                    p.TaskIds.Add(taskId);
                }
                p.Diamond += got;
                return Ok(new { diamondTotal = p.Diamond, diamond = got, taskIds = p.TaskIds });
            case "/game/signDay":
                var days = cfg["sign"].AsArray();
                if (p.LastSign.Date == now.Date)
                {
                    return Fail("今日已签到");
                }
                if (p.SignDayNum >= days.Count)
                {
                    return Fail("签到奖励已全部领取");
                }
                got = N(days[p.SignDayNum], "reward") * (dbl ? 2 : 1);
                p.SignDayNum++;
                p.LastSign = now;
                p.Diamond += got;
                return Ok(new { diamondTotal = p.Diamond, diamond = got, signDay = p.SignDayNum });
            case "/game/getWithdrawalInfo":
                return Ok(new { rightAnswerDay = p.RightToday, continuityLogin = p.LoginDays });
            case "/game/getDoubleRound":
                if (p.DoubleRound > 0)
                {
                    return Fail("已激活双倍奖励，不可重复激活");
                }
                p.DoubleRound = (int)cfg["double_round"];
                return Ok(new { doubleRound = p.DoubleRound });
            case "/WXBind":
                p.WxOpenid = "o" + Md5(f["code"]);
                return Ok(new { wxOpenid = p.WxOpenid });
            case "/game/redWithdraw":
                item = Find("cash", f["redId"]);
                if (p.WxOpenid == null)
                {
                    return Fail("请先绑定微信");
                }
                if (N(item, "is_new") == 1 && p.Tiers.Contains(N(item, "id")))
                {
                    return Fail("新人提现已领取");
                }
                if (p.Diamond < N(item, "cash_need"))
                {
                    return Fail("金币数量未达到提现要求！");
                }
                double amount = (double)item["cash_num"];
                var act = cfg["activity_amounts"].AsArray().FirstOrDefault(n => (double)n["amount"] == amount);
                if (act != null && (p.LoginDays < N(act, "need_day") || p.RightToday < (int)cfg["right_answer_day"]))
                {
                    return Fail("未满足提现条件");
                }
                p.Diamond -= N(item, "cash_need");
                p.RedNum++;
                p.CashId = N(item, "id");
                p.Tiers.Add(p.CashId);
                p.History.Add(new Record(now.ToString("s"), amount));
                return Ok(new { diamondTotal = p.Diamond });
            case "/game/receiveCashTask":
                item = Find("cash_task", f["cashId"]);
                if (item == null || p.UserLevel < N(item, "goal"))
                {
                    return Fail("任务目标未达成");
                }
                if (p.WxOpenid == null)
                {
                    return Fail("请先绑定微信");
                }
                if (p.CashIds.Contains(N(item, "id")))
                {
                    return Fail("奖励已领取");
                }
                p.CashIds.Add(N(item, "id"));
                p.History.Add(new Record(now.ToString("s"), (double)item["reward"]));
                return Ok(null);
            case "/game/getWinList":
                var wins = byId.Values.SelectMany(x => x.History.Where(r => r.Amount >= 1).Select(r => new { randId = x.Code[..Math.Min(8, x.Code.Length)], amount = (int)r.Amount })).Reverse().Take(10).ToList();
                var tiers = cfg["cash"].AsArray().Select(n => (double)n["cash_num"]).Where(a => a >= 1).ToList();
                while (wins.Count < 10)
                {
                    wins.Add(new { randId = rnd.Next(0x10000000, int.MaxValue).ToString("x8"), amount = (int)tiers[rnd.Next(tiers.Count)] });
                }
                return Ok(new { winnerPlayers = wins });
            case "/game/lottery":
                if (p.LotteryCount >= (int)cfg["lottery_count"])
                {
                    return Fail("今日抽奖次数用完");
                }
                var items = cfg["lottery_items"].AsArray();
                int roll = rnd.Next(items.Sum(n => N(n, "weight")));
                item = items.First(n => (roll -= N(n, "weight")) < 0);
                int num = N(item, "num"), type = N(item, "type");
                p.LotteryCount++;
                p.LastLotteryDate = now;
                if (type == 1)
                {
                    p.PhoneShard += num;
                }
                else if (type == 2)
                {
                    p.Diamond += num;
                }
                else
                {
                    p.History.Add(new Record(now.ToString("s"), num));
                }
                return Ok(new { lotteryId = N(item, "id"), num, count = p.LotteryCount });
            case "/game/redHistory":
                return Ok(Enumerable.Reverse(p.History));
            case "/game/userQuestion":
                if (string.IsNullOrWhiteSpace(f["context"]))
                {
                    return Fail("反馈内容为空");
                }
                return Ok(null);
        }
        return Fail("未知接口", 404);
    }

    /// <summary>A new day clears the day's claimed tasks, right answers and draws.</summary>
    static void Roll(Player p, DateTime now)
    {
        if (p.Day != now.Date)
        {
            p.Day = now.Date;
            p.TaskIds.Clear();
            p.DoubledTasks.Clear();
            p.RightToday = 0;
            p.LotteryCount = 0;
        }
    }

    /// <summary>The red packet tier by packets offered (none counts as the first), as ConfigInfo.GetRedPocketCfg picks it.</summary>
    JsonNode RedTier(Player p)
    {
        int n = Math.Max(1, p.AdRedCount);
        return cfg["redpocket"].AsArray().First(t => (int)t["redpocket"][0] <= n && n <= (int)t["redpocket"][1]);
    }

    /// <summary>Adds the lives refilled since addHpTime, one restore_time apart, up to the maximum.</summary>
    void Regen(Player p, DateTime now)
    {
        var hp = cfg["hp"];
        while (p.Hp < N(hp, "max") && p.AddHpTime <= now)
        {
            p.Hp = Math.Min(N(hp, "max"), p.Hp + N(hp, "restore_num"));
            p.AddHpTime = p.AddHpTime.AddSeconds(N(hp, "restore_time"));
        }
    }

    /// <summary>Takes the lives the game reports (within 0..max); a countdown starts when they fall below the maximum or a refill came.</summary>
    void SetHp(Player p, int value, DateTime now)
    {
        var hp = cfg["hp"];
        Regen(p, now);
        value = Math.Clamp(value, 0, N(hp, "max"));
        if (value < N(hp, "max") && (p.Hp >= N(hp, "max") || value > p.Hp))
        {
            p.AddHpTime = now.AddSeconds(N(hp, "restore_time"));
        }
        p.Hp = value;
    }
}
