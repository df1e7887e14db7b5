/*
 * Picks the loading background sprite by platform in Awake, Android or iOS; on any other platform,
 * such as the editor, the image keeps its scene sprite.
 */
using UnityEngine;

using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

public class LoadBGCtrl : MonoBehaviour
{

    public Sprite BGAndroid;
    public Sprite BGiOS;
    public Image BG;

    public void Awake()
    {
        //Android平台
        if (Application.platform == RuntimePlatform.Android)
        {
            BG.sprite = BGAndroid;
        }
        //iOS平台
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            BG.sprite = BGiOS;
        }
    }
}
