using System;
using System.Collections.Generic;

public static class EnumExtension
{
    /// <summary>
    /// Runs the action paired with value; a value with no pair runs nothing.
    /// </summary>
    public static void Switch<T>(this T value, params (T, Action)[] cases) where T : struct, Enum
    {
        foreach (var (key, action) in cases)
        {
            if (EqualityComparer<T>.Default.Equals(key, value))
            {
                action();
                return;
            }
        }
    }
}
