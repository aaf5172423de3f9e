// Stand-in for ProBuilder's pbUtil: the array membership helper.
using System;

public static class pbUtil
{
    public static bool Contains<T>(T[] arr, T val) => arr != null && Array.IndexOf(arr, val) >= 0;
}
