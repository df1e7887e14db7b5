// The start's stand-in for the UIBinding views of the scene: bound values that switch objects or feed controls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class View
{
    static readonly List<Action> Bindings = new List<Action>();

    public static void Show(GameObject target, Func<bool> value) => Bindings.Add(() => target.SetActive(value()));

    public static void Text(ImageText target, Func<string> value) => Bindings.Add(() =>
    {
        if (target.text != value()) target.text = value();
    });

    public static void Sync() => Bindings.ForEach(binding => binding());
}
