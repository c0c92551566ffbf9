using System;

/// <summary>
/// Steps an enum value to the next or previous value in Enum.GetValues order, wrapping around at
/// both ends.
/// </summary>
public static class EnumCycleExtensions
{
    public static T Next<T>(this T value) where T : struct, Enum
    {
        return Step(value, 1);
    }

    public static T Previous<T>(this T value) where T : struct, Enum
    {
        return Step(value, -1);
    }

    private static T Step<T>(T value, int direction) where T : struct, Enum
    {
        var values = Enum.GetValues<T>();
        var index = Array.IndexOf(values, value);
        var count = values.Length;
        return values[(index + direction + count) % count];
    }
}
