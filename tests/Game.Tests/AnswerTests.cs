/*
 * Checks answering a level through a Game harness: each test starts a game, sends tap commands
 * with Run, moves time on with Wait or polls with Until, then checks the screen text that Show
 * returns or fields read with Get. Small helpers cut that text up into the tip line or one answer
 * row, or fetch a singleton through its Inst member. Answer reads the right button from UserInfo
 * as a one-based number, so every button or row index is Answer minus one. Pass answers right,
 * waits for the next-level page and taps through to the next level.
 */
using System.Text.RegularExpressions;

/// <summary>Answering a level, lives, removing a wrong answer and the decoy avatars.</summary>
public class AnswerTests
{
    static int Answer(Game game) => (int)game.Get("UserInfo", "NowLevelAnswer");

    /// <summary>
    /// When no tip line is in the text the failed Match yields an empty group, so this returns ""
    /// rather than null.
    /// </summary>
    static string Tip(Game game) => Regex.Match(game.Show(), "TipsPage/ShowText: (.*)").Groups[1].Value;

    /// <summary>
    /// Returns the rest of the line after AnswerBtnCollection[i], which holds that button's fields
    /// such as AnswerText and WrongActive.
    /// </summary>
    static string Row(Game game, int i) => Regex.Match(game.Show(), $@"AnswerBtnCollection\[{i}\](.*)").Groups[1].Value;

    static dynamic Inst(Game game, string type) => game.Get(type, "Inst");

    /// <summary>
    /// The test fails here if the text never shows up within the time Until allows.
    /// </summary>
    static void See(Game game, string text) => Assert.True(game.Until(() => game.Show().Contains(text)));

    static void Pass(Game game)
    {
        game.AnswerRight();
        See(game, "NextLevelActive=True");
        game.Run("tap NextLevelPage.NextLevel_Btn_Fun");
        game.Wait(0.5f);
    }

    [Fact]
    public void LevelOneGuidesAndARightAnswerSettlesASecondLater()
    {
        using var game = Game.Started();
        See(game, "AnswerBtnActive=True");
        dynamic finger = Inst(game, "GuidePage").Finger;
        Assert.True(finger.gameObject.activeSelf);
        // The guide finger's y follows the right button: for answer 2 it must be at -275. The rows
        // are 255 apart.
        Assert.Equal(new[] { -20f, -275f, -530f }[Answer(game) - 1], (float)finger.anchoredPosition.y);
        // Tapping the task button while the guide is running only gives the tip asking the player
        // to follow the tutorial.
        game.Run("tap MainPage.CNYMession_Fun");
        game.Wait(0.1f);
        Assert.Equal("请根据教程操作", Tip(game));
        game.Wait(2.2f);
        game.AnswerRight();
        // The clip is checked right after the answer, so it must start at once, before the answer
        // settles.
        Assert.Equal("AudioClips1", Inst(game, "AudioMgr").AudioSource.clip.name);
        game.Run("tap MainPage.CNYMession_Fun");
        // 0.9 s is still short of the second the answer takes to settle, so the tip now asks the
        // player to wait for the result. The finger is already hidden by then.
        game.Wait(0.9f);
        Assert.Equal("请等待答案结算", Tip(game));
        Assert.False(finger.gameObject.activeSelf);
        See(game, "[NextLevelPage]");
        string screen = game.Show();
        Assert.True((long)game.Get("UserInfo", "DiamondCnt") > 0);
        // The trailing space makes the match take the whole number, so a longer count with the
        // same leading digits cannot pass.
        Assert.Contains($"DiamondCount={game.Get("UserInfo", "DiamondCnt")} ", screen);
        // The gold text must be the MoneyCount value with a plus sign in front.
        Assert.Contains("GoldText=+" + Regex.Match(screen, "MoneyCount=(\\S+)").Groups[1].Value, screen);
        Assert.Equal(2, game.Get("UserInfo", "NowLevel"));
    }

