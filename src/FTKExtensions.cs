using System.Collections.Generic;

/// <summary>
/// Extension forms of FTKUtil's list helpers.
/// </summary>
public static class FTKExtensions
{
    public static void Shuffle<T>(this IList<T> _list)
    {
        FTKUtil.Shuffle(_list);
    }

    public static List<T> ArrayToList<T>(this T[] _array)
    {
        return FTKUtil.ArrayToList(_array);
    }
}
