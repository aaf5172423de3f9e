/// <summary>
/// Base of the character customization assets: an id within a customization type, found again
/// through AssetsManager by its id hash.
/// </summary>
public abstract class CommonBaseItem : UnityEngine.Object, ICustomItem
{
    /// <summary>
    /// The customization categories; none is named in code yet.
    /// </summary>
    public enum CustomizationItemTypes
    {
    }

    /// <summary>
    /// Room for the ids of one type: CustomizationItem adds up to 10000 * (8 + 64) to its hash.
    /// </summary>
    const int IdsPerType = 1000000;

    public int Id;
    public CustomizationItemTypes CustomType;

    protected CommonBaseItem()
    {
        AssetsManager.Register(this);
    }

    /// <summary>
    /// The hash of the asset with this id in this type, e.g. type 2, id 15 gives 2000015.
    /// </summary>
    public static int CalculateIdHashCode(CustomizationItemTypes type, int id)
    {
        return (int)type * IdsPerType + id;
    }

    public int GetId()
    {
        return Id;
    }

    public string GetName()
    {
        return name;
    }

    public CustomizationItemTypes GetCustomType()
    {
        return CustomType;
    }

    public abstract int GetIdHashCode();
}
