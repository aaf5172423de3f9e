using System.Collections.Generic;

/// <summary>
/// Finds the loaded customization assets by id hash. Every CommonBaseItem registers itself when
/// it is made; destroyed ones are skipped.
/// </summary>
public static class AssetsManager
{
    static readonly List<CommonBaseItem> items = new List<CommonBaseItem>();

    internal static void Register(CommonBaseItem item)
    {
        items.Add(item);
    }

    /// <summary>
    /// The first live asset whose id hash is idHashCode, or null.
    /// </summary>
    public static ICustomItem FindItem(int idHashCode)
    {
        items.RemoveAll(item => item == null);
        foreach (CommonBaseItem item in items)
        {
            if (item.GetIdHashCode() == idHashCode)
                return item;
        }
        return null;
    }
}
