using System.Collections.Generic;
using Messegers;

namespace Messegers
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg);
}

/// <summary>
/// Message bus keyed by string. Listeners run in the order they were added; a broadcast with no
/// listener does nothing.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Callback> table = new Dictionary<string, Callback>();

    public static void AddListener(string key, Callback handler)
    {
        table.TryGetValue(key, out var d);
        table[key] = d + handler;
    }

    public static void RemoveListener(string key, Callback handler)
    {
        if (table.TryGetValue(key, out var d))
            table[key] = d - handler;
    }

    public static void Broadcast(string key)
    {
        if (table.TryGetValue(key, out var d))
            d?.Invoke();
    }
}

/// <summary>
/// Same as Messenger with one argument; its keys are separate from the untyped ones and from other
/// argument types.
/// </summary>
public static class Messenger<T>
{
    private static readonly Dictionary<string, Callback<T>> table = new Dictionary<string, Callback<T>>();

    public static void AddListener(string key, Callback<T> handler)
    {
        table.TryGetValue(key, out var d);
        table[key] = d + handler;
    }

    public static void Broadcast(string key, T arg)
    {
        if (table.TryGetValue(key, out var d))
            d?.Invoke(arg);
    }
}
