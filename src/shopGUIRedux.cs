/*
 * Holds the layout state for a shop window. This covers a skin, fixed-size arrays of GUI pieces,
 * and purchase buttons for the general, weapon and consumable lists. It also holds scroll
 * positions, fixed rectangles for the item and equipment scroll areas, and a buy or sell mode
 * flag.
 */
using UnityEngine;
using RPGBox.Items;
using AdvancedInspector;

// GUI piece for item
[System.Serializable]
public class shopButton
{
    public GUIPiece[] shopButtons = new GUIPiece[3];
}

public class shopGUIRedux : Photon.MonoBehaviour
{
    public GUISkin shopSkin;
    GameObject player;

    public int currentItem = 0;
    public GUIPiece[] guiElements = new GUIPiece[9];
    public GUIPiece[] guiElementsA = new GUIPiece[8];
    public shopButton[] shopPurchases = new shopButton[11];
    public shopButton[] shopPurchasesWeapon = new shopButton[11];
    public shopButton[] shopPurchasesConsumable = new shopButton[11];
    public Vector2 scrollPosition = Vector2.zero;
    public Vector2 scrollPositionFirst = Vector2.zero;
    Rect posRect = new Rect(282.3f, 203.1f, 242.9f, 30.9f);
    Rect viewRect = new Rect(0, 0, 180, 210);
    Rect equipPosRect = new Rect(282.3f, 253.64f, 242.9f, 86.00f);
    Rect equipViewRect = new Rect(0, 0, 222, 410);
    bool amBuying = true;
    /// <summary>
    /// The setter just stores the given value; buying stays true until it is set otherwise.
    /// </summary>
    public bool buying
    {
        get
        {
            return amBuying;
        }
        set
        {
            if (value)
                amBuying = true;
            else
                amBuying = false;
        }
    }
}
