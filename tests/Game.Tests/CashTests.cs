/*
 * Covers the money side: withdrawal and its history on CNYPage, the prize wheel, the bullet chat,
 * the feedback form and the two policy links. It uses the same harness as the other tests: taps go
 * through Run, time moves with Wait or Until, and results are read from the Show text or from
 * UserInfo fields. Tip waits a quarter second before reading, because a tip shows shortly after
 * the tap that causes it. Links swaps Console.Out for a moment to collect the OpenURL lines that
 * the link buttons print.
 */
using System.Text.RegularExpressions;

/// <summary>Withdrawal and its history, the prize wheel, the bullet chat, feedback and the links.</summary>
public class CashTests
{
    static string Tip(Game game)
    {
        // The wait also moves game time on, so each call to Tip takes 0.25 s of the test's
        // timeline.
        game.Wait(0.25f);
        return Regex.Match(game.Show(), "TipsPage/ShowText: (.*)").Groups[1].Value;
    }

    /// <summary>
    /// \S* rather than \S+ lets an empty field come back as "" instead of failing to match.
    /// </summary>
    static string Value(Game game, string name) => Regex.Match(game.Show(), name + "=(\\S*)").Groups[1].Value;

    /// <summary>
    /// Counts winner lines of the form "恭喜ID: x 提现 n 元". Each on-screen bullet adds one.
    /// </summary>
    static int Bullets(Game game) => Regex.Matches(game.Show(), @"ContentText: 恭喜ID: \w+ 提现 \d+ 元").Count;

    /// <summary>
    /// A non-null WXOpenid in UserInfo is taken as the sign that WeChat is bound.
    /// </summary>
    static bool WeChat(Game game) => game.Get("UserInfo", "WXOpenid") != null;

    static void Pass(Game game)
    {
        game.AnswerRight();
        Assert.True(game.Until(() => game.Show().Contains("[NextLevelPage]")));
        game.Wait(3.5f);
        game.Run("tap NextLevelPage.NextLevel_Btn_Fun");
        game.Wait(0.5f);
    }

    [Fact]
    public void WithdrawalChecksBalanceBindsWeChatPaysAndListsHistory()
    {
        using var game = Game.Started();
        game.Run("tap BottomCtrl.MyClick");
        // The sixth vessel item, index 5, appearing shows the amount list has been built.
        Assert.True(game.Until(() => game.Show().Contains("CNYVesselItemCollection[5]")));
        // The player ID must show as exactly eight lowercase hex digits.
        Assert.Matches(@"Text_ID: [0-9a-f]{8}\n", game.Show());
        game.Run("tap CNYPage.ToCNYList_Btn_Fun");
        // The history list cannot open before WeChat is bound.
        Assert.Equal("请先绑定微信", Tip(game));
        game.Wait(2.1f);
        game.Run("tap CNYPage.CNYVesselItemCollection[2].Click");
        Assert.Contains("TipText: 提现条件：余额满足500元", game.Show());
        game.Run("tap CNYPage.ToCNY_Btn_Fun");
        Assert.Equal("金币数量未达到提现要求！", Tip(game));
        game.Run("tap BottomCtrl.SongClick");
        while ((long)game.Get("UserInfo", "DiamondCnt") < 3000) Pass(game);
        game.Wait(2.1f);
        long left = (long)game.Get("UserInfo", "DiamondCnt") - 3000;
        game.Run("tap BottomCtrl.MyClick");
        // With enough diamonds, the first tap starts WeChat binding. Until waits for the openid,
        // and only the second tap pays.
        game.Run("tap CNYPage.ToCNY_Btn_Fun");
        Assert.True(game.Until(() => WeChat(game)));
        game.Run("tap CNYPage.ToCNY_Btn_Fun");
        Assert.True(game.Until(() => Tip(game) == "提现成功，请在微信查看"));
        Assert.Equal(left, game.Get("UserInfo", "DiamondCnt"));
        // left / 100 is integer division on long, then / 100.0 gives yuan: for example left 5432
        // gives 54, which becomes 0.54.
        Assert.Contains("CNYNumber: " + (left / 100 / 100.0), game.Show());
        // After paying, item 0 carries the index image and the flag.
        Assert.Contains("[0] ID=0 RedPackIndex=0 IndexImage=True FlagImage=0 FlagActive=True", game.Show());
        game.Run("tap CNYPage.ToCNYList_Btn_Fun");
        Assert.True(game.Until(() => game.Show().Contains("Number=0.30")));
    }

