/*
 * Adds body and race variants to BaseItem, puts them into the item's id hash, and gives a 3D
 * widget path.
 */
using System;
using UnityEngine; 

[Serializable]
public class CustomizationItem : BaseItem
{
    public enum BodyTypes : int
    {
        None = 0, 
        Normal = 2,
        Fat = 4,
        Slim = 8,
    } 

    public enum StatureType : int
    {
        Small = 0,
        Normal = 1,
        Tall = 2,
    }

    public enum RaceTypes : int
    {
        None = 0, 
        Afro = 16,
        Caucasian = 32,
        Asian = 64,
    }
    
	public string Widget3D;
    public BodyTypes bodyType;
	public RaceTypes raceType;
    public bool noHideBody;

    protected override int CulculateIdHashCode()
    {
		// Body values 2, 4 and 8 and race values 16, 32 and 64 use separate bits, so each pair
		// adds a different offset; Fat with Asian adds 10000 × 4 + 10000 × 64 = 680000.
		return base.CulculateIdHashCode() + 10000 * (int)bodyType + 10000 * (int)raceType;
    }

    /// <summary>
    /// The base version returns Widget3D for every body type.
    /// </summary>
    public virtual string GetItemPath(BodyTypes bodytype)
    {
        return Widget3D;
    }
    
}
