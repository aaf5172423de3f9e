/*
 * Contract for items giving an id, a name, a customization type and a hash.
 */
using UnityEngine;

public interface ICustomItem
{
    int GetId();

    string GetName();

    CommonBaseItem.CustomizationItemTypes GetCustomType();

    int GetIdHashCode();

}
