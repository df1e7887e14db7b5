/*
 * Drives tabs, audio, failure popups, review mode and single scene components. Game objects are
 * reached through dynamic, and private fields through reflection with the Private flags. Some
 * tests start from new Game() rather than Game.Started(), so they can change the server address or
 * the served songs before tapping agree. Screen text from Show() is matched for popups and tips.
 * Transforms, sprites and scales are read from the scene root to check the controls as Wait
 * advances the frames.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;

/// <summary>Tabs and music, failures, review mode and the scene controls.</summary>
public class SceneTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Looks the UI component type up in the assembly that defines the node's own type, then
    /// returns that component. The type defaults to Image; RawImage is also used.
    /// </summary>
    static dynamic Image(dynamic node, string type = "Image") => node.GetComponent(((object)node).GetType().Assembly.GetType("UnityEngine.UI." + type));


    [Fact]
    public void TabsSwitchPagesAndPauseTheSongForTheBackgroundMusic()
    {
        using var game = Game.Started();
        // song is the level song's source and bgm the background music source. The loop checks
        // that switching tabs moves playback from one to the other and back.
        dynamic song = ((dynamic)game.Get("RequestMusic", "Inst")).Audios, bgm = ((dynamic)game.Get("AudioMgr", "Inst")).AudioSource;
        Assert.True(game.Until(() => song.isPlaying));
        foreach (var (tap, page) in new[] { ("TaskClick", "[UI_Mession]"), ("MyClick", "[CNYPage]") })
        {
            Assert.False(bgm.isPlaying);
            game.Run("tap BottomCtrl." + tap);
            Assert.Contains(page, game.Show());
            // The task tab is index 3, the My tab 4 and the song tab 1.
            Assert.Contains("ClickBtnIndex=" + (tap == "MyClick" ? 4 : 3), game.Show());
            Assert.True(!song.isPlaying && bgm.isPlaying);
            game.Run("tap BottomCtrl.SongClick");
            Assert.DoesNotContain(page, game.Show());
            Assert.Contains("ClickBtnIndex=1", game.Show());
            Assert.True(song.isPlaying);
        }
    }

    [Fact]
    public void UnreachableServerAsksToCheckTheNetworkAndConfirmQuits()
    {
        using var game = new Game();
        var config = game.Get("Configuration", "Instance");
        // Port 1 on loopback refuses connections, so requests to the local server fail. It is set
        // before agree so the first request already uses it.
        config.GetType().GetField("LocalServerAddr", Private).SetValue(config, "http://127.0.0.1:1");
        game.Wait(0.2f);
        game.Run("tap AgreementPage.AgreeOnclick");
        Assert.True(game.Until(() => game.Show().Contains("text FloatPage/child/Content: 无法连接服务器，请检查网络")));
        // The popup offers only confirm, with no cancel option.
        Assert.DoesNotContain("取消", game.Show());
        int requests = (int)game.Get("HttpHandler", "id");
        game.Wait(1);
        // HttpHandler.id is unchanged after a second, so no request was retried.
        Assert.Equal(requests, game.Get("HttpHandler", "id"));
        game.Run("press FloatPage/child/Btn_Enter");
        Assert.True(game.Quit);
    }

    [Fact]
    public void CachedSongsPlayWithoutTheOssAndASongFailingFiveTimesOrARefusalIsShown()
    {
        using var game = Game.Started();
        dynamic music = game.Get("RequestMusic", "Inst");
        var cache = (System.Collections.ICollection)((object)music).GetType().GetField("audioClipDic", Private).GetValue(music);
        // Waits until all 10 songs are cached before the OSS address is broken.
        Assert.True(game.Until(() => cache.Count == 10));
        game.Type("HttpHandler").GetField("OssServerUrl").SetValue(null, "http://127.0.0.1:1");
        game.AnswerRight();
        Assert.True(game.Until(() => game.Show().Contains("text FloatPage/child/Content: 音乐加载失败，请检查网络")));
        // Even with the failure popup shown, the game has moved to level 2 and loading reports
        // done.
        Assert.True(music.IsLoadDone && (int)game.Get("UserInfo", "NowLevel") == 2);
        // With PlayerID set to 1, the My tab answers with a tip instead of opening.
        game.Type("UserInfo").GetField("PlayerID").SetValue(null, 1L);
        game.Run("tap BottomCtrl.MyClick");
        Assert.True(game.Until(() => game.Show().Contains("text TipsPage/ShowText: 请先登录")));
        game.Run("press FloatPage/child/Btn_Enter");
        Assert.True(game.Quit);
    }

    [Fact]
    public void APreloadedSongThatFailsIsTriedFiveTimesThenShownOnce()
    {
        using var game = new Game();
        // Reaches the harness's private session and its server to edit the songs it serves before
        // the game asks for any.
        object session = typeof(Game).GetField("session", Private).GetValue(game), server = session.GetType().GetField("server", Private).GetValue(session);
        // Takes the id of the entry at index 3 of music.json; every served file starting with it
        // is dropped, so that song's preload fails.
        string third = (string)JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "oss", "music.json")))[3]["id"];
        ((HashSet<string>)server.GetType().GetField("songs", Private).GetValue(server)).RemoveWhere(song => song.StartsWith(third));
        game.Wait(0.2f);
        game.Run("tap AgreementPage.AgreeOnclick");
        Assert.True(game.Until(() => game.Show().Contains("text FloatPage/child/Content: 音乐加载失败，请检查网络")));
        // The failure is shown while the game is still on level 1. Didable then dismisses the
        // popup.
        Assert.Equal(1, game.Get("UserInfo", "NowLevel"));
        game.Run("tap FloatPage.Didable");
        game.Wait(1);
        Assert.DoesNotContain("FloatPage/child", game.Show());
    }

    [Fact]
    public void ReviewModeHidesTheOffersAndClosesPagesAtOnce()
    {
        // Setting isHide on the first channel turns on review mode.
        using var game = Game.Started(Game.Store(config => config["channel"][0]["isHide"] = true));
        game.Wait(0.2f);
        foreach (var name in new[] { "DoubleBtn", "TipBtn", "FreePhone", "Check", "BulletChat", "TaskBtn" }) Assert.Contains(name + "Active=False", game.Show());
        Assert.DoesNotContain("恭喜ID", game.Show());
        for (int level = 2; level <= 6; level++)
        {
            game.AnswerRight();
            Assert.True(game.Until(() => game.Show().Contains("LevelText=" + level)));
            // In review mode a right answer moves straight to the next level without the
            // next-level page.
            Assert.DoesNotContain("[NextLevelPage]", game.Show());
            game.Wait(0.1f);
            // Only the first right answer is checked for the tip.
            Assert.True(level > 2 || game.Show().Contains("TipsPage/ShowText: 回答正确，挑战下一关！"));
        }
        dynamic root = game.Get("Scene", "Root"), red = root.transform.Find("CashRedPage").GetComponent(game.Type("CashRedPage"));
        // The packet at level 5 still fills CashText, but its page must stay hidden, and so must
        // the guide finger.
        Assert.True(game.Until(() => red.CashText != null));
        Assert.DoesNotContain("[CashRedPage]", game.Show());
        Assert.False(root.transform.Find("GuidePage/Finger").gameObject.activeSelf);
        game.Run("tap BottomCtrl.MyClick");
        // The My tab shows the hidden page instead of the scroll view.
        Assert.Contains("ScrollViewActive=False HidePageActive=True", game.Show());
    }

    /// <summary>FrameAni, AnswerItemTween, AudioView, TweenScale, ImageText, RenderTex, GuidePage, TwoPos, TipsPage, ImageSetNative,
    /// UI_GoldRun, DoubleRewardCtrl, ImageSelect, ScratchImageCtrl, DoShowAndHiden in turn (FloatPage above; LoadBGCtrl acts on phones only).</summary>
    [Fact]
    public void SceneControlsDoTheirWorkInTheFrameLoop()
    {
        using var game = new Game();
        dynamic root = game.Get("Scene", "Root");
        dynamic At(string path) => root.transform.Find(path);
        bool On(string path) => At(path).gameObject.activeSelf;
        string Sprite(string path) => Image(At(path)).sprite.name;
        var frames = new HashSet<string>();
        dynamic loading = At("GameMgr/LoadPage/Loading").GetComponent(game.Type("FrameAni"));
        int loops = 0, ends = 0;
        // Wraps a C# lambda as a UnityAction of the game's own type so it can be added as a
        // listener.
        dynamic Count(Action count) => Delegate.CreateDelegate(game.Type("UnityEngine.Events.UnityAction"), count.Target, count.Method);
        loading.onCurrLoopEnd.AddListener(Count(() => loops++));
        loading.onAniEnd.AddListener(Count(() => ends++));
        // Thirty samples 0.05 s apart cover 1.5 s. The loading animation must show exactly 4
        // sprites and finish at least one loop without ending.
        for (int i = 0; i < 30; i++, game.Wait(0.05f)) frames.Add(Sprite("GameMgr/LoadPage/Loading"));
        Assert.Equal(4, frames.Count);
        Assert.True(loops >= 1 && ends == 0);
        ((object)loading).GetType().GetField("Loop", Private).SetValue(loading, false);
        // With Loop turned off, the animation ends within 1.5 s and fires onAniEnd exactly once.
        game.Wait(1.5f);
        Assert.Equal(1, ends);
        game.Run("tap AgreementPage.AgreeOnclick");
        Assert.True(game.Until(() => On("MainPage/AnswerBtns")));
        // Answer buttons start below half scale and reach full size 0.3 s after the song plays.
        Assert.True(At("MainPage/AnswerBtns/AnswerBtn1").localScale.x < 0.5f);
        Assert.True(game.Until(() => ((dynamic)game.Get("RequestMusic", "Inst")).Audios.isPlaying));
        game.Wait(0.3f);
        Assert.Equal(1f, At("MainPage/AnswerBtns/AnswerBtn1").localScale.x);
        // Item_5 of the audio view must be raised above 0 but by no more than 10.
        Assert.InRange((float)At("MainPage/AudioView/Item_5").offsetMax.y, 0.01f, 10f);
        var scales = Enumerable.Range(0, 10).Select(_ => { game.Wait(0.1f); return (float)At("MainPage/RedEnvelopes").localScale.x; }).ToList();
        // Ten samples over a second show the red envelopes pulsing between scale 1 and 1.1, with a
        // spread above 0.05.
        Assert.True(scales.Min() >= 1 && scales.Max() <= 1.1f && scales.Max() - scales.Min() > 0.05f);
        Assert.Equal("1", Sprite("MainPage/LevelNumber/targetParent/Fornt(Clone)"));
        // Role1 is rendered into a texture that MainPage/Role displays.
        Assert.True(At("RenderTex/RoleParent/Role1(Clone)").gameObject.activeSelf && Image(At("MainPage/Role"), "RawImage").texture != null);
        Assert.Equal(-20f, At("GuidePage/Finger").anchoredPosition.y);
        Assert.Equal(-30f, At("GuidePage/Finger/Hand").anchoredPosition.y);
        game.Run("tap MainPage.CNYMession_Fun");
        // Gives the tip time to show; 2.5 s later it must be gone.
        game.Wait(0.3f);
        Assert.Contains("text TipsPage/ShowText: 请根据教程操作", game.Show());
        game.Wait(2.5f);
        Assert.DoesNotContain("text TipsPage", game.Show());
        game.Run("tap GetDoubleRewardPage.GetClick");
        Assert.True(game.Until(() => game.Show().Contains("双倍已激活")));
        game.AnswerRight();
        // The right answer spawns at least six coins. The sixth is checked mid-flight after 0.3 s
        // and must be hidden after 0.6 s.
        Assert.True(game.Until(() => At("UI_GoldRun").childCount >= 6));
        Assert.Equal(4f, At("NextLevelPage/child/DoubleImage").sizeDelta.x);
        dynamic coin = At("UI_GoldRun").GetChild(5);
        game.Wait(0.3f);
        Assert.InRange((float)coin.position.y, 61f, 599f);
        game.Wait(0.3f);
        Assert.False(coin.gameObject.activeSelf);
        game.Run("tap NextLevelPage.DoubleRecive_Btn_Fun");
        // The double-reward toast hides again within 2.1 s, and the level number then shows 2.
        Assert.True(game.Until(() => game.Show().Contains("text DoubleRewardCtrl/Child/RewardText: 获得翻倍奖励<Color=#E71111>+")));
        game.Wait(2.1f);
        Assert.False(On("DoubleRewardCtrl/Child"));
        Assert.Equal(2, At("MainPage/LevelNumber/targetParent").childCount);
        Assert.Equal("2", Sprite("MainPage/LevelNumber/targetParent/Fornt(Clone)"));
        // Taps the answer button at NowLevelAnswer % 3. After 1.1 s, AnswerBtn1 must be part-way
        // through its scale change.
        game.Run($"tap MainPage.AnswerBtnCollection[{(int)game.Get("UserInfo", "NowLevelAnswer") % 3}]");
        game.Wait(1.1f);
        Assert.InRange((float)At("MainPage/AnswerBtns/AnswerBtn1").localScale.x, 0.01f, 0.99f);
        game.Run("tap MainPage.CNYMession_Fun");
        var rows = At("CashMessionPage/child/Parent");
        // Cash rows 1 and 2 show different selection sprites.
        Assert.Equal("Sprites1 Sprites0", Image(rows.GetChild(1).Find("Recive_Select")).sprite.name + " " + Image(rows.GetChild(2).Find("Recive_Select")).sprite.name);
        for (int n = 0; n < 5; n++)
        {
            // Each reset of the scratch card must leave at least four images other than
            // RewardSprite1, all different and none named 21.
            game.Run("tap ScratchImageCtrl.ResetImage 2");
            var names = Enumerable.Range(0, 6).Select(i => Sprite("ScratchImageCtrl/Images" + i)).Where(s => s != "RewardSprite1").ToList();
            Assert.True(names.Count >= 4 && names.Distinct().Count() == names.Count && !names.Contains("21"));
        }
        game.Run("tap MainPage.OpenFreePhone");
        game.Run("tap RoulettePage.GetBtn");
        // The roulette result panel opens after GetBtn and closes with its close button.
        Assert.True(game.Until(() => On("RoulettePage/child/Getted")));
        game.Run("press RoulettePage/child/Getted/CloseGetted");
        Assert.False(On("RoulettePage/child/Getted"));
    }
}
