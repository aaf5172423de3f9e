/// <summary>
/// A piece of clothing or texture for the character, with the headwear or pants style it needs.
/// </summary>
public class BaseItem : CommonBaseItem
{
    /// <summary>
    /// The style an item needs: HeadSimple and HeadMask are headwear, the others pants; None fits
    /// every style.
    /// </summary>
    public enum ItemSubTypes
    {
        None,
        PantsShort,
        HeadSimple,
        HeadMask
    }

    public ItemSubTypes ItemSubType = ItemSubTypes.None;

    /// <summary>
    /// Whether this item shows with the current headwear and pants styles.
    /// </summary>
    public bool IsItemVisible(ItemSubTypes headDress, ItemSubTypes pants)
    {
        if (ItemSubType == ItemSubTypes.None)
            return true;
        if (ItemSubType == ItemSubTypes.HeadSimple || ItemSubType == ItemSubTypes.HeadMask)
            return ItemSubType == headDress;
        return ItemSubType == pants;
    }

    public override int GetIdHashCode()
    {
        return CulculateIdHashCode();
    }

    /// <summary>
    /// The id hash of the item; subclasses add what sets their variants apart.
    /// </summary>
    protected virtual int CulculateIdHashCode()
    {
        return CalculateIdHashCode(CustomType, Id);
    }
}
