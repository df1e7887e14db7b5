using System;
using System.Collections.Generic;

public static class HelpTool
{
    /// <summary>
    /// Index of the first item matching, or -1.
    /// </summary>
    public static int FindItem<T>(List<T> list, Predicate<T> match)
    {
        return list.FindIndex(match);
    }
}
