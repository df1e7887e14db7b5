// The start's stand-in for the UIBinding views of the scene: bound values that switch objects or feed controls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class View
{
    static readonly List<Action> Bindings = new List<Action>();

    /// <summary>Switches the object with each value set to the page's bound property, as a view listening to it.</summary>
    public static void Show(GameObject target, object page, string name)
    {
        var property = (UIBinding.Property<bool>)page.GetType().GetField("_private" + name + "Property", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
        property.OnValueChanged += target.SetActive;
    }

    public static void Text(ImageText target, Func<string> value) => Bindings.Add(() =>
    {
        if (target.text != value()) target.text = value();
    });

    public static void Sync() => Bindings.ForEach(binding => binding());
}
