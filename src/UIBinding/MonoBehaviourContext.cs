using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Marks a field filled from the child at Path with its component of the field's type.
/// Global, as MainPage names it without a using.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class BindChildAttribute : Attribute
{
    public string Path { get; }

    public BindChildAttribute(string path)
    {
        Path = path;
    }
}

namespace UIBinding
{
    /// <summary>
    /// Marks a plain property of a row as a bound value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UIPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Fills the [BindChild] fields on first enable; subclasses declare their own Awake without
    /// calling base (MainPage), so the binding cannot live there.
    /// </summary>
    public class MonoBehaviourContext : MonoBehaviour
    {
        private bool bound;

        private void OnEnable()
        {
            if (bound) return;
            bound = true;
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var bind = f.GetCustomAttribute<BindChildAttribute>();
                Transform t = bind == null ? null : transform.Find(bind.Path);
                if (t == null) continue;
                f.SetValue(this, t.GetComponent(f.FieldType));
            }
        }
    }
}
