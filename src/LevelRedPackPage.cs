/*
 * A level reward panel that hides the feed ad before opening and closes itself at once when
 * ConfigInfo.IsHide is set.
 */
using NORDAVIA;
using UnityEngine;

public class LevelRedPackPage : UIRoot<LevelRedPackPage>
{
    public static System.Action CallBack;
    protected override void OnUIShowBefor()
    {
        base.OnUIShowBefor();
        ADMgr.Inst.HideFeedAd();
    }
    protected override void OnUIShow()
    {
        if (ConfigInfo.IsHide)
        {
            HidenUI();
        }
    }

    private void NextLevel_Btn_Fun()
    {
        HidenUI();
    }
    private void Open_Btn_Fun()
    {
        // Resets the ad counter before handing control to the externally set callback.
        NextLevelPage.AdNumber = 0;
        CallBack?.Invoke();
    }


}
