/*
 * Drives the main answer screen of a level-based quiz: it loads three answer texts per level,
 * takes one selection, settles it against UserInfo.NowLevelAnswer after a one-second pause and
 * reports the result to the server. Nothing starts until the MSG_DataInitOver message calls Init,
 * which subscribes to answer selection and level-start messages and fills in blood, diamonds,
 * red-envelope progress and the hit-point regeneration timer. Game state lives in the shared
 * UserInfo and ConfigInfo statics. The isAllowEnterUerInfo flag (0 free, 1 during the first-level
 * guide, 2 while an answer settles) gates the buttons that open other pages.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;

public class MainPage : UIRoot<MainPage>
{
    /// <summary>
    /// Its texture is replaced by SetPlayerAvatar whenever MSG_LoadUserAvatarComplete is broadcast.
    /// </summary>
    [BindChild("ChildBtns/UersInfo/playerAvatar")]
    public RawImage PlayerAvatar;

    /// <summary>
    /// Read by UserInfoOnclick, CNYMession_Fun and OpenFreePhone. WaitFrame sets it to 1 on level
    /// 1, SelectAnswer sets it to 2, and the settlement callback returns it to 0. Any value other
    /// than 1 or 2 lets those pages open.
    /// </summary>
    public int isAllowEnterUerInfo = 0;

    #region Bining
    /// <summary>
    /// Screen state is held in these UIBinding.Property fields; each public property below only
    /// forwards to GetValue and SetValue.
    /// </summary>
    readonly UIBinding.Property<bool> _privateUersInfoInteractableProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<int> _privateMainBGProperty = new UIBinding.Property<int>();
    readonly UIBinding.Property<bool> _privateBtnSignRedPointProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateTodayMessionActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateTimeExchangeActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateRedEnvelopesActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privatePhoneRedActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateFreePhoneActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateSignBtnActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateTipBtnActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateContioneActiveProperty = new UIBinding.Property<bool>();

    public bool UersInfoInteractable
    {
        get => _privateUersInfoInteractableProperty.GetValue();
        set => _privateUersInfoInteractableProperty.SetValue(value);
    }
    public int MainBG
    {
        get => _privateMainBGProperty.GetValue();
        set => _privateMainBGProperty.SetValue(value);
    }
    public bool BtnSignRedPointActive
    {
        get => _privateBtnSignRedPointProperty.GetValue();
        set => _privateBtnSignRedPointProperty.SetValue(value);
    }
    public bool TodayMessionActive
    {
        get => _privateTodayMessionActiveProperty.GetValue();
        set => _privateTodayMessionActiveProperty.SetValue(value);
    }
    public bool TimeExchangeActive
    {
        get => _privateTimeExchangeActiveProperty.GetValue();
        set => _privateTimeExchangeActiveProperty.SetValue(value);
    }
    public bool RedEnvelopesActive
    {
        get => _privateRedEnvelopesActiveProperty.GetValue();
        set => _privateRedEnvelopesActiveProperty.SetValue(value);
    }
    public bool PhoneRedActive
    {
        get => _privatePhoneRedActiveProperty.GetValue();
        set => _privatePhoneRedActiveProperty.SetValue(value);
    }
    public bool FreePhoneActive
    {
        get => _privateFreePhoneActiveProperty.GetValue();
        set => _privateFreePhoneActiveProperty.SetValue(value);
    }
    public bool SignBtnActive
    {
        get => _privateSignBtnActiveProperty.GetValue();
        set => _privateSignBtnActiveProperty.SetValue(value);
    }
    public bool TipBtnActive
    {
        get => _privateTipBtnActiveProperty.GetValue();
        set => _privateTipBtnActiveProperty.SetValue(value);
    }
    public bool ContioneActive
    {
        get => _privateContioneActiveProperty.GetValue();
        set => _privateContioneActiveProperty.SetValue(value);
    }
    #endregion

    /// <summary>
    /// Registers message listeners before any data arrives. Init itself runs only when
    /// MSG_DataInitOver is broadcast, so the values it fills stay unset until then.
    /// </summary>
    protected override void Awake()
    {
        Messenger.AddListener(UpdateUIKey, UpdateUI);
        Messenger.AddListener(Constant.MSG_DataInitOver, Init);
        Messenger.AddListener(Constant.MSG_LoadUserAvatarComplete, SetPlayerAvatar);
        // The player level text refreshes on MSG_UpdatePlayerLevel as well as once in Init.
        Messenger.AddListener(Constant.MSG_UpdatePlayerLevel, () => { LevelHeadText = UserInfo.PlayerLevel.ToString(); });
        Messenger<int>.AddListener(Constant.MSG_SetDoubleRound, SetDoubleRound);
        SignBtnActive = true;
    }
    #region Bining 2
    readonly UIBinding.Property<string> _privateLevelHeadTextProperty = new UIBinding.Property<string>();
    readonly UIBinding.Property<bool> _privateBulletChatActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<string> _privateDoubleTextProperty = new UIBinding.Property<string>();
    readonly UIBinding.Property<bool> _privateDoubleBtnActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<bool> _privateCheckActiveProperty = new UIBinding.Property<bool>();

    public string LevelHeadText
    {
        get => _privateLevelHeadTextProperty.GetValue();
        set => _privateLevelHeadTextProperty.SetValue(value);
    }
    public bool BulletChatActive
    {
        get => _privateBulletChatActiveProperty.GetValue();
        set => _privateBulletChatActiveProperty.SetValue(value);
    }
    public string DoubleText
    {
        get => _privateDoubleTextProperty.GetValue();
        set => _privateDoubleTextProperty.SetValue(value);
    }
    public bool DoubleBtnActive
    {
        get => _privateDoubleBtnActiveProperty.GetValue();
        set => _privateDoubleBtnActiveProperty.SetValue(value);
    }
    public bool CheckActive
    {
        get => _privateCheckActiveProperty.GetValue();
        set => _privateCheckActiveProperty.SetValue(value);
    }
    #endregion
    /// <summary>
    /// Shows the phone red dot while UserInfo.LastLotteryCount is below 20, so 19 shows it and 20
    /// hides it. Runs on UpdateUIKey and at the end of Init.
    /// </summary>
    private void UpdateUI()
    {
        PhoneRedActive = UserInfo.LastLotteryCount < 20;
    }
    [BindChild("ParticleFlyGoldRoot")]
    public RectTransform DoubleJumpRed;
    /// <summary>
    /// Created lazily on the first call with a round of 0 or less, and afterwards only paused and
    /// restarted, never rebuilt.
    /// </summary>
    DG.Tweening.Tween RoateRedTween;
    /// <summary>
    /// Called through MSG_SetDoubleRound, which LevelSync broadcasts with the server's doubleRound
    /// after a win. A positive round stops the wobble and freezes the rect at -23 degrees. Zero or
    /// less starts an endless yoyo toward -10 degrees over 0.3 s. In both cases the count is stored
    /// in UserInfo.DoubleRound.
    /// </summary>
    public void SetDoubleRound(int round)
    {
        if (round > 0)
        {
            if (RoateRedTween != null)
            {
                RoateRedTween.Pause();
                // The angle is reset only when a tween already exists; if the first call has a
                // positive round, the rect keeps its authored angle.
                DoubleJumpRed.localEulerAngles = new Vector3(0, 0, -23);
            }
            DoubleText = "双倍已激活";
        }
        else
        {
            if (RoateRedTween == null)
            {
                RoateRedTween = DoubleJumpRed.DOLocalRotate(new Vector3(0, 0, -10), 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuint);
            }
            else
            {
                RoateRedTween.Restart();
            }
            DoubleText = "双倍";
        }
        UserInfo.DoubleRound = round;
    }

    /// <summary>
    /// Opens the cash mission page unless the guide (1) or an answer settlement (2) is in progress.
    /// In those states a tip asks the player to follow the tutorial or to wait instead.
    /// </summary>
    public void CNYMession_Fun()
    {
        if (isAllowEnterUerInfo == 1)
        {
            TipsPage.Inst.ShowTip("请根据教程操作");
        }
        else if (isAllowEnterUerInfo == 2)
        {
            TipsPage.Inst.ShowTip("请等待答案结算");
        }
        else
        {
            CashMessionPage.Active();
        }
    }
    /// <summary>
    /// Runs once data is loaded. Order matters here: blood and diamonds are set before StartLevel
    /// builds the answer buttons. CheckAddHpTimer(true) then uses the server's next-regeneration
    /// time rather than the full restore interval.
    /// </summary>
    public void Init()
    {
        this.AnswerBtnCollection.OnItemSelect += SelectAnswer;
        Messenger.AddListener(Constant.MSG_StartLevel, StartLevel);
        Messenger<long>.AddListener(Constant.MSG_SetDiamondUI, SetDiamond);
        this.BloodNum = UserInfo.NowBlood;
        this.SetDiamond(UserInfo.DiamondCnt);
        this.StartLevel();
        GetOpportunity();
        CheckAddHpTimer(true);
        CheckHide();
        Messenger<int>.Broadcast(Constant.MSG_LevelChanged, UserInfo.NowLevel);
        RenderTex.SetRender(true);
        // If ChangeRole reports a new role for the current level, its reveal is played.
        if (RenderTex.ChangeRole(UserInfo.NowLevel, null))
        {
            RenderTex.ShowNewRole();
        }
        UpdateUI();
        LevelHeadText = UserInfo.PlayerLevel.ToString();
        // Recomputes both currency texts from GameMgr.CalcMoney whenever MSG_UpdateDiamond fires;
        // index 0 is diamonds and index 1 is money.
        Messenger.AddListener(Constant.MSG_UpdateDiamond, () => {
            var money = GameMgr.Inst.CalcMoney();
            DiamondCount = money[0];
            MoneyCount = money[1];
        });
        // Bullet chat defaults to on (stored value 1) and is forced off when ConfigInfo.IsHide is
        // set, whatever the saved preference.
        BulletChatActive = PlayerPrefs.GetInt(Constant.PlayerPrefs_BulletChatActive, 1) == 1 && !ConfigInfo.IsHide;
    }
    private void CheckHide()
    {
        // With ConfigInfo.IsHide set, the double, tip, free-phone and check buttons are all
        // hidden.
        DoubleBtnActive = !ConfigInfo.IsHide;
        TipBtnActive = !ConfigInfo.IsHide;
        FreePhoneActive = !ConfigInfo.IsHide;
        CheckActive = !ConfigInfo.IsHide;
    }

    #region 免费领话费

    /// <summary>
    /// Uses the same gating as CNYMession_Fun but opens the roulette page.
    /// </summary>
    void OpenFreePhone()
    {
        if (isAllowEnterUerInfo == 1)
        {
            TipsPage.Inst.ShowTip("请根据教程操作");
        }
        else if (isAllowEnterUerInfo == 2)
        {
            TipsPage.Inst.ShowTip("请等待答案结算");
        }
        else
        {
            RoulettePage.Active();
        }
    }
    #endregion

    public void DoubleOnclick()
    {
        GetDoubleRewardPage.Inst.OpenPage();
    }

    /// <summary>
    /// Holds the pending regeneration timer. While it is non-null, CheckAddHpTimer will not start a
    /// second one.
    /// </summary>
    private Timer CheckTimer;
    /// <summary>
    /// Keeps one hit-point regeneration timer running while blood is not at max. At init the delay
    /// is the number of seconds from server time to UserInfo.AddHpTime; otherwise it is the full
    /// ConfigInfo.HpConfig.RestoreTime. When the timer fires it adds one blood and schedules the
    /// next. At max, any timer is cancelled and the countdown text cleared.
    /// </summary>
    private void CheckAddHpTimer(bool isInit = false)
    {
        if (UserInfo.NowBlood != ConfigInfo.HpConfig.Max)
        {
            int timer = 0;
            Debug.Log($"服务器时间 {UserInfo.ServerTime} 下次加血时间 {UserInfo.AddHpTime}");
            if (isInit)
            {
                timer = Mathf.FloorToInt((float)(UserInfo.AddHpTime - UserInfo.ServerTime).TotalSeconds);
            }
            else
            {
                timer = ConfigInfo.HpConfig.RestoreTime;
            }
            // This check comes after the delay is computed, so a running timer keeps its original
            // deadline when blood drops again.
            if (CheckTimer != null)
                return;
            CheckTimer = Timer.Register(timer, () =>
            {
                // Cleared first so the nested CheckAddHpTimer calls (one inside AddBlood, one
                // right after) can register the next timer. The second call then finds it set and
                // returns.
                CheckTimer = null;
                AddBlood(1);
                CheckAddHpTimer();
            },
            f => {
                 // f is the elapsed time; for example, timer 300 and f 12.4 give s = 288, shown as
                 // 4:48. The m:ss format reads minutes from a DateTime, so any hour part is not
                 // shown.
                 var s = Mathf.CeilToInt(timer - f);
                AddBloodTime = new System.DateTime().AddSeconds(s).ToString("m:ss");
            });
        }
        else
        {
            CheckTimer?.Cancel();
            CheckTimer = null;
            AddBloodTime = null;
        }

    }

    private void SetPlayerAvatar()
    {
        PlayerAvatar.texture = UserInfo.UserAvatar;
    }
    /// <summary>
    /// Prepares the screen for UserInfo.NowLevel. When GameMgr.IsReload is set, the flag is
    /// consumed and the banner ad, music and avatar selection are skipped. A reload therefore
    /// refreshes only the answers, red progress and level text.
    /// </summary>
    private void StartLevel()
    {
        SetAnswer();
        SetRed();
        SetLevelOrCountDownAcitve(1);
        if (GameMgr.Inst.IsReload)
        {
            GameMgr.Inst.IsReload = false;
            return;
        }
        NORDAVIA.ADMgr.Inst.ShowBannerAd();

        AudioMgr.Inst.StopBGM();
        // Allows the remove-wrong helper to be used once again for the new level.
        isRemovedWrong = false;
        GameMgr.Inst.PlayMusic();
        RandomAvatarMgr.Inst.SetRandomAvatar();
        RandomAvatarMgr.Inst.StartSelect(true);

    }
    private void SetRed()
    {
        // The red-envelope target comes from the red pocket config interval. It is also stored in
        // UserInfo.RedMax before the slider and text update.
        UserInfo.RedMax = ConfigInfo.GetRedPocketCfg().Interval;
        this.RedEnvelopesSliderMax = UserInfo.RedMax;
        this.RedEnvelopesSlider = UserInfo.RedProgress;
        CalcRedEvelopesText();
    }
    #region 设置答案状态
    /// <summary>
    /// 设置答案状态
    /// </summary>
    private void SetAnswer()
    {
        // The level data is keyed by the strings "1" to "3". The first call creates three items
        // with IDs 1 to 3 in that order. Later calls keep those items and only replace their texts
        // by ID, so button IDs never change between levels.
        var datas = GameMgr.Inst.GetLevelDic(UserInfo.NowLevel);
        if (AnswerBtnCollection.Count == 0)
        {
            for (int i = 1; i <= 3; i++)
            {
                AnswerBtnCollection.Add(new AnswerBtnItem() { AnswerBtnID = i, AnswerText = datas[i.ToString()].ToString(), PositionIndex = i });
            }
        }
        else
        {
            foreach (var item in AnswerBtnCollection.Items)
            {
                item.AnswerText = datas[item.AnswerBtnID.ToString()].ToString();
            }
        }
        // Re-enables all buttons and clears wrong marks left from the previous settlement before
        // the buttons are shown at end of frame.
        SetAnswerInteractable(true);
        ShowWrongAnswer(false);
        StartCoroutine(WaitFrame());
    }
    /// <summary>
    /// Waits until end of frame before showing the buttons. On level 1 it also starts the answer
    /// guide and sets the gate to 1, so other pages stay closed until an answer is picked.
    /// </summary>
    private IEnumerator WaitFrame()
    {
        yield return new WaitForEndOfFrame();
        AnswerBtnActive = true;
        if (UserInfo.NowLevel == 1)
        {
            GuidePage.Inst.AnswerGuide(true);
            isAllowEnterUerInfo = 1;
        }
    }
    #endregion

    /// <summary>
    /// Writes UserInfo.DiamondCnt only when the value differs, then redraws both currency texts
    /// from CalcMoney.
    /// </summary>
    public void SetDiamond(long TotalDiamond)
    {
        if(TotalDiamond != UserInfo.DiamondCnt)
            UserInfo.DiamondCnt = TotalDiamond;
        var money = GameMgr.Inst.CalcMoney();
        DiamondCount = money[0];
        MoneyCount = money[1];
    }

    #region 选择答案处理
    /// <summary>
    /// Handles AnswerBtnCollection.OnItemSelect. With no blood left, the selection is undone and
    /// the add-HP tip is shown instead. Otherwise the gate becomes 2, the new item is recorded and
    /// the pick is settled at once.
    /// </summary>
    private void SelectAnswer(UIBinding.ItemContext item)
    {
        if (UserInfo.NowBlood <= 0)
        {
            AddTipActive(true);
            AnswerBtnCollection.SelectedItem = null;
            return;
        }
        isAllowEnterUerInfo = 2;
        RightBottomActive = false;
        // ClearSelect runs before LastSelect is assigned, so it clears only an earlier selection;
        // SettlementAnswer then reads the new LastSelect.
        ClearSelect();
        LastSelect = item as AnswerBtnItem;
        SetLevelOrCountDownAcitve(3); //结束答题
        if (UserInfo.NowLevel == 1)
        {
            GuidePage.Inst.AnswerGuide(false);
        }
    }
    #endregion

    /// <summary>
    /// Opens the user info page through BottomCtrl only when the gate is neither 1 nor 2.
    /// </summary>
    private void UserInfoOnclick()
    {
        if(isAllowEnterUerInfo == 1)
        {
            TipsPage.Inst.ShowTip("请根据教程操作");
        }
        else if (isAllowEnterUerInfo == 2)
        {
            TipsPage.Inst.ShowTip("请等待答案结算");
        }
        else
        {
            BottomCtrl.Inst.MyClick();
        }
    }

    #region 关卡倒计时处理
    /// <summary>
    /// Checked by SetLevelOrCountDownAcitve and reset by SettlementAnswer; while it is non-null,
    /// mode changes are ignored.
    /// </summary>
    private Timer CountTimer;
    /// <summary>
    /// 设置关卡或结束答题
    /// </summary>
    /// <param name="i">改变状态 1：设置关卡 3：结束答题</param>
    public void SetLevelOrCountDownAcitve(int i)
    {
        if (CountTimer != null)
            return;
        // Values other than 1 and 3 do nothing.
        if (i == 1)
        {
            LevelText = UserInfo.NowLevel.ToString();
        }
        else if (i == 3)
        {
            SettlementAnswer(); //获取用户结果
        }
    }
    /// <summary>
    /// 答案结算
    /// </summary>
    private void SettlementAnswer()
    {
        CountTimer = null;
        SetAnswerInteractable(false);
        // Compares the pick's fixed button ID with UserInfo.NowLevelAnswer, which DisruptionAnswer
        // keeps in step with the shuffled texts. A wrong pick marks only that button. A right pick
        // marks every other button wrong, leaving only the answer unmarked.
        var isTrue = UserInfo.NowLevelAnswer == LastSelect.AnswerBtnID;
        if (!isTrue)
        {
            ShowWrongAnswer(true, LastSelect.AnswerBtnID);
            TipsPage.Inst.ShowTip("回答错误，生命-1");
            AudioMgr.Inst.PlayWrongAudio();
        }
        else
        {
            ShowWrongAnswer(true);
            AudioMgr.Inst.PlayRightAudio();
        }
        // After one second the screen resets. A win pauses level music, reports the win and plays
        // background music. A loss reshuffles the texts, re-enables the buttons for another try at
        // the same level, restarts its music, costs one blood and reports the loss.
        Timer.Register(1, () => {
            RandomAvatarMgr.Inst.HideAllAvatar();
            AnswerBtnActive = false;
            RightBottomActive = true;
            ClearSelect();
            isAllowEnterUerInfo = 0;
            if (isTrue)
            {
                GameMgr.Inst.PauseMusic();
                LevelSync(true);
                AudioMgr.Inst.PlayBGM();
            }
            else
            {
                // The shuffle runs before the wrong marks are cleared and the buttons re-enabled,
                // so the retried level shows the answers in new places.
                DisruptionAnswer();
                SetAnswerInteractable(true);
                AnswerBtnActive = true;
                ShowWrongAnswer(false);
                MonoSingleton<RequestMusic>.Inst.PlayeMusic();
                SetLevelOrCountDownAcitve(1);
                ReduceBlood();
                LevelSync(false);
            }
        },null, false, false);
    }

    /// <summary>
    /// Captures the level before the request, so the report refers to the level just answered. On a
    /// win, the response gives the new diamond total, the next diamond reward and the double-round
    /// count. That count is broadcast so SetDoubleRound updates the button, and then
    /// GameMgr.PassLevel advances the game. Diamonds are redrawn after both wins and losses.
    /// </summary>
    private void LevelSync(bool isWin)
    {
        var level = UserInfo.NowLevel;
        HttpHandler.LevelSync(isWin, level, false, (o) =>
        {
            var json = o.ToObject<JObject>();
            if (isWin)
            {
                UserInfo.DiamondCnt = json.GetValue("diamondTotal").ToObject<long>();
                GameMgr.Inst.NextAddDiamond = json.GetValue("diamond").ToObject<int>();
                var doubleRound = json.Value<int>("doubleRound");
                Messenger<int>.Broadcast(Constant.MSG_SetDoubleRound, doubleRound);
                GameMgr.Inst.PassLevel();
                BottomCtrl.Inst.UpdateRedPoint();
                // Under ConfigInfo.IsHide, level music is started again right after passing the
                // level.
                if (ConfigInfo.IsHide)
                {
                    GameMgr.Inst.PlayMusic();
                }
            }
            SetDiamond(UserInfo.DiamondCnt);
        });
    }

    #endregion

    public string RedProgress
    {
        get => _privateRedProgressProperty.GetValue();
        set => _privateRedProgressProperty.SetValue(value);
    }

    readonly UIBinding.Property<string> _privateRedProgressProperty = new UIBinding.Property<string>();
    /// <summary>
    /// Builds the "progress/max" text and a hint. For example, slider 3 and max 10 give "3/10" and
    /// a hint that 7 more songs unlock the envelope. A difference of 0 or less gives the text
    /// saying this song unlocks it.
    /// </summary>
    private void CalcRedEvelopesText()
    {
        RedProgress = RedEnvelopesSlider + "/" + RedEnvelopesSliderMax;
        var diffCnt = RedEnvelopesSliderMax - RedEnvelopesSlider;
        if (diffCnt > 0)
        {
            RedEvelopesText = string.Format("还差 <color=#EC1616>{0}</color> 首解锁红包", diffCnt);
        }
        else
        {
            RedEvelopesText = "通过本首解锁红包";
        }
    }

    /// <summary>
    /// Blood never goes below 0. Each loss re-checks regeneration, which starts with the full
    /// restore time only if no timer is already running.
    /// </summary>
    private void ReduceBlood()
    {
        if (UserInfo.NowBlood > 0)
        {
            UserInfo.NowBlood--;
            CheckAddHpTimer();
        }
        BloodNum = UserInfo.NowBlood;
    }

    /// <summary>
    /// Toggles bullet chat and saves 1 or 0 under PlayerPrefs_BulletChatActive, the key Init reads.
    /// </summary>
    private void BulletChatBtnOnclick()
    {
        BulletChatActive = !BulletChatActive;
        if (BulletChatActive)
        {
            PlayerPrefs.SetInt(Constant.PlayerPrefs_BulletChatActive, 1);
        }
        else
        {
            PlayerPrefs.SetInt(Constant.PlayerPrefs_BulletChatActive, 0);
        }
    }

    /// <summary>
    /// Adds blood clamped to HpConfig.Max; for example, max 5, blood 4 and cnt 3 give 5. The timer
    /// check then cancels regeneration at max, and the new value is sent to the server under "hp".
    /// At or above max, only BloodNum is refreshed.
    /// </summary>
    private void AddBlood(int cnt)
    {
        if (UserInfo.NowBlood < ConfigInfo.HpConfig.Max)
        {
            UserInfo.NowBlood += cnt;
            if (UserInfo.NowBlood > ConfigInfo.HpConfig.Max)
            {
                UserInfo.NowBlood = ConfigInfo.HpConfig.Max;
            }
            CheckAddHpTimer();
            HttpHandler.Update(new System.Collections.Generic.Dictionary<string, string>() {
                    {"hp",UserInfo.NowBlood.ToString() }
                });
        }
        BloodNum = UserInfo.NowBlood;
    }


    #region 红包Bining
    readonly UIBinding.Property<int> _privateRedEnvelopesSliderMaxProperty = new UIBinding.Property<int>();
    readonly UIBinding.Property<int> _privateRedEnvelopesSliderProperty = new UIBinding.Property<int>();
    readonly UIBinding.Property<string> _privateLevelTextProperty = new UIBinding.Property<string>();
    readonly UIBinding.Property<string> _privateRedEvelopesTextProperty = new UIBinding.Property<string>();
    readonly UIBinding.Property<bool> _privateAnswerBtnActiveProperty = new UIBinding.Property<bool>();
    readonly UIBinding.Property<string> _privateDiamondCountProperty = new UIBinding.Property<string>();
    readonly UIBinding.Property<string> _privateMoneyCountProperty = new UIBinding.Property<string>();
    /// <summary>
    /// Starts true, so the right-bottom area is visible until an answer is selected.
    /// </summary>
    readonly UIBinding.Property<bool> _privateRightBottomActiveProperty = new UIBinding.Property<bool>(true);
    readonly UIBinding.Property<string> _privateAddBloodTimeProperty = new UIBinding.Property<string>();
    readonly UIBinding.Property<int> _privateBloodNumProperty = new UIBinding.Property<int>();
    readonly UIBinding.Property<string> _privateCountNumProperty = new UIBinding.Property<string>();



    public int RedEnvelopesSliderMax
    {
        get => _privateRedEnvelopesSliderMaxProperty.GetValue();
        set => _privateRedEnvelopesSliderMaxProperty.SetValue(value);
    }
    public int RedEnvelopesSlider
    {
        get => _privateRedEnvelopesSliderProperty.GetValue();
        set => _privateRedEnvelopesSliderProperty.SetValue(value);
    }
    public string LevelText
    {
        get => _privateLevelTextProperty.GetValue();
        set => _privateLevelTextProperty.SetValue(value);
    }
    public string RedEvelopesText
    {
        get => _privateRedEvelopesTextProperty.GetValue();
        set => _privateRedEvelopesTextProperty.SetValue(value);
    }
    public bool AnswerBtnActive
    {
        get => _privateAnswerBtnActiveProperty.GetValue();
        set => _privateAnswerBtnActiveProperty.SetValue(value);
    }
    public string DiamondCount
    {
        get => _privateDiamondCountProperty.GetValue();
        set => _privateDiamondCountProperty.SetValue(value);
    }

    public string MoneyCount
    {
        get => _privateMoneyCountProperty.GetValue();
        set => _privateMoneyCountProperty.SetValue(value);
    }

    public bool RightBottomActive
    {
        get => _privateRightBottomActiveProperty.GetValue();
        set => _privateRightBottomActiveProperty.SetValue(value);
    }
    public string AddBloodTime
    {
        get => _privateAddBloodTimeProperty.GetValue();
        set => _privateAddBloodTimeProperty.SetValue(value);
    }
    public int BloodNum
    {
        get => _privateBloodNumProperty.GetValue();
        set => _privateBloodNumProperty.SetValue(value);
    }
    public string CountNum
    {
        get => _privateCountNumProperty.GetValue();
        set => _privateCountNumProperty.SetValue(value);
    }

    #endregion

    #region 答案按钮和Mapping
    /// <summary>
    /// Holds three answer items whose order in Items matches IDs 1 to 3, as created by SetAnswer.
    /// DisruptionAnswer relies on that order when it writes texts back.
    /// </summary>
    public UIBinding.Collection<AnswerBtnItem> AnswerBtnCollection { get; } = new UIBinding.Collection<AnswerBtnItem>();

    /// <summary>
    /// Shuffles the texts among the fixed buttons and moves NowLevelAnswer to follow the right
    /// text. For example, texts [A, B, C] with answer 2 (B), shuffled to [B, C, A], set the answer
    /// to 1. NowLevelAnswer must be between 1 and Count on entry. If two texts are equal, the last
    /// match wins.
    /// </summary>
    public void DisruptionAnswer()
    {
        var strL = new List<string>();
        foreach (var item in AnswerBtnCollection.Items)
        {
            strL.Add(item.AnswerText);
        }
        var ansewr = strL[UserInfo.NowLevelAnswer - 1];
        strL = Utils.RandomSort(strL);
        var repIdx = 0;
        for (int i = 0; i < strL.Count; i++)
        {
            if (strL[i] == ansewr)
            {
                UserInfo.NowLevelAnswer = (i + 1);
            }
        }
        foreach (var item in AnswerBtnCollection.Items)
        {
            item.AnswerText = strL[repIdx];
            repIdx++;
        }
    }

    private bool isRemovedWrong = false;
    /// <summary>
    /// Marks and disables only the first button, in Items order, whose ID differs from the answer,
    /// then stops.
    /// </summary>
    public void RemoveWrongAnswerBtn()
    {
        isRemovedWrong = true;
        foreach (var item in AnswerBtnCollection.Items)
        {
            if (item.AnswerBtnID != UserInfo.NowLevelAnswer)
            {
                item.WrongActive = true;
                item.BtnInteractabele = false;
                return;
            }
        }

    }

    private void SetAnswerInteractable(bool interactable)
    {
        foreach (var item in AnswerBtnCollection.Items)
        {
            item.BtnInteractabele = interactable;
        }
    }

    /// <summary>
    /// With isShow false, every wrong mark is cleared. With an ID, only that button is marked. With
    /// the default -1, every button except the answer is marked.
    /// </summary>
    private void ShowWrongAnswer(bool isShow, int wrongId = -1)
    {
        if (isShow)
        {
            if (wrongId != -1)
            {
                foreach (var item in AnswerBtnCollection.Items)
                {
                    if (item.AnswerBtnID == wrongId)
                        item.WrongActive = isShow;
                }
            }
            else
            {
                foreach (var item in AnswerBtnCollection.Items)
                {
                    if (item.AnswerBtnID != UserInfo.NowLevelAnswer)
                        item.WrongActive = isShow;
                }
            }
        }
        else
        {
            foreach (var item in AnswerBtnCollection.Items)
            {
                item.WrongActive = isShow;
            }
        }
    }

    private AnswerBtnItem LastSelect = null;
    /// <summary>
    /// Acts only when something was recorded, so AnswerBtnCollection.SelectedItem is left alone if
    /// LastSelect is null.
    /// </summary>
    private void ClearSelect()
    {
        if (LastSelect != null)
        {
            LastSelect = null;
            AnswerBtnCollection.SelectedItem = null;
        }
    }

    /// <summary>
    /// Binding item for one answer button. AnswerBtnID is the fixed slot from 1 to 3, while
    /// AnswerText moves between slots when the answers are shuffled.
    /// </summary>
    public class AnswerBtnItem : UIBinding.ItemContext
    {
        readonly UIBinding.Property<string> _privateAnswerTextProperty = new UIBinding.Property<string>();
        readonly UIBinding.Property<bool> _privateWrongActiveProperty = new UIBinding.Property<bool>();
        readonly UIBinding.Property<bool> _privateBtnInteractabeleProperty = new UIBinding.Property<bool>();
        public int AnswerBtnID;
        public string AnswerText
        {
            get => _privateAnswerTextProperty.GetValue();
            set => _privateAnswerTextProperty.SetValue(value);
        }
        public bool WrongActive
        {
            get => _privateWrongActiveProperty.GetValue();
            set => _privateWrongActiveProperty.SetValue(value);
        }
        public bool BtnInteractabele
        {
            get => _privateBtnInteractabeleProperty.GetValue();
            set => _privateBtnInteractabeleProperty.SetValue(value);
        }
    }
    #endregion

    #region 加血提示页面
    readonly UIBinding.Property<bool> _privateAddHpTipActiveProperty = new UIBinding.Property<bool>();
    public bool AddHpTipActive
    {
        get => _privateAddHpTipActiveProperty.GetValue();
        set => _privateAddHpTipActiveProperty.SetValue(value);
    }
    [BindChild("PocketTip")]
    public RectTransform AddHpBg;
    /// <summary>
    /// Showing tweens the tip's scale up to one over 0.2 s; hiding snaps it to zero with no
    /// animation.
    /// </summary>
    private void AddTipActive(bool active)
    {
        AddHpTipActive = active;
        if (active)
        {
            AddHpBg.DOScale(Vector3.one, 0.2f).SetAutoKill();
        }
        else
        {
            AddHpBg.localScale = Vector3.zero;
        }
    }
    /// <summary>
    /// Plays a rewarded ad and adds 3 blood in its callback. The tip closes at once, whether or not
    /// the ad completes.
    /// </summary>
    private void AddHpTipSeeAdOnclick()
    {
        NORDAVIA.ADMgr.Inst.PlayRewardAd(str =>
        {
            AddBlood(3);
        }, out var reason);
        AddTipActive(false);
    }

    private void CloseAddHpTip()
    {
        AddTipActive(false);
    }
    #endregion

    #region 复活卡

    #region Bining
    /// <summary>
    /// Remove-wrong uses left. The 3 here is replaced in Init by the saved "Opport" value, which
    /// also defaults to 3.
    /// </summary>
    public int Opportunity = 3;
    readonly UIBinding.Property<string> _privateOpportCntProperty = new UIBinding.Property<string>();
    public string OpportCnt
    {
        get => _privateOpportCntProperty.GetValue();
        set => _privateOpportCntProperty.SetValue(value);
    }
    #endregion

    /// <summary>
    /// Allowed once per level through isRemovedWrong. A stored use is spent and the new count
    /// saved. With none left, a rewarded ad runs, and its callback sets the count to 2 before
    /// removing one wrong answer and saving.
    /// </summary>
    private void RemoveWrongOnclick()
    {
        if (isRemovedWrong)
        {
            TipsPage.Inst.ShowTip("一局只能使用一次");
            return;
        }
        if (Opportunity > 0)
        {
            Opportunity--;
            RemoveWrongAnswerBtn();
            OpportCnt = Opportunity.ToString();
            SetOpportunity();
        }
        else
        {
            NORDAVIA.ADMgr.Inst.PlayRewardAd(str =>
            {
                Opportunity = 2;
                RemoveWrongAnswerBtn();
                OpportCnt = Opportunity.ToString();
                SetOpportunity();
            }, out var reason);
        }
    }

    /// <summary>
    /// Reads the saved uses from the PlayerPrefs key "Opport", using 3 when it is absent, and shows
    /// the count.
    /// </summary>
    private void GetOpportunity()
    {
        Opportunity = PlayerPrefs.GetInt("Opport", 3);
        OpportCnt = Opportunity.ToString();
    }
    private void SetOpportunity()
    {
        PlayerPrefs.SetInt("Opport", Opportunity);
    }
    #endregion
}