    [Fact]
    public void WheelDrawTurnsToThePrizeRefusesWhileTurningAndAllowsTwentyADay()
    {
        using var game = Game.Started();
        Pass(game);
        game.Run("tap MainPage.OpenFreePhone");
        // A fresh day allows 20 draws. Phone-shard progress starts at 0/100.
        Assert.Contains("EndRouletteTimes=20 TextProc=0/100", game.Show());
        game.Run("tap RoulettePage.GetBtn");
        // The count drops to 19 as soon as the draw starts, not when the wheel stops.
        Assert.True(game.Until(() => Value(game, "EndRouletteTimes") == "19"));
        game.Run("tap RoulettePage.GetBtn");
        // A tap while the wheel turns is refused, and shard progress stays at 0/100 until the turn
        // ends.
        Assert.Equal("请等待之前的抽奖结束", Tip(game));
        Assert.Equal("0/100", Value(game, "TextProc"));
        game.Wait(3.1f);
        // After the 3.1 s turn ends, progress shows UserInfo.PhoneShard out of 100.
        Assert.Equal(game.Get("UserInfo", "PhoneShard") + "/100", Value(game, "TextProc"));
        // ShowImageIndex 0, 1 or 2 picks the prize kind (phone shard, gold, cash red packet), and
        // the prize text must begin with that kind's name.
        Assert.StartsWith(new[] { "手机碎片", "金币", "现金红包" }[int.Parse(Value(game, "ShowImageIndex"))], Value(game, "GettedContent"));
        dynamic wheel = ((dynamic)game.Get("Scene", "Root")).transform.Find("RoulettePage/child/Roulette");
        for (int left = 18; left >= 0; left--)
        {
            float stopped = wheel.localRotation.eulerAngles.z;
            game.Run("tap RoulettePage.GetBtn");
            Assert.True(game.Until(() => Value(game, "EndRouletteTimes") == left.ToString()));
            game.Wait(0.05f);
            // The next turn starts where the wheel stopped.
            Assert.InRange((wheel.localRotation.eulerAngles.z - stopped + 540) % 360, 150f, 180.5f);
            game.Wait(3.05f);
        }
        game.Run("tap RoulettePage.GetBtn");
        // The 21st draw of the day is refused.
        Assert.Equal("今日抽奖次数用完", Tip(game));
    }

    [Fact]
    public void WinnersCrossEveryTenSecondsAndTheSwitchIsRemembered()
    {
        string data;
        using (var game = Game.Started())
        {
            data = game.Data;
            Assert.True(game.Until(() => Bullets(game) == 1));
            game.Wait(10.2f);
            // 10.2 s after the first bullet a second one is up, so one starts every ten seconds.
            Assert.Equal(2, Bullets(game));
            game.Wait(5.3f);
            game.Run("tap MainPage.BulletChatBtnOnclick");
            game.Wait(0.1f);
            Assert.Equal(0, Bullets(game));
            // Switching off clears the screen, and every pooled bullet item must be marked
            // IsRecovery.
            foreach (dynamic item in ((dynamic)game.Get("Scene", "Root")).transform.Find("BulletChatCtrl").GetComponent(game.Type("BulletChatCtrl")).BulletChatList) Assert.True(item.IsRecovery);
        }
        using var again = Game.Started(data);
        // 11 s is more than the ten-second interval, so an empty screen shows the off switch was
        // saved with the data.
        again.Wait(11);
        Assert.Equal(0, Bullets(again));
        again.Run("tap MainPage.BulletChatBtnOnclick");
        Assert.True(again.Until(() => Bullets(again) == 1));
    }

    [Fact]
    public void FeedbackSendsTextAndIgnoresEmptyText()
    {
        using var game = Game.Started();
        game.Run("tap BottomCtrl.MyClick");
        game.Run("tap CNYPage.FeedBackOnclick");
        dynamic page = game.Get("FeedBackPageCtrl", "Inst");
        Assert.True(page.gameObject.activeSelf);
        game.Run("tap FeedBackPageCtrl.PostOnclick");
        Assert.True(page.gameObject.activeSelf);
        // An empty post keeps the page open and shows no tip. Tip returns "" because the tip line
        // is missing from the text.
        Assert.Equal("", Tip(game));
        // The type command puts the text into the page's InputField before the post.
        game.Run("type FeedBackPageCtrl/InputField 很好玩");
        game.Run("tap FeedBackPageCtrl.PostOnclick");
        Assert.False(page.gameObject.activeSelf);
        Assert.Equal("提交成功，感谢反馈", Tip(game));
    }

    static string Links(Game game, string page)
    {
        var output = Console.Out;
        var links = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(links));
        game.Run($"tap {page}.PrivacyPolicyOnclick");
        game.Run($"tap {page}.UserAgreementOnclick");
        // The original writer is put back, so later output goes to the console again.
        Console.SetOut(output);
        return string.Join(" ", Regex.Matches(links.ToString(), "OpenURL: (.*)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void AgreementAndMyPageOpenPrivacyPolicyAndUserAgreement()
    {
        const string urls = "https://docs.example/resmusic/doc/Privacy.html https://docs.example/resmusic/doc/User.html";
        // A game made with plain new Game() rather than Started still shows the agreement page, so
        // its links can be tested.
        using var game = new Game();
        game.Wait(0.2f);
        Assert.Equal(urls, Links(game, "AgreementPage"));
        game.Run("tap AgreementPage.AgreeOnclick");
        // Agreeing leads on to level 1.
        Assert.True(game.Until(() => game.Show().Contains("LevelText=1")));
        game.Run("tap BottomCtrl.MyClick");
        Assert.Contains("[CNYPage]", game.Show());
        Assert.Equal(urls, Links(game, "CNYPage"));
    }
}
