// The town's item parts: the inventory (I), stats (C) and shop windows of centralGUI with their
// slots and buttons wired as the inspector would, the legacy item windows beside them, and the
// shopkeeper with its NPC shop.
using System.Collections.Generic;
using RPGBox.Items;
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>Where the shopkeeper stands: out of reach of the spawn point (ShopController's range is 2).</summary>
        public static readonly Vector3 ShopkeeperPoint = new Vector3(0f, 0f, 6f);

        /// <summary>The labels of a tooltip panel: title, description, details.</summary>
        static (UISprite, UILabel, UILabel, UILabel) Tooltip(Transform parent, string name)
        {
            var panel = Child(name, parent);
            var sprite = Add<UISprite>(panel);
            sprite.alpha = 0f;
            return (sprite, Label(panel.transform, name + "Title"), Label(panel.transform, name + "Description"), Label(panel.transform, name + "Details"));
        }

        /// <summary>The inventory, stats and shop windows and the legacy item windows, under the GUI root.</summary>
        static void BuildItemWindows(Transform t, centralGUI cg, systemGod sg)
        {
            var shop = sg.GetComponent<shopData>();

            // Inventory (I): gold, 30 bag slots with icon and amount, the tooltip, the close button.
            var inv = Window("InventoryWindow", t, false);
            cg.InventoryWindow = inv;
            cg.GoldLabel = Label(inv.transform, "GoldLabel");
            var (invTip, invTitle, invDescription, invDetails) = Tooltip(inv.transform, "InventoryTooltip");
            cg.InventoryTooltipWindow = invTip;
            cg.InventoryTooltipTransform = invTip.transform;
            (cg.InventoryTooltipTitle, cg.InventoryTooltipDescription, cg.InventoryTooltipDetails) = (invTitle, invDescription, invDetails);
            // The legacy deletion overlay (inventoryGUI) works on the same slots: a right click
            // selects a slot; after clearInventory a right click shows delete / cancel.
            var legacy = Add<inventoryGUI>(inv);
            legacy.MainWindow = inv;
            for (int i = 0; i < cg.inventoryButtons.Length; i++)
            {
                var slot = Button(inv.transform, "InventorySlot" + (i + 1), legacy, "addToDeleteList", new EventDelegate.Parameter(i));
                cg.inventoryButtons[i] = slot;
                cg.inventoryTextures[i] = Add<UITexture>(slot.gameObject);
                cg.inventoryAmount[i] = Label(slot.transform, "InventoryAmount" + (i + 1));
                var selection = Add<UITexture>(Child("InventorySelection" + (i + 1), slot.transform));
                selection.enabled = false;
                legacy.selectionTexture[i] = selection;
            }
            legacy.inventoryItemButtons = cg.inventoryButtons;
            legacy.myInventoryIcons = cg.inventoryTextures;
            legacy.consumableItemAmount = cg.inventoryAmount;
            (legacy.tooltipSource, legacy.titleTooltip, legacy.descriptionTooltip, legacy.detailsTooltip) = (invTip, invTitle, invDescription, invDetails);
            legacy.tooltipTransform = invTip.transform;
            // inventoryGUI.Awake adds its toggleOn to the close button.
            legacy.exitButton = Button(inv.transform, "CloseInventoryButton", null, null);
            Button(inv.transform, "ClearInventoryButton", legacy, "clearInventory");
            legacy.overlayWidget = Add<UIWidget>(Child("DeletionOverlay", inv.transform));
            legacy.deleteFrame = Add<UISprite>(Button(legacy.overlayWidget.transform, "DeleteButton", null, null).gameObject);
            legacy.cancelFrame = Add<UISprite>(Button(legacy.overlayWidget.transform, "CancelDeleteButton", legacy, "activateDeletionQuiet").gameObject);
            var blanks = Child("LegacyBlanks", inv.transform);
            blanks.SetActive(false);
            Inspector.Fill(legacy, blanks.transform);

            // Stats (C): name, job, 16 stats, the 10 equipment slots in ATTACH_SLOT order, the tooltip.
            var stats = Window("StatWindow", t, false);
            cg.statWindow = stats;
            cg.playerName = Label(stats.transform, "PlayerName");
            cg.mainStatText = Label(stats.transform, "MainStatText");
            for (int i = 0; i < cg.statList.Length; i++)
            {
                cg.statList[i] = Label(stats.transform, "StatName" + (i + 1));
                cg.statValues[i] = Label(stats.transform, "StatValue" + (i + 1));
            }
            for (int i = 0; i < cg.equipmentSlotButtons.Length; i++)
            {
                var slot = Button(stats.transform, "EquipSlot" + (ATTACH_SLOT)i, null, null);
                cg.equipmentSlotButtons[i] = slot;
                cg.equipmentSlots[i] = Add<UITexture>(slot.gameObject);
            }
            var (statTip, statTitle, statDescription, statDetails) = Tooltip(stats.transform, "StatsTooltip");
            cg.StatsTooltipWindow = statTip;
            cg.StatsTooltipTransform = statTip.transform;
            (cg.StatsTooltipTitle, cg.StatsTooltipDescription, cg.StatsTooltipDetails) = (statTitle, statDescription, statDetails);
            cg.statExitButton = Button(stats.transform, "StatExitButton", cg, "turnOffStats");

            // Shop: six entries a page (title, description, icon, buy button), buy/sell, pages, close.
            var shopWindow = Window("ShopWindow", t, false);
            cg.shopWindow = shopWindow;
            for (int j = 0; j < cg.shopItemTitles.Length; j++)
            {
                cg.shopItemTitles[j] = Label(shopWindow.transform, "ShopItemTitle" + (j + 1));
                cg.shopItemDescriptions[j] = Label(shopWindow.transform, "ShopItemDescription" + (j + 1));
                cg.shopItemIcons[j] = Add<UITexture>(Child("ShopItemIcon" + (j + 1), shopWindow.transform));
                cg.purchaseButtons[j] = Add<UILabel>(Button(shopWindow.transform, "ShopBuy" + (j + 1), shop, "PurchaseItem", new EventDelegate.Parameter(j)).gameObject);
            }
            cg.sellText = Add<UILabel>(Button(shopWindow.transform, "ShopToggleButton", shop, "ToggleShop").gameObject);
            Button(shopWindow.transform, "ShopNextPageButton", shop, "NextPage");
            Button(shopWindow.transform, "ShopPreviousPageButton", shop, "PreviousPage");
            Button(shopWindow.transform, "ShopCloseButton", cg, "CloseShop");
            Button(shopWindow.transform, "ShopLeaveButton", shop, "TurnOff");
            shop.allNPCShops = new[] { Prefabs.GeneralStore() };

            // Legacy IMGUI windows (StatsSystem's "CharacterStats", basicWindow's 9 slots on "i")
            // and the item panels of requestBox.
            var old = Child("LegacyItemWindows", t);
            foreach (var c in new MonoBehaviour[] { Add<StatsSystem>(old), Add<basicWindow>(old), Add<requestBox>(old) })
                Inspector.Fill(c, old.transform, new Dictionary<string, int> { { "background", 2 } });
        }

        /// <summary>The shopkeeper (tagged "shop", NPC shop 0) and the stat allocation object with its
        /// HUD toggle; made once the GUI root is awake.</summary>
        static void BuildShopkeeper(centralGUI cg)
        {
            var keeper = Child("Shopkeeper", null, "shop");
            keeper.transform.position = ShopkeeperPoint;
            Add<ShopController>(keeper).ShopID = 0;

            var alloc = Root("StatAllocation");
            var stat = Add<statAllocation>(alloc);
            Inspector.Fill(stat, alloc.transform);
            cg.primaryStat = stat;
            UILayer(Button(cg.primaryHUDGameObject.transform, "StatsToggleButton", stat, "toggle").transform);
            alloc.SetActive(true);
        }
    }
}
