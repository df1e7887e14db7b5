/*
 * String keys whose values match their own constant names, plus two helpers that build per-type UI
 * keys from a Type's short name.
 */
using System;
public class Constant
{
    public const string MSG_ConfigLoaded = "MSG_ConfigLoaded";
    public const string MSG_DisaleAllRootUI = "MSG_DisaleAllRootUI";
    public const string MSG_StartLevel = "MSG_StartLevel";
    public const string MSG_DataInitOver = "MSG_DataInitOver";
    public const string MSG_LoadUserAvatarComplete = "MSG_LoadUserAvatarComplete";
    public const string MSG_LevelChanged = "MSG_LevelChanged";
    public const string MSG_SetDiamondUI = "MSG_SetDiamondUI";
    public const string MSG_UpdateDiamond = "MSG_UpdateDiamond";
    public const string MSG_WithdrawalSecceed = "MSG_WithdrawalSecceed";
    public const string MSG_SetFxActive = "MSG_SetFxActive";
    public const string MSG_Signed = "MSG_Signed";
    public const string MSG_UpdatePlayerLevel = "MSG_UpdatePlayerLevel";
    public const string PlayerPrefs_BulletChatActive = "PlayerPrefs_BulletChatActive";
    public const string MSG_SetDoubleRound = "MSG_SetDoubleRound";
    public const string MSG_ADMgrInitComplete = "MSG_ADMgrInitComplete";
    /// <summary>
    /// Builds "&lt;TypeName&gt;_ShowUI" from Type.Name, so a type named Shop gives "Shop_ShowUI".
    /// Same-named types in different namespaces get the same key.
    /// </summary>
    public static string GetShowUIKey(Type typer)
    {
        return string.Format("{0}_ShowUI", typer.Name);
    }
    /// <summary>
    /// Counterpart that gives "&lt;TypeName&gt;_Hiden". A null type throws when Name is read.
    /// </summary>
    public static string GetHidenUIKey(Type typer)
    {
        return string.Format("{0}_Hiden", typer.Name);
    }
}
