/*
 * Shows a consent panel by activating Bg and opens the policy pages in the browser. Agreeing
 * records a flag, hides the panel and runs the callback stored by ShowPage, while refusing quits
 * the app.
 */
using System;
using UnityEngine;
public class AgreementPage : MonoSingleton<AgreementPage>
{
    public GameObject Bg;

    public Action AgreeAction;
    protected override void Construct()
    {
    }

    protected override void Release()
    {
    }

    public void PrivacyPolicyOnclick()
    {
        Application.OpenURL("https://docs.example/resmusic/doc/Privacy.html");
    }

    public void UserAgreementOnclick()
    {
        Application.OpenURL("https://docs.example/resmusic/doc/User.html");        
    }

    public void ShowPage(Action agreeAction)
    {
        AgreeAction = agreeAction;
        Bg.SetActive(true);
    }

    public void AgreeOnclick()
    {
        // Writes 1 under FirstOpen before hiding the panel; AgreeAction stays null, and nothing
        // runs, if ShowPage was never called.
        PlayerPrefs.SetInt("FirstOpen", 1);
        Bg.SetActive(false);
        AgreeAction?.Invoke();
    }

    public void RefuseOnclick()
    {
        Application.Quit();
    }
}
