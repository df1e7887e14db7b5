/// <summary>Daily sign-in, daily missions (task tab, RewardJewelPage, red point) and cash missions.</summary>
public class MissionTests
{
    /// <summary>
    /// Path prefix of the first cash-mission row under CashMessionPage/child/Parent. Tests append
    /// "Title: " to read its progress and "Btn_Recive" to press its claim button.
    /// </summary>
    const string Row0 = "CashMessionPage/child/Parent/Template(Clone)(Clone)/";

    /// <summary>
    /// Wins n levels in a row and leaves the game on the nth next-level page. The first pass needs
    /// no tap because a started game is already inside a level. Every later pass first taps the
    /// next button on the page the previous win opened. Each win waits for NextLevelActive=True, so
    /// the next tap is sent only once that button is on.
    /// </summary>
    static void Win(Game g, int n)
    {
        for (int i = 0; i < n; i++)
        {
            if (i > 0) g.Run("tap NextLevelPage.NextLevel_Btn_Fun");
            g.AnswerRight();
            Assert.True(g.Until(() => g.Show().Contains("NextLevelActive=True")));
        }
    }

    [Fact]
    public void SignInShowsFromTheSecondStartAndNotAgainThatDay()
    {
        // Holds the first game's Data for the later games to start from. The third start must not
        // show the sign-in page after the claim made in the second, so sign-in state is kept
        // through this data.
        string data;
        using (var first = Game.Started())
        {
            data = first.Data;
            Assert.DoesNotContain("[SignPage]", first.Show());
        }
        using (var g = Game.Started(data))
        {
            Assert.Contains("SignCollection[0] DayText=第一天 RewardText=0.1元 BgImage=2 GetIndex=0", g.Show());
            Assert.Contains("SignCollection[6] DayText=第七天 RewardText=0.5元 BgImage=0 GetIndex=0", g.Show());
            // Argument 0 is the single claim. It pays 1000 diamonds and shows 0.1元, so 10000
            // diamonds make one 元.
            g.Run("tap SignPage.ReceiveReward 0");
            Assert.True(g.Until(() => g.Show().Contains("DiamondCount=1000")));
            Assert.DoesNotContain("[SignPage]", g.Show());
        }
        using (var g = Game.Started(data)) Assert.DoesNotContain("[SignPage]", g.Show());
    }

    [Fact]
    public void DoubleSignPaysTwiceThroughTheAd()
    {
        string data;
        using (var first = Game.Started()) data = first.Data;
        using var g = Game.Started(data);
        // Argument 1 goes through the ad and pays 2000, twice the single claim. The toast shows
        // this as +0.2元.
        g.Run("tap SignPage.ReceiveReward 1");
        Assert.True(g.Until(() => g.Show().Contains("DiamondCount=2000")));
        Assert.Contains("获得翻倍奖励<Color=#E71111>+0.2</Color>元", g.Show());
    }

    [Fact]
    public void DailyMissionClaimShowsRewardPageClosableAfterCountdown()
    {
        using var g = Game.Started();
        Win(g, 3);
        // Three wins complete only the first mission, whose goal is 3, so the task tab's red point
        // counts 1.
        Assert.Contains("RedPointText=1 RedPointActive=True", g.Show());
        long before = (long)g.Get("UserInfo", "DiamondCnt");
        g.Run("tap BottomCtrl.TaskClick");
        string screen = g.Show();
        Assert.Contains("[0] ID=1 Title=累计通过<color=#DF584C>3</color>关 TextProces=3/3", screen);
        Assert.Contains("[1] ID=2 Title=累计通过<color=#DF584C>10</color>关 TextProces=3/10", screen);
        Assert.Contains("RewardCnt=0.08元 PorgressText= RewardBtnImage=1 RewardBtnInteractable=False", screen);
        // Mission 1 pays 300 diamonds, shown as 0.03 at 10000 per 元. Once claimed, the red point
        // goes off and the mission moves to row 4 with a plain title.
        g.Run("tap DayMession.DayMessionCollection[0].RewardOnclick");
        Assert.True(g.Until(() => g.Show().Contains("[RewardJewelPage]")));
        screen = g.Show();
        Assert.Contains("GetNumberText: 0.03", screen);
        Assert.Contains("CountDownText: 3s", screen);
        Assert.Contains("RedPointActive=False", screen);
        Assert.Contains("[4] ID=1 Title=累计通过3关", screen);
        Assert.Equal(before + 300, g.Get("UserInfo", "DiamondCnt"));
        // The close button is tapped only after the 3-second countdown has run out.
        g.Wait(3.1f);
        Assert.DoesNotContain("CountDownText", g.Show());
        g.Run("tap RewardJewelPage.CloseBtn_Fun");
        Assert.DoesNotContain("[RewardJewelPage]", g.Show());
    }

