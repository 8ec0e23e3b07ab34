using System;
using System.Collections.Generic;

public static class Utils
{
    /// <summary>
    /// Parses an enum value from its name, ignoring case; an unknown name throws.
    /// </summary>
    public static T GetEnum<T>(this string value) where T : struct
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    /// <summary>
    /// Any one item of the list; an empty list throws.
    /// </summary>
    public static T PeekRandomItem<T>(this IList<T> items)
    {
        return items[UnityEngine.Random.Range(0, items.Count)];
    }
}
