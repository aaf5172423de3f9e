// The inspector data of the town's NPC shop (shopData.allNPCShops): the catalogue's weapon, armour
// piece and consumable at their catalogue prices.
using RPGBox.Items;

namespace GameHost
{
    public static partial class Prefabs
    {
        public static NPCShop GeneralStore()
        {
            var shop = new NPCShop { ShopName = "General Store", ShopID = 0 };
            var items = Catalogue();
            for (int i = 0; i < items.Length; i++)
            {
                shop.ShopItems[i].Name = items[i].name;
                shop.ShopItems[i].Price = items[i].Price;
                shop.ShopItems[i].ItemType = items[i].type;
            }
            return shop;
        }
    }
}
