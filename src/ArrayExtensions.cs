/// <summary>
/// Array helpers used by CombatController.
/// </summary>
public static class ArrayExtensions
{
    /// <summary>
    /// True when an element equals item.
    /// </summary>
    public static bool ContainsItem<T>(this T[] array, T item)
    {
        return System.Array.IndexOf(array, item) >= 0;
    }

    /// <summary>
    /// A new array: the elements of array followed by those of other.
    /// </summary>
    public static T[] AddRange<T>(this T[] array, T[] other)
    {
        T[] result = new T[array.Length + other.Length];
        array.CopyTo(result, 0);
        other.CopyTo(result, array.Length);
        return result;
    }
}
