/*
 * A feedback form: ShowPage clears the input and shows the form, Construct hides it at start, and
 * the close button just hides it.
 */
using UnityEngine;
using UnityEngine.UI;
public class FeedBackPageCtrl : MonoSingleton<FeedBackPageCtrl>
{
    public InputField InputField;
    private void Start()
    {
        
    }


    void Update()
    {
        
    }

    /// <summary>
    /// 反馈界面提交
    /// </summary>
    public void PostOnclick()
    {
        if (string.IsNullOrEmpty(InputField.text))
        {
            return;
        }
        // The page closes and the thanks tip shows right away. The send passes no callback, so
        // nothing here waits for the server's reply.
        gameObject.SetActive(false);
        HttpHandler.UserFeedBack(InputField.text, null);
        MonoSingleton<TipsPage>.Inst.ShowTip("提交成功，感谢反馈");
    }
    /// <summary>
    /// 反馈界面关闭按钮
    /// </summary>
    public void CloseOnclick()
    {
        gameObject.SetActive(false);
    }
    public void ShowPage()
    {
        InputField.text = string.Empty;
        gameObject.SetActive(true);
    }
    protected override void Construct()
    {
        gameObject.SetActive(false);
    }

    protected override void Release()
    {
        
    }
}
