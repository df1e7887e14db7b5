/*
 * Drives the next-level page through the harness. Pass answers right and waits for the page, Next
 * waits out the countdown and taps next, and Diamonds reads UserInfo.DiamondCnt, where 10000
 * diamonds make one 元. The tests climb levels this way to reach the red packet on passing level 5,
 * the later packet at level 10 and the new role at level 11, checking what each ad-paid button
 * adds. One test trims the figure config through Game.Store before starting; another activates
 * double reward from the main page.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;

/// <summary>The next-level page (countdown, next, double, role progress, new role), red packets and the double reward.</summary>
public class RewardTests
{
    static long Diamonds(Game game) => (long)game.Get("UserInfo", "DiamondCnt");

    static void Pass(Game game)
    {
        game.AnswerRight();
        Assert.True(game.Until(() => game.Show().Contains("[NextLevelPage]")));
    }

    static void Next(Game game)
    {
        // The next button stays off while the countdown runs (at 1.5 s it still reads 2), so 3
        // seconds are waited first.
        game.Wait(3);
        game.Run("tap NextLevelPage.NextLevel_Btn_Fun");
    }

    [Fact]
    public void NextLevelPageCountsDownThenStartsTheNextLevel()
    {
        using var game = Game.Started();
        Pass(game);
        game.Wait(1.5f);
        // Level 1 pays 0.01 to 0.03元, that is 100 to 300 diamonds.
        Assert.Matches(@"NextLevelActive=False CountDown=2 GoldText=\+0\.0[1-3]元 ManUp=9 PlayerLevel=1", game.Show());
        Next(game);
        string screen = game.Show();
        Assert.DoesNotContain("[NextLevelPage]", screen);
        Assert.Contains("LevelText=2", screen);
    }

    [Fact]
    public void DoubleButtonSyncsTheLevelDoubledAndShowsTheToast()
    {
        using var game = Game.Started();
        Pass(game);
        long won = Diamonds(game);
        game.Run("tap NextLevelPage.DoubleRecive_Btn_Fun");
        Assert.Contains("LevelText=2", game.Show());
        // A new game starts with no diamonds, so won is the level reward alone. The ad pays it
        // once more, giving 2 * won.
        Assert.True(game.Until(() => Diamonds(game) == 2 * won));
        Assert.Contains("获得翻倍奖励", game.Show());
    }

    [Fact]
    public void RedProgressCountsToTheFirstPacketWhoseButtonOpensWithdrawalWithGuide()
    {
        using var game = Game.Started();
        // Before levels 1 to 4 the counter shows 4, 3, 2 and 1 levels left. Before the fifth it
        // says this level unlocks the packet.
        for (int left = 4; left > 0; left--)
        {
            Assert.Contains($"还差 <color=#EC1616>{left}</color> 首解锁红包", game.Show());
            Pass(game);
            Next(game);
        }
        Assert.Contains("通过本首解锁红包", game.Show());
        Pass(game);
        // Read before the packet page appears, so total - before is the packet alone. For example,
        // 2500 diamonds would show as CashText=0.25.
        long before = Diamonds(game);
        Assert.True(game.Until(() => game.Show().Contains("[CashRedPage]")));
        Assert.Contains("PlayerLevel=2", game.Show());
        long total = Diamonds(game);
        Assert.Contains($"CashText={(total - before) / 10000f:F2} TotalText={total / 10000f:F2}", game.Show());
        // The cash button swaps the packet page for the withdrawal page and marks the guide as
        // shown.
        game.Run("tap CashRedPage.Cash_Btn_Fun");
        Assert.DoesNotContain("[CashRedPage]", game.Show());
        Assert.Contains("[CNYPage]", game.Show());
        Assert.True((bool)((dynamic)game.Get("GuidePage", "Inst")).IsShowed);
        // The fifth next press takes the full-screen ad path, whose stand-in closes at once: the level starts.
        game.Run("tap BottomCtrl.SongClick");
        Next(game);
        game.Wait(0.3f);
        Assert.DoesNotContain("[NextLevelPage]", game.Show());
        Assert.Contains("广告正在加载中...", game.Show());
        Assert.Contains("LevelText=6", game.Show());
        // Level 6 starts a new count of 4 towards the next packet.
        Assert.Contains("还差 <color=#EC1616>4</color> 首解锁红包", game.Show());
        // Back on the song tab the next-level page still asks for the feed ad.
        Pass(game);
        object ads = game.Get("NORDAVIA.ADMgr", "Inst");
        // feedAdShown is private, so it is read by reflection.
        Assert.True((bool)ads.GetType().GetField("feedAdShown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ads));
    }

    [Fact]
    public void LaterPacketAndNewRoleAreClaimedThroughAds()
    {
        using var game = Game.Started();
        for (int level = 1; level < 10; level++)
        {
            Pass(game);
            // Level 4 is left through the double button. Level 5 is left through the packet page's
            // next button, which replaces the next-level page there. Every other level waits out
            // the countdown.
            if (level == 4) game.Run("tap NextLevelPage.DoubleRecive_Btn_Fun");
            else if (level == 5) game.Run("tap CashRedPage.NextLevel_Btn_Fun");
            else Next(game);
            Assert.True(game.Until(() => game.Show().Contains("LevelText=" + (level + 1))));
        }
        Pass(game);
        Assert.True(game.Until(() => game.Show().Contains("[LevelRedPackPage]")));
        long before = Diamonds(game);
        game.Run("tap LevelRedPackPage.Open_Btn_Fun");
        Assert.True(game.Until(() => Diamonds(game) > before));
        // The later packet pays 1000 to 3000 diamonds and is doubled at once, as the toast shows.
        Assert.InRange(Diamonds(game) - before, 1000, 3000);
        Assert.Contains("获得翻倍奖励", game.Show());
        Assert.DoesNotContain("[LevelRedPackPage]", game.Show());
        Next(game);
        Pass(game);
        // Passing level 11 unlocks a role worth 0.1元, which the reward button pays as 1000
        // diamonds.
        Assert.True(game.Until(() => game.Show().Contains("[NewManPage] JewelCount=+0.1 元")));
        Assert.Contains("ManUp=19", game.Show());
        before = Diamonds(game);
        game.Run("tap NewManPage.Reward_Btn_Fun");
        Assert.True(game.Until(() => Diamonds(game) == before + 1000));
        Assert.DoesNotContain("[NewManPage]", game.Show());
    }

    [Fact]
    public void TheLastRoleIsShownOnceWhenReached()
    {
        using var game = Game.Started(Game.Store(config =>
        {
            // Keeps only the first two roles and moves the second to level 2, so it is the last
            // role and is reached after one win.
            config["figure"] = new JArray(config["figure"][0], config["figure"][1]);
            config["figure"][1]["level"] = 2;
        }));
        int shown = 0;
        for (int level = 1; level <= 4; level++)
        {
            Pass(game);
            // Gives the role page time to appear before the screen is checked for it.
            game.Wait(1.5f);
            if (game.Show().Contains("[NewManPage]"))
            {
                shown++;
                game.Run("tap NewManPage.Reward_Btn_Fun");
            }
            Next(game);
            Assert.True(game.Until(() => game.Show().Contains("LevelText=" + (level + 1))));
        }
        // The role page must have shown on exactly one of the four passes.
        Assert.Equal(1, shown);
    }

    [Fact]
    public void DoubleRewardActivatesOnceAndDoublesTheNextLevels()
    {
        using var game = Game.Started();
        game.Run("tap MainPage.DoubleOnclick");
        Assert.Contains("[GetDoubleRewardPage]", game.Show());
        // Declining only closes the page; the later tap can still activate.
        game.Run("press GetDoubleRewardPage/offsetGo/NotGetButton");
        Assert.DoesNotContain("[GetDoubleRewardPage]", game.Show());
        game.Run("tap MainPage.DoubleOnclick");
        game.Run("press GetDoubleRewardPage/offsetGo/GetButton");
        Assert.True(game.Until(() => game.Show().Contains("DoubleText=双倍已激活")));
        Assert.DoesNotContain("[GetDoubleRewardPage]", game.Show());
        // Lets the activation toast clear so the next tip seen is the refusal.
        game.Wait(2.5f);
        game.Run("tap MainPage.DoubleOnclick");
        game.Wait(0.3f);
        Assert.Contains("ShowText: 已激活双倍奖励，不可重复激活", game.Show());
        Assert.DoesNotContain("[GetDoubleRewardPage]", game.Show());
        Pass(game);
        Assert.Equal(4, (int)game.Get("UserInfo", "DoubleRound"));
        // A level pays at least 100 diamonds, so a doubled one gives at least 200 and an even
        // count.
        Assert.True(Diamonds(game) >= 200 && Diamonds(game) % 2 == 0);
    }
}