    [Fact]
    public void WrongAnswersCostLivesThenTheRefillAdAndCountdownAddThem()
    {
        using var game = Game.Started();
        // lives is the count expected after each miss. Five misses take it from 4 down to 0, so
        // the game starts with 5.
        for (int lives = 4; lives >= 0; lives--)
        {
            int right = Answer(game);
            string text = Regex.Match(Row(game, right - 1), "AnswerText=(\\S+)").Groups[1].Value;
            // right % 3 is never the right zero-based button right - 1: right 1 taps 1, right 2
            // taps 2, right 3 taps 0.
            game.Run($"tap MainPage.AnswerBtnCollection[{right % 3}]");
            game.Wait(1.1f);
            if (lives == 4) Assert.Equal("回答错误，生命-1", Tip(game));
            Assert.Contains($"BloodNum={lives} ", game.Show());
            // Answer is read again, and the text saved before the miss must still be on the right
            // row, so a miss keeps the same question.
            Assert.Contains("AnswerText=" + text + " ", Row(game, Answer(game) - 1));
        }
        // Five waits of 1.1 s have passed, so the refill countdown, which started near 5:00, must
        // read 4:50 to 4:59.
        Assert.Matches("AddBloodTime=4:5\\d ", game.Show());
        game.Run("tap MainPage.AnswerBtnCollection[0]");
        game.Wait(1.1f);
        // With no lives left, a tap answers nothing. It opens the add-HP tip instead.
        Assert.Contains("BloodNum=0 CountNum= AddHpTipActive=True", game.Show());
        game.Run("tap MainPage.AddHpTipSeeAdOnclick");
        // The ad adds three lives at once (0 to 3) and closes the tip.
        Assert.Contains("BloodNum=3 CountNum= AddHpTipActive=False", game.Show());
        // 296 s, with the time already spent, runs out the first countdown: one life is added (3
        // to 4) and a fresh countdown starts.
        game.Wait(296);
        Assert.Contains("BloodNum=4 ", game.Show());
        Assert.Matches("AddBloodTime=4:5\\d ", game.Show());
        game.Run("tap MainPage.AddHpTipSeeAdOnclick");
        // From 4, the ad gives only 5, not 7, so lives are capped at 5. At the cap the countdown
        // text is empty.
        Assert.Contains("AddBloodTime= BloodNum=5 ", game.Show());
    }

    [Fact]
    public void RemoveWrongGreysOneOncePerLevelKeepsUsesAndRefillsByAd()
    {
        string data;
        using (var game = Game.Started())
        {
            // The data folder is kept so a second game can start from what this one saved.
            data = game.Data;
            for (int uses = 2; uses >= 0; uses--)
            {
                game.Run("tap MainPage.RemoveWrongOnclick");
                Assert.Contains($"OpportCnt={uses}", game.Show());
                // Splitting on the greyed pattern gives one more piece than it has matches, so
                // this asserts exactly one greyed button.
                Assert.Equal(1, game.Show().Split("WrongActive=True BtnInteractabele=False").Length - 1);
                // The greyed button is never the right answer.
                Assert.Contains("WrongActive=False BtnInteractabele=True", Row(game, Answer(game) - 1));
                if (uses == 2)
                {
                    game.Run("tap MainPage.RemoveWrongOnclick");
                    game.Wait(0.1f);
                    Assert.Equal("一局只能使用一次", Tip(game));
                }
                // Remove-wrong can be used once per level, so the next use needs a new level.
                Pass(game);
            }
        }
        using (var again = Game.Started(data))
        {
            Assert.Contains("OpportCnt=0", again.Show());
            again.Run("tap MainPage.RemoveWrongOnclick");
            // With no uses left, a single tap restores uses and greys a button, leaving 2.
            Assert.Contains("OpportCnt=2", again.Show());
            Assert.Contains("WrongActive=True BtnInteractabele=False", again.Show());
        }
    }

    [Fact]
    public void DecoysGatherBesideTheAnswersJumpAndHideAfterIt()
    {
        using var game = Game.Started();
        dynamic decoys = Inst(game, "RandomAvatarMgr").randomAvatarCollection;
        for (int level = 1; level <= 2; level++)
        {
            See(game, "AnswerBtnActive=True");
            game.Wait(level == 1 ? 0.8f : 3f);
            int shown = 0, right = 0;
            foreach (dynamic item in decoys)
            {
                if (!item.gameObject.activeSelf) continue;
                shown++;
                // SelectBtn is a zero-based button index, so it is compared with Answer - 1.
                if (item.SelectBtn == Answer(game) - 1) right++;
                // A decoy sits on its button's row (y 80, -175, -430, 255 apart) and 150 to 210
                // units to either side of it.
                Assert.Equal(new[] { 80f, -175f, -430f }[item.SelectBtn], (float)item.Rtf.anchoredPosition.y);
                Assert.InRange(Math.Abs((float)item.Rtf.anchoredPosition.x), 150f, 210f);
            }
            Assert.InRange(shown, 3, 5);
            // On level 1 at least half of the shown decoys, rounded up, must sit by the right
            // answer: 3 shown needs 2, 5 shown needs 3.
            Assert.True(level > 1 || right >= (shown + 1) / 2);
            game.AnswerRight();
            game.Wait(1.1f);
            foreach (dynamic item in decoys) Assert.False(item.gameObject.activeSelf);
            See(game, "NextLevelActive=True");
            game.Run("tap NextLevelPage.NextLevel_Btn_Fun");
        }
    }
}