    [Fact]
    public void DailyMissionDoubleClaimsAgain()
    {
        using var g = Game.Started();
        Win(g, 3);
        long before = (long)g.Get("UserInfo", "DiamondCnt");
        g.Run("tap BottomCtrl.TaskClick");
        g.Run("tap DayMession.DayMessionCollection[0].RewardOnclick");
        Assert.True(g.Until(() => g.Show().Contains("[RewardJewelPage]")));
        // The double button closes the page at once. The ad pays the 300 again later, so the count
        // reaches before + 600 only after a wait, which is why Until is used.
        g.Run("tap RewardJewelPage.DoubleClick");
        Assert.DoesNotContain("[RewardJewelPage]", g.Show());
        Assert.Contains("获得翻倍奖励<Color=#E71111>+0.03</Color>元", g.Show());
        Assert.True(g.Until(() => (long)g.Get("UserInfo", "DiamondCnt") == before + 600));
    }

    [Fact]
    public void CashMissionBindsWeChatThenClaimsOnce()
    {
        using var g = Game.Started();
        Win(g, 5);
        // Setting PlayerLevel to 4 puts the first cash mission at 4/2, past its goal of 2.
        g.Type("UserInfo").GetField("PlayerLevel").SetValue(null, 4);
        g.Run("tap BottomCtrl.TaskClick");
        g.Run("press UI_Mession/child/Btn_CashMession");
        Assert.Contains(Row0 + "Title: 4/2", g.Show());
        float pressed = (float)g.Get("UnityEngine.Time", "time");
        // The first press only binds WXOpenid. The claim comes from a second press timed 1.3
        // seconds after the first.
        g.Run("press " + Row0 + "Btn_Recive");
        Assert.True(g.Until(() => g.Get("UserInfo", "WXOpenid") != null));
        g.Wait(pressed + 1.3f - (float)g.Get("UnityEngine.Time", "time"));
        g.Run("press " + Row0 + "Btn_Recive");
        dynamic rows = ((dynamic)g.Get("Scene", "Root")).transform.Find("CashMessionPage/child/Parent");
        // Invokes the third row's button directly. ReceivedCashIds must hold only 1 afterwards, so
        // neither this call nor the second press adds another claim.
        rows.GetChild(2).Find("Btn_Recive").GetComponent(g.Type("UnityEngine.UI.Button")).onClick.Invoke();
        Assert.True(g.Until(() => g.Show().Contains("领取成功，稍后请去微信查看")));
        Assert.Equal(new[] { 1 }, (List<int>)g.Get("UserInfo", "ReceivedCashIds"));
        Assert.Contains("CashMessionCount=1", g.Show());
        // Waits out the success tip so that any new tip would be visible; a repeated press on the
        // claimed row must show none.
        g.Wait(2.5f);
        g.Run("press " + Row0 + "Btn_Recive");
        Assert.DoesNotContain("TipsPage/ShowText", g.Show());
    }

    [Fact]
    public void CashMissionBeforeItsGoalDoesNothing()
    {
        using var g = Game.Started();
        g.Run("tap BottomCtrl.TaskClick");
        g.Run("press UI_Mession/child/Btn_CashMession");
        string screen = g.Show();
        // A new game is on level 1 of the first goal's 2, and only one row shows a Title line.
        Assert.Contains(Row0 + "Title: 1/2", screen);
        Assert.Single(screen.Split('\n'), l => l.Contains("/Title: "));
        g.Run("press " + Row0 + "Btn_Recive");
        g.Wait(1);
        Assert.DoesNotContain("TipsPage/ShowText", g.Show());
    }
}
