/*
 * Holds NPC shop data and runs buying and selling against the local player's inventory. Shops show
 * items in pages of six, so a button number plus the active page gives an index into a shop's 100
 * item slots. Selling uses a separate shop rebuilt from the bag: each slot mirrors the bag slot of
 * the same index, priced at 85 percent of the listed item price. After every purchase or sale, the
 * sell list is rebuilt and the shop GUI is refreshed through GOD.guiHolder.
 */
using UnityEngine;
using RPGBox.Items;

[System.Serializable]
public class ShopItem
{
    public int Price;
    public int customCurrencyPrice;
    public string Name = string.Empty;
    /// <summary>
    /// Defaults to 1 and is changed only by copyItem; GetAmount exposes it.
    /// </summary>
    int Amount = 1;
    public ITEMTYPE ItemType = ITEMTYPE.CONSUMABLE;

    public void copyItem(Item tempItem)
    {
        Price = tempItem.Price;
        Name = tempItem.name;
        ItemType = tempItem.type;
        Amount = tempItem.amount;
    }

    public int GetAmount()
    {
        return Amount;
    }
}

[System.Serializable]
public class NPCShop
{
    public string ShopName;
    public int ShopID;
    public ShopItem[] ShopItems = new ShopItem[100];
    public bool UsingCustomCurrency;
    public string CustomCurrencyName = string.Empty;

    /// <summary>
    /// Every slot is filled with a blank ShopItem, so lookups never meet a null slot.
    /// </summary>
    public NPCShop()
    {
        for (int i = 0; i < ShopItems.Length; i++)
            ShopItems[i] = new ShopItem();
        ShopName = string.Empty;
        ShopID = 0;
        CustomCurrencyName = string.Empty;
        UsingCustomCurrency = false;
    }

    /// <summary>
    /// Returns the price of the first slot with that name, or 0 when no slot matches.
    /// </summary>
    public int GetPrice(string name)
    {
        for (int i = 0; i < ShopItems.Length; i++)
            if (name == ShopItems[i].Name)
                return ShopItems[i].Price;
        return 0;
    }

    public ITEMTYPE getType(string tName)
    {
        for (int i = 0; i < ShopItems.Length; i++)
            if (tName == ShopItems[i].Name)
                return ShopItems[i].ItemType;
        return ITEMTYPE.CONSUMABLE;
    }
}


public class shopData : MonoBehaviour {

    public NPCShop[] allNPCShops;
    /// <summary>
    /// Static, so buy or sell mode is shared by every shopData instance.
    /// </summary>
    public static bool IsSelling = false;
    public int ActiveShop;
    NPCShop sellShop = new NPCShop();
    public int ActivePage = 1;
    public int TotalPages = 1;

    public void NextPage()
    {
        // The page stays within 1 to TotalPages. The GUI is refreshed even when the page does not
        // change.
        if (ActivePage + 1 <= TotalPages)
            ActivePage++;
        GOD.guiHolder.UpdateShop();
    }

    public void PreviousPage()
    {
        if (ActivePage > 1)
            ActivePage--;
        GOD.guiHolder.UpdateShop();
    }

    public void PurchaseItem(int itemNumber)
    {

        if (!IsSelling)
        {
            // Page 3, button 2 gives index 6 * 2 + 2 = 14.
            ShopItem newItem = allNPCShops[ActiveShop].ShopItems[6 * (ActivePage-1) + itemNumber];
            if (!GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.IsFull(newItem.Name))
            {
                if (!allNPCShops[ActiveShop].UsingCustomCurrency)
                {
                    // Gold purchases need at least the full price in bag gold. With less, nothing
                    // happens and no message is sent.
                    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold >= newItem.Price)
                    {
                        string tempName = newItem.Name;
						int itemID = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.AddPos(tempName);
						// The bag is saved whole, before the price is deducted: loading packs the
						// bag, so slot itemID may hold another item in the saved one.
						GOD.SaveEquipment();
                        GOD.SendSystemMessage("System", "You just obtained " + tempName + " !");
                        GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold -= allNPCShops[ActiveShop].ShopItems[6 * (ActivePage - 1) + itemNumber].Price;
                    }
                }
                else if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Contains(allNPCShops[ActiveShop].CustomCurrencyName) && GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Find(allNPCShops[ActiveShop].CustomCurrencyName).amount >= newItem.customCurrencyPrice)
                {
                    // Custom-currency purchases need the named currency item in the bag with an
                    // amount of at least customCurrencyPrice, and they take that many of it.
                    string tempName = newItem.Name;
					int itemID = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.AddPos(tempName);

                    GOD.SendSystemMessage("System", "You just obtained " + tempName + " !");
                    GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Remove(allNPCShops[ActiveShop].CustomCurrencyName, newItem.customCurrencyPrice);
					// Saved once the currency is taken too.
					GOD.SaveEquipment();
                }
            } else {
                GOD.SendSystemMessage("Sorry, your inventory is full...");
            }
        }
        else
        {
            // Selling pays out the item's sell price and takes one from its bag slot (the sell
            // list follows the bag's order), then saves the bag.
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold += sellShop.ShopItems[6 * (ActivePage - 1) + itemNumber].Price;
            GOD.SendSystemMessage("System", "You just obtained " + sellShop.ShopItems[6 * (ActivePage - 1) + itemNumber].Price + "GP !");
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Remove(6 * (ActivePage - 1) + itemNumber, 1);
            GOD.SaveEquipment();
        }

        // Rebuilt after every action so that sell slots keep matching bag slots after an item is
        // added or removed.
        SetupSellShop();

        GOD.guiHolder.UpdateShop();
    }

    public void SetupSellShop()
    {
        // Copies at most 100 bag slots. Slots beyond the bag's item count keep their earlier
        // contents.
        for (int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count && i < sellShop.ShopItems.Length; i++)
        {
            sellShop.ShopItems[i].copyItem((GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items[i]));
            // The sell price is the item list price times 0.85, rounded down: 100 gives 85, and 7
            // gives 5.
            sellShop.ShopItems[i].Price = Mathf.FloorToInt(ITEMLIST.GetItem(sellShop.ShopItems[i].Name).Price * 0.85f);
        }
    }

    /// <summary>
    /// Switching mode always returns to page 1. The sell list is rebuilt only when entering sell
    /// mode.
    /// </summary>
    public void ToggleShop()
    {
        IsSelling = !IsSelling;
        ActivePage = 1;
        if (IsSelling)
        {
            SetupSellShop();
        }
        GOD.guiHolder.UpdateShop();
    }

    /// <summary>
    /// Closes the shop window through every object tagged shop, each of which must carry a
    /// ShopController.
    /// </summary>
    public void TurnOff(){
        GameObject[] shops = GameObject.FindGameObjectsWithTag("shop");
        foreach (GameObject shop in shops){
            shop.GetComponent<ShopController>().turnOff();
        }
    }

    public NPCShop GetSellShop()
    {
        return sellShop;
    }
}
