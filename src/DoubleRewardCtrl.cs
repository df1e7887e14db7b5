/*
 * Singleton toast that shows a doubled-reward amount for 2 seconds. Show picks the icon and text,
 * turns Child on, and a timer turns it off.
 */
using UIBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;

public class DoubleRewardCtrl : MonoSingleton<DoubleRewardCtrl>
{
    public GameObject Child;
    public Image Image;
    public Sprite[] Sprites;
    public Text RewardText;
    private Timer _timer;

    protected override void Construct()
    {

    }

    public void Show(int type, long number)
    {
        string cntText = "";
        // Type is set to 2 on entry, so the red-packet branch runs whatever the caller passes:
        // Sprites[0], the amount converted by Utils.ToCNY, and the unit 元.
        type = 2;
        if (type == 1)//钻石和金币系列
        {
            Image.sprite = Sprites[1];
            cntText = number.ToString();//直接返回
        }
        else if (type == 2)//红包系列
        {
            Image.sprite = Sprites[0];
            cntText = Utils.ToCNY(number);
        }

        string str = type == 1 ? "金币" : "元";
        // The amount is wrapped in a color rich-text tag between the label and the unit.
        RewardText.text = "获得翻倍奖励" + "<Color=#E71111>" + "+" + cntText + "</Color>" + str;


        // Resizes the image to the chosen sprite.
        Image.SetNativeSize();

        Child.SetActive(true);
        // A new toast cancels the earlier one's timer, so each shows its full 2 seconds.
        _timer?.Cancel();
        _timer = Timer.Register(2f, () =>
        {
            Child.SetActive(false);
        });
    }

    protected override void Release()
    {

    }
}
