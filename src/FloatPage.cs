/*
 * A single scene-wide confirmation dialog: Awake registers the instance and wires both buttons,
 * static SetContent fills in the text and callbacks, Show opens it, and either button closes it.
 * SetContent only configures the dialog; the child and mask stay as they are until Show is called.
 * Pressing a button runs its stored callback first, then hides the dialog through Didable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class FloatPage : MonoBehaviour
{
    static FloatPage Inst;
    [SerializeField] GameObject child;
    [SerializeField] GameObject mask;
    [SerializeField] GameObject Cancel;
    [SerializeField] Button Btn_Enter;
    [SerializeField] Button Btn_Cancel;
    [SerializeField] Text Text_Enter;
    [SerializeField] Text Text_Cancel;
    [SerializeField] Text Content;

    /// <summary>
    /// Default labels, read as index 0 for cancel and index 1 for enter, so at least two entries
    /// are needed.
    /// </summary>
    [SerializeField] string[] Names;
    Action EnterAction;
    Action CancelAction;

    void Awake()
    {
        Inst = this;
        Btn_Enter.onClick.AddListener(Enter_Fun);
        Btn_Cancel.onClick.AddListener(Cancel_Fun);
        Text_Cancel.text = Names[0];
        Text_Enter.text = Names[1];
    }
    void Enter_Fun()
    {
        EnterAction?.Invoke();
        Didable();
    }
    void Cancel_Fun()
    {
        CancelAction?.Invoke();
        Didable();
    }
    FloatPage ShowFloat(string content, Action ok = null, Action no = null)
    {
        EnterAction = ok;
        CancelAction = no;
        // The cancel button appears only when a cancel callback is given.
        Cancel.SetActive(no != null);
        this.Content.text = content;
        _ = SetNames();
        return this;
    }

    public FloatPage SetNames(string enter = null, string cancel = null)
    {
        if (string.IsNullOrEmpty(enter))
            Text_Enter.text = Names[1];
        else
            Text_Enter.text = enter;
        if (string.IsNullOrEmpty(cancel))
            Text_Cancel.text = Names[0];
        else
            Text_Cancel.text = cancel;
        return this;
    }

    public void Didable()
    {
        child.SetActive(false);
        mask.SetActive(false);
    }
    public FloatPage Show()
    {
        child.SetActive(true);
        mask.SetActive(true);
        return this;
    }
    public static FloatPage SetContent(string content, Action ok = null, Action no = null)
    {
        return Inst.ShowFloat(content, ok, no);
    }



}
