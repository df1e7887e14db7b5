/*
 * Holds player and session state in static fields shared across the game: currency, health,
 * progress, identity and timestamps, with no logic of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UserInfo
{
    /// <summary>
    /// Readonly fixes only the list reference; its contents can still change.
    /// </summary>
    public static readonly List<int> ReceivedCashIds = new List<int>();

    public static readonly List<int> ReceivedTaskIds = new List<int>();

    public static int NowBlood = 3;

    public static int RedMax = 10;

    public static int RedProgress = 1;

    public static long DiamondCnt = 0;

    public static DateTime ServerTime;

    public static int PlayerLevel;

    public static int SignDayNum;

    public static DateTime AddHpTime;

    public static int CashId;

    public static long PlayerID = -1;
    public static int NowLevel;

    public static string UserAlias;

    /// <summary>
    /// Read by RandomAvatarMgr as a one-based button number: avatars go to NowLevelAnswer - 1, and
    /// GetAntherAnswer expects 1 to 3.
    /// </summary>
    public static int NowLevelAnswer;

    public static Texture2D UserAvatar;

    public static int DoubleDiamond;

    public static int AdRedCount;

    public static int RedNum;

    public static string WXOpenid;

    public static string Version;
    public static int PhoneShard;
    public static int LastLotteryCount;
    public static DateTime LastLotteryDate;
    public static int DoubleRound;

}
