/// <summary>Start and load.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartAsksAgreementThenLoadsMainPageAndSecondStartSkipsIt()
    {
        string data;
        using (var game = new Game())
        {
            // Data is read right away, so the second start reuses the same store and must skip the
            // agreement.
            data = game.Data;
            game.Wait(0.5f);
            Assert.Contains("[AgreementPage]", game.Show());
            // PlayerID stays -1 until the agreement is accepted.
            Assert.Equal(-1L, game.Get("UserInfo", "PlayerID"));
            game.Run("tap AgreementPage.AgreeOnclick");
            Assert.True(game.Until(() => game.Show().Contains("LevelText=1")));
            string screen = game.Show();
            // Loading ends with the GameMgr loader gone, five lives and no money.
            Assert.DoesNotContain("[GameMgr]", screen);
            Assert.Contains("BloodNum=5", screen);
            Assert.Contains("MoneyCount=0元", screen);
            Assert.Contains("AnswerBtnCollection[2]", screen);
            dynamic manager = game.Get("GameMgr", "Inst"), music = game.Get("RequestMusic", "Inst");
            // The load text must read 100 %, with or without a space.
            Assert.Matches(@"^100 ?%$", (string)manager.LoadText.text);
            Assert.True(game.Until(() => music.IsLoadDone));
        }
        using (var again = new Game(data))
        {
            again.Wait(0.5f);
            Assert.DoesNotContain("[AgreementPage]", again.Show());
            Assert.True(again.Until(() => again.Show().Contains("LevelText=1")));
        }
    }

    [Fact]
    public void RefusingTheAgreementQuits()
    {
        using var game = new Game();
        game.Wait(0.2f);
        game.Run("tap AgreementPage.RefuseOnclick");
        // Refusing quits at once, with no further wait.
        Assert.True(game.Quit);
    }
}
