/*
 * Keeps a character's selected customization as a list of DataItem entries, along with its body,
 * race, stature and two clothing categories. Each entry stores a hash code and looks up its item
 * through AssetsManager only when first asked. SetItemId clears the entry of the same
 * customization type and adds the new one if it resolves. If that item is a BaseItem that
 * IsItemVisible rejects under the current HeadDressType and PantsType, SetCategory switches the
 * matching category to the item's subtype.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine; 

public class CustomInfo
{
    public int HeadId;
    private List<DataItem> _lstItems = new List<DataItem>();
    public CustomizationItem.BodyTypes BodyType = CustomizationItem.BodyTypes.Normal;
    public CustomizationItem.RaceTypes RaceType = CustomizationItem.RaceTypes.Caucasian;
    public CustomizationItem.StatureType StatureType = CustomizationItem.StatureType.Normal;

    public BaseItem.ItemSubTypes PantsType = BaseItem.ItemSubTypes.PantsShort;
    public BaseItem.ItemSubTypes HeadDressType = BaseItem.ItemSubTypes.HeadSimple;

    public List<DataItem> ListItems
    {
        get { return _lstItems; }
        set { _lstItems = value; }
    }

    public ICustomItem FindItemByType(CommonBaseItem.CustomizationItemTypes type)
    {
        // Returns the first entry whose looked-up item has the given type, or null when nothing
        // matches or the list is empty.
        return _lstItems.Select(d => d.FindItem()).FirstOrDefault(it => it != null && it.GetCustomType() == type);
    }

    public void RemoveItemsType(CommonBaseItem.CustomizationItemTypes type)
    {
        // Entries whose hash code finds no item are kept, because their type cannot be known.
        _lstItems.RemoveAll(it => it.FindItem() != null && it.FindItem().GetCustomType() == type);
    }

    public void SetItemId(CommonBaseItem.CustomizationItemTypes type, int id)
    {
        try
        {
            // Removal runs before the new id is looked up, so an id that finds no item still
            // clears the old selection of that type.
            RemoveItemsType(type);
            var hashCode = CommonBaseItem.CalculateIdHashCode(type, id);
            var dataItem = new DataItem(hashCode);
            if (dataItem.FindItem() != null)
            {
                _lstItems.Add(dataItem);

                // Items that are not a BaseItem come out null here and skip the category check.
                var cloth = dataItem.FindItem() as BaseItem;
                if (cloth && !cloth.IsItemVisible(HeadDressType, PantsType))
                {
                    SetCategory(cloth.ItemSubType);
                }
            }
        }
        catch (System.Exception ex)
        {
            // Exceptions are only logged, so the list can be left with the type removed and
            // nothing added.
            Debug.LogException(ex);
        }
    }

    public void SetCategory(BaseItem.ItemSubTypes itemSubTypes)
    {
        if (itemSubTypes == BaseItem.ItemSubTypes.None)
            return;

        // Head subtypes go to HeadDressType and every other subtype goes to PantsType.
        if (itemSubTypes == BaseItem.ItemSubTypes.HeadSimple || itemSubTypes == BaseItem.ItemSubTypes.HeadMask)
        {
            HeadDressType = itemSubTypes;
        }
        else
        {
            PantsType = itemSubTypes;
        }
    }

    public class DataItem
    {
        public Color32 HilightColor;

        private int _hashCode;
        private ICustomItem _cachedItem;


        public DataItem(int hashCode)
            : this()
        {
            _hashCode = hashCode;
        }

        public DataItem(int hashCode, Color color)
            : this(hashCode)
        {
            HilightColor = color;
        }

        /// <summary>
        /// The hash-code constructors chain here, so the highlight colour starts as white unless a
        /// colour is passed.
        /// </summary>
        private DataItem()
        {
            HilightColor = Color.white;
        }

        public ICustomItem FindItem()
        {
            // A null lookup result is not cached, so an unresolved hash is looked up again on each
            // call.
            if (_cachedItem == null)
            {
                _cachedItem = AssetsManager.FindItem(_hashCode);
            }
            return _cachedItem;
        }

        public int HashCode
        {
            get { return _hashCode; }
            set
            {
                _hashCode = value;
                // Clearing the cache makes the next FindItem look up the new hash code.
                ResetCache();
            }
        }

        private void ResetCache()
        {
            _cachedItem = null;
        }
    }
}
