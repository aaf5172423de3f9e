// The inventory, stats and shop windows through the town scene's own widgets and the
// player's commands, the saves they make and load on the next login, and the item rules they rest on
// (equipping and using copies, stat generation, the catalogue, crafting and the store).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameHost;
using RPGBox;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Magic;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests that log in each use their own account name, so saves never land on another test's
    /// account. xUnit calls Dispose after every test, which ends the session so the next login
    /// starts fresh.
    /// </summary>
    public class ItemTests : IDisposable
    {
        public void Dispose()
        {
            // The null check covers a run in which no connection was ever made.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// A handle on GOD's non-public static flag. Enter clears it before logging in and then
        /// polls it to tell when the new login's inventory has arrived.
        /// </summary>
        static readonly FieldInfo Retrieved = typeof(GOD).GetField("RetrievedInventory", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Read afresh on every access, so after LoginAgain it gives the Player on whatever object
        /// GOD.mainPlayer holds at that time.
        /// </summary>
        static Player Me => GOD.mainPlayer.GetComponent<Player>();
        static centralGUI Gui => GOD.guiHolder;

        /// <summary>Enters the world with gold and job saved, once stats and inventory have loaded.</summary>
        static Player Enter(string name, int gold, JOB job = JOB.BERSERKER, Action<Account> seed = null)
        {
            // Finding the account first means a repeated name reuses the stored account, with its
            // saved inventory, instead of creating a second one.
            var account = World.Server.Store.Find(name) ?? World.Server.Store.Create(name, "secret1");
            // Seeding happens under the same lock that WaitSaved reads under, so a read made under
            // that lock never sees a half-seeded account.
            lock (World.Server.Store)
            {
                account.Stats[Account.Gold] = gold;
                account.Stats[Account.Job] = (int)job;
                // The seed runs inside the lock, so a caller can change the account further before
                // login. LoginAgain passes one that does nothing.
                seed?.Invoke(account);
            }
            // Without this reset, a true left over from an earlier login would end the wait below
            // at once, before this login's data came back.
            Retrieved.SetValue(null, false);
            // A test that switched the shop to selling would otherwise make the next test's shop
            // open in sell mode.
            shopData.IsSelling = false;                                     // static: left from an earlier shop
            World.EnterWorld(name);
            // Gold and job are checked as well as the flag because they come from the seeded
            // account stats. This proves the stats load has also reached the player, not just the
            // inventory.
            Assert.True(World.Until(() => (bool)Retrieved.GetValue(null) && Me.MyInventory.Gold == gold && Me.Job == job), "stats or inventory never loaded");
            return Me;
        }

        /// <summary>The next login of the same account: this program quits, a new one starts and logs in.</summary>
        static Player LoginAgain(string name, int gold, JOB job)
        {
            // The current session ends first, then the wait lets the server drop the user, so the
            // new login does not overlap the old one. The result of Until is not checked here.
            GOD.netController.Disconnect();
            World.Until(() => !World.Server.Sfs.Users.Contains(name));
            // Enter writes gold and job into the account again before logging in. The values
            // passed must therefore equal what the save stored, or they would overwrite it.
            return Enter(name, gold, job, a => { });
        }

        /// <summary>
        /// The predicate reads the raw saved account, not the client. It is polled under the Store
        /// lock until it holds, and the test fails with a message if it never does.
        /// </summary>
        static void WaitSaved(Func<Account, bool> saved, string account)
        {
            var a = World.Server.Store.Find(account);
            Assert.True(World.Until(() => { lock (World.Server.Store) return saved(a); }), "the server never got the save");
        }

        /// <summary>
        /// Any chat entry that contains the text counts, including one from earlier in the same
        /// session.
        /// </summary>
        static bool Said(string text) => centralGUI.entries.Cast<centralGUI.ChatEntry>().Any(e => e.text.Contains(text));

        /// <summary>
        /// The move is done inside a frame, one unit along -z from the shopkeeper point, which the
        /// shop tests treat as within reach.
        /// </summary>
        static void WalkToShop() => Commands.InFrame(() => GOD.mainPlayer.transform.position = Scenes.ShopkeeperPoint + new Vector3(0f, 0f, -1f));

        /// <summary>
        /// Gives the bag index of the first item with that name, or -1 when there is none (checked
        /// in the potion and shop tests).
        /// </summary>
        static int Slot(string item) => Me.MyInventory.FindPos(item);

        // ---- inventory window ----

        [Fact]
        public void InventoryWindowShowsTheBagALeftClickEquipsAndARightClickRemovesOne()
        {
            var me = Enter("i1", 120);
            var inv = me.MyInventory;
            inv.Add("Small Potion", 3);
            inv.Add("Rusty Sword", 1);
            int potion = Slot("Small Potion"), sword = Slot("Rusty Sword");
            // The attack is taken before equipping, so the +1 below is measured against the
            // unequipped value.
            int attack = me.MyStats.statList[STATS.PHYSICAL_ATTACK];

            World.Run("key I");
            Assert.True(Gui.InventoryWindow.activeSelf);
            World.Run("wait 0.1");
            // The gold label shows the seeded 120 with a " GP" suffix.
            Assert.Equal("120 GP", Gui.GoldLabel.text);
            Assert.Equal("x3", Gui.inventoryAmount[potion].text);
            Assert.Equal("WEAPONIcon", Gui.inventoryTextures[sword].mainTexture.name);
            // A slot far from the two filled ones has no texture at all, not a blank icon.
            Assert.Null(Gui.inventoryTextures[29].mainTexture);

            // Slot widgets are named from 1, so bag index n is clicked as InventorySlot(n+1). A
            // plain left click equips the item.
            World.Run("click InventorySlot" + (sword + 1));
            Assert.Equal("Rusty Sword", inv.FindEquip(ATTACH_SLOT.RIGHT_HAND).name);
            Assert.True(inv.Items[sword].Empty());
            // A plain sword adds 1 attack, the same per-copy value that the equip test reads from
            // a fresh copy's WeaponStats.
            Assert.Equal(attack + 1, me.MyStats.statList[STATS.PHYSICAL_ATTACK]);
            var hand = GOD.mainPlayer.GetComponent<PlayerController>().AttachmentPoints.RightHand.transform;
            Assert.Contains(hand.GetComponentsInChildren<Transform>(), t => t.name == "Rusty Sword");
            // In the saved rows, an equipped item is keyed -2 minus its slot number, and the bag
            // slot it left must have no row.
            WaitSaved(a => a.Inventory.TryGetValue(-2 - (int)ATTACH_SLOT.RIGHT_HAND, out var row) && row[0] == 0 && !a.Inventory.ContainsKey(sword), "i1");

            // Holding Mouse1 turns the slot click into a right click, which removes one potion
            // instead of equipping it.
            World.Run("hold Mouse1", "click InventorySlot" + (potion + 1), "release Mouse1");
            Assert.Equal(2, inv.Items[potion].amount);
            Assert.Equal("Small Potion", Gui.InventoryTooltipTitle.text);          // the slot is hovered after the click
            // The tooltip lists HP, SP and Stamina restore values. The 30 HP here is the amount
            // the potion heals in the equip test.
            Assert.Equal("HP:30  SP:0  Stamina:0", Gui.InventoryTooltipDetails.text);
            // Saved rows are read here as catalogue id first and amount second, so row[1] is the
            // potion's new count of 2.
            WaitSaved(a => a.Inventory.TryGetValue(potion, out var row) && row[1] == 2, "i1");

            World.Run("click CloseInventoryButton");
            Assert.False(Gui.InventoryWindow.activeSelf);
        }

        [Fact]
        public void EquipNeedsTheJobAndLevelAndAFreeSlot()
        {
            // A knight is used so that the berserker sword's job check fails.
            var me = Enter("i1b", 0, JOB.KNIGHT);
            var inv = me.MyInventory;
            inv.Add("Rusty Sword", 1);                                    // a berserker's sword
            inv.Add("Cloth Shirt", 1);
            inv.Add("Small Potion", 1);
            inv.Items[Slot("Cloth Shirt")].job = JOB.NONE;               // any job may wear it
            inv.Items[Slot("Small Potion")].job = JOB.NONE;
            // Level 2 is one above the new character's level, so using the potion is refused until
            // LevelUp.
            inv.Items[Slot("Small Potion")].reqLvl = 2;
            World.Run("key I");

            // Both clicks should be refused: the sword for its job and the potion for its level.
            // The short waits let each click settle before the next.
            World.Run("click InventorySlot" + (Slot("Rusty Sword") + 1), "wait 0.1", "click InventorySlot" + (Slot("Small Potion") + 1), "wait 0.1");
            Assert.True(inv.FindEquip(ATTACH_SLOT.RIGHT_HAND).Empty());
            // A refused use must not consume the potion.
            Assert.Equal(1, inv.Items[Slot("Small Potion")].amount);

            World.Run("click InventorySlot" + (Slot("Cloth Shirt") + 1));
            Assert.Equal("Cloth Shirt", inv.FindEquip(ATTACH_SLOT.BODY).name);
            inv.Add("Cloth Shirt", 1);
            inv.Items[Slot("Cloth Shirt")].job = JOB.NONE;
            World.Run("click InventorySlot" + (Slot("Cloth Shirt") + 1), "wait 0.1");     // the body slot is taken
            // The refused shirt stays in the bag rather than replacing the worn one.
            Assert.True(Slot("Cloth Shirt") >= 0);
            me.LevelUp();
            World.Run("click InventorySlot" + (Slot("Small Potion") + 1));
            // Once the level is met, the single potion is used up and its slot is found no more.
            Assert.Equal(-1, Slot("Small Potion"));
        }

        // ---- equip, unequip, use ----

        [Fact]
        public void EachCopyAttachesItsOwnStatsAndRarityAndAPotionHealsUpToTheMax()
        {
            var me = Enter("i2", 0);
            var inv = me.MyInventory;
            var stats = me.MyStats.statList;
            int attack = stats[STATS.PHYSICAL_ATTACK], maxHp = stats[STATS.MAX_HP], maxSp = stats[STATS.MAX_SP];

            inv.Add("Rusty Sword", 1, 3, RARITY.RARE);                  // 1.0 * 1 * 3 + 15
            int blessed = Slot("Rusty Sword");
            GOD.systemHolder.SpawnWeapon(inv.Items[blessed], GOD.mainPlayer);
            inv.Equip(blessed);
            // The blessed rare copy gives 18 attack, matching the sum in its comment.
            Assert.Equal(attack + 18, stats[STATS.PHYSICAL_ATTACK]);
            Assert.True(inv.FindEquip(ATTACH_SLOT.RIGHT_HAND).isAttached);
            Assert.Equal(RARITY.RARE, inv.GetEquippedWeapon().rarity);
            inv.Add("Rusty Sword", 1);                                      // a plain one: its own stats
            // A plain copy computes its own stats, so it does not inherit the blessed copy's 18.
            Assert.Equal(1, inv.Items[Slot("Rusty Sword")].WeaponStats.statList[STATS.PHYSICAL_ATTACK]);
            // The catalogue template keeps its uncomputed zero; copies never write back to it.
            Assert.Equal(0, ITEMLIST.GetItem("Rusty Sword").WeaponStats.statList[STATS.PHYSICAL_ATTACK]);

            inv.Add("Cloth Shirt", 1);
            inv.Equip(Slot("Cloth Shirt"));                                 // light body armour: MAX_SP only
            Assert.Equal((maxHp, maxSp + 1), (stats[STATS.MAX_HP], stats[STATS.MAX_SP]));

            // Unequipping everything must undo every stat change exactly and put both swords back
            // in the bag. The blessed one keeps its rarity and blessing.
            inv.DequipAll();
            Assert.Equal((attack, maxHp, maxSp), (stats[STATS.PHYSICAL_ATTACK], stats[STATS.MAX_HP], stats[STATS.MAX_SP]));
            Assert.Equal(2, inv.Items.Count(i => i.name == "Rusty Sword"));
            Assert.Contains(inv.Items, i => i.name == "Rusty Sword" && i.rarity == RARITY.RARE && i.blessing == 3);
            // The sword model attached by SpawnWeapon must leave the player's hierarchy, within
            // the shorter wait passed to Until.
            Assert.True(World.Until(() => !GOD.mainPlayer.GetComponentsInChildren<Transform>().Any(t => t.name == "Rusty Sword"), 1));

            inv.Add("Small Potion", 2);
            stats[STATS.HP] = 50;
            inv.Equip(Slot("Small Potion"));
            // One potion heals 30, so HP goes from 50 to 80.
            Assert.Equal(80, stats[STATS.HP]);
            stats[STATS.HP] = 90;
            inv.Equip(Slot("Small Potion"));
            // From 90, another 30 would pass the maximum, and the test expects HP to stop at
            // MAX_HP.
            Assert.Equal(maxHp, stats[STATS.HP]);
            Assert.Equal(-1, Slot("Small Potion"));
            // Using a consumable restores HP but leaves MAX_HP where it was.
            Assert.Equal(maxHp, stats[STATS.MAX_HP]);
        }

        [Fact]
        public void APercentageItemStaysOneInTheBagAndUnequippingTakesBackOnlyWhatTheCapLetIn()
        {
            var me = Enter("i2p", 0);
            var inv = me.MyInventory;
            var stats = me.MyStats.statList;
            // A copy of the shirt, so the percentage flag and the HP value do not touch the
            // catalogue item.
            var charm = new Item(ITEMLIST.GetItem("Cloth Shirt")) { percentageBasedStats = true };
            charm.WeaponStats.statList[STATS.HP] = 50;                      // half the max HP
            inv.Add(charm);
            int maxHp = stats[STATS.MAX_HP], maxSp = stats[STATS.MAX_SP];
            // Only 10 HP of room is left, far less than half the maximum.
            stats[STATS.HP] = maxHp - 10;
            inv.Equip(Slot("Cloth Shirt"));
            Assert.Equal(maxHp, stats[STATS.HP]);                           // capped: 10 let in
            inv.Dequip((int)ATTACH_SLOT.BODY);
            // Unequipping takes back only the 10 that was let in, not half of MAX_HP, so HP
            // returns to max − 10. MAX_SP ends where it started.
            Assert.Equal((maxHp - 10, maxSp), (stats[STATS.HP], stats[STATS.MAX_SP]));
        }

        [Fact]
        public void AFreshInventoryTakesItemsAFullBagKeepsTheEquippedOneAndCraftingTakesNothingUnlessItCrafts()
        {
            // Builds a KEY item through the full constructor. Only the name and whether it stacks
            // differ between calls.
            Item Make(string name, bool stacks) => new Item(name, "", ITEMTYPE.KEY, new Stats(), 1, 0, 0, 1, 1, 5) { stacks = stacks };
            var key = Make("Key", false);
            key.use[ITEMTYPE.KEY]();                                        // an item made whole has its use actions
            // The KEY use action marks the item as attached.
            Assert.True(key.isAttached);

            // A bare inventory that belongs to no being, used to test its rules on their own.
            var inv = new RPGBox.Storage.Inventory();
            // An empty inventory finds nothing (-1) and has no equipped weapon.
            Assert.Equal((-1, (Item)null), (inv.FindPos("Key"), inv.GetEquippedWeapon()));
            inv.AddEquip(key);
            // The key goes to the HEAD slot.
            Assert.Equal("Key", inv.FindEquip(ATTACH_SLOT.HEAD).name);
            while (inv.Add(Make("Stone", false))) { }
            // Add returns false once the bag is full, which happens after 100 separate
            // non-stacking stones.
            Assert.Equal(100, inv.Items.Count(i => i.name == "Stone"));
            inv.Dequip((int)ATTACH_SLOT.HEAD);                              // no room: it stays on
            Assert.Equal("Key", inv.FindEquip(ATTACH_SLOT.HEAD).name);
            // Freeing bag slot 0 gives the key somewhere to go.
            inv.Remove(0);
            inv.Dequip((int)ATTACH_SLOT.HEAD);
            // The unequipped key lands in slot 0, the one just freed, and the HEAD slot is left
            // empty.
            Assert.Equal((0, true), (inv.FindPos("Key"), inv.FindEquip(ATTACH_SLOT.HEAD).Empty()));

            // The global catalogue and being list are swapped below. They are saved here and
            // restored in finally, so later tests see the real ones even if an assert fails.
            var catalogue = ITEMLIST.AllItems;
            var beings = SYSTEM.AllBeings;
            var holder = new GameObject("Crafter");
            // The holder is inactive, so the Player component added to it does not get Awake
            // called by Unity.
            holder.SetActive(false);
            var crafter = holder.AddComponent<Player>();
            try
            {
                var charm = Make("Charm", false);
                charm.craftingLevelRequirement = 2;
                charm.craftingRequirements.Add(new CraftingData { name = "Herb", amount = 2 });
                charm.craftingRequirements.Add(new CraftingData { name = "Stone", amount = 1 });
                // A three-item catalogue in which only Herb stacks, so two herbs fill one slot.
                ITEMLIST.AllItems = new[] { charm, Make("Herb", true), Make("Stone", false) };
                // The crafter is the only being that Craft can see.
                SYSTEM.AllBeings = new List<Being> { crafter };
                crafter.MyInventory.Add("Herb", 2);
                crafter.MyInventory.Add("Stone", 1);
                Assert.Null(SYSTEM.Craft("Charm", 0));                      // level 1 of 2
                // Level 3 passes the requirement of 2, leaving only the ingredients to check.
                crafter.level = 3;
                crafter.MyInventory.Remove("Stone");
                Assert.Null(SYSTEM.Craft("Charm", 0));                      // no stone: the herbs stay
                Assert.Equal(2, crafter.MyInventory.Find("Herb").amount);
                crafter.MyInventory.Add("Stone", 1);
                // A successful craft returns the catalogue's own Charm object, not a copy.
                Assert.Same(charm, SYSTEM.Craft("Charm", 0));
                // Both ingredients are used up completely, so neither is found afterwards.
                Assert.Equal((-1, -1), (crafter.MyInventory.FindPos("Herb"), crafter.MyInventory.FindPos("Stone")));
            }
            finally
            {
                ITEMLIST.AllItems = catalogue;
                SYSTEM.AllBeings = beings;
                UnityEngine.Object.DestroyImmediate(holder);
            }
        }

        // ---- stats window ----

        [Fact]
        public void StatsWindowShowsStatsAndEquipmentAndAClickUnequipsAndSaves()
        {
            var me = Enter("i3", 0);
            var inv = me.MyInventory;
            inv.Add("Cloth Shirt", 1);
            // The shirt is equipped before the window opens, so the slot, tooltip and SP value all
            // reflect it.
            inv.Equip(Slot("Cloth Shirt"));
            int sp = me.MyStats.statList[STATS.MAX_SP];

            World.Run("click StatsToggleButton");                          // statAllocation's toggle on the HUD
            Assert.True(Gui.statWindow.activeSelf);
            World.Run("wait 0.1");
            Assert.Equal("i3", Gui.playerName.text);
            // The header names the job, which Enter seeded as the default BERSERKER.
            Assert.Equal("Main Stats - BERSERKER", Gui.mainStatText.text);
            // Row 1 of the stats list is SP, and its value is the current MAX_SP with the shirt
            // on.
            Assert.Equal(("SP", sp.ToString()), (Gui.statList[1].text, Gui.statValues[1].text));
            Assert.Equal("Wood Affinity", Gui.statList[15].text);
            Assert.Equal("ARMORIcon", Gui.equipmentSlots[(int)ATTACH_SLOT.BODY].mainTexture.name);

            // Setting the button's state to Hover inside a frame brings up the tooltip without
            // moving a mouse.
            Commands.InFrame(() => Gui.equipmentSlotButtons[(int)ATTACH_SLOT.BODY].state = UIButtonColor.State.Hover);
            Assert.Equal("Cloth Shirt", Gui.StatsTooltipTitle.text);
            Assert.Equal("Lvl:1  Phy Def:0  Phy Eva:0  Mag Def:0  Mag Eva:0", Gui.StatsTooltipDetails.text);

            World.Run("click EquipSlotBODY");
            Assert.True(inv.FindEquip(ATTACH_SLOT.BODY).Empty());
            // Unequipping the shirt takes off the 1 MAX_SP it added.
            Assert.Equal(sp - 1, me.MyStats.statList[STATS.MAX_SP]);
            int bag = Slot("Cloth Shirt");
            Assert.True(bag >= 0);
            Assert.Null(Gui.equipmentSlots[(int)ATTACH_SLOT.BODY].mainTexture);
            // The save must drop the BODY equipment row (key -2 minus the slot) and add a row for
            // the shirt's new bag slot.
            WaitSaved(a => !a.Inventory.ContainsKey(-2 - (int)ATTACH_SLOT.BODY) && a.Inventory.ContainsKey(bag), "i3");

            World.Run("click StatExitButton");
            Assert.False(Gui.statWindow.activeSelf);
            // C reopens the window that the exit button closed.
            World.Run("key C");
            Assert.True(Gui.statWindow.activeSelf);
        }

        // ---- legacy windows, deletion overlay, item panels ----

        [Fact]
        public void LegacyStatsAndNineSlotWindowsOpen()
        {
            Enter("i4", 0);
            World.Run("gui CharacterStats", "wait 0.1");
            // LastFrameControls records the immediate-mode controls drawn in the last frame, so
            // the legacy window is checked by its labels.
            Assert.Contains(GUI.LastFrameControls, c => c.Text == "Name: " && c.Kind == "Label");
            Assert.Contains(GUI.LastFrameControls, c => c.Text == "Defense: 0");

            var legacy = UnityEngine.Object.FindObjectOfType<basicWindow>();
            World.Run("key I");
            Assert.True(legacy.on);
            World.Run("key I");
            Assert.False(legacy.on);
        }

        [Fact]
        public void RightClicksSelectSlotsAndTheOverlayOpensAfterClearing()
        {
            Enter("i5", 0);
            World.Run("key I", "wait 0.1");
            var overlay = Gui.InventoryWindow.GetComponent<inventoryGUI>();
            // The deletion overlay starts hidden, with alpha 0.
            Assert.Equal(0f, overlay.overlayWidget.alpha);

            // With Mouse1 held, clicking InventorySlot3 selects bag index 2 for deletion and shows
            // its selection texture.
            World.Run("hold Mouse1", "click InventorySlot3");
            Assert.Equal(new object[] { 2 }, overlay.selectedForDeletion.ToArray());
            Assert.True(overlay.selectionTexture[2].enabled);
            // A second right click on the same slot removes it from the selection.
            World.Run("click InventorySlot3");
            Assert.Empty(overlay.selectedForDeletion);
            Assert.False(overlay.selectionTexture[2].enabled);

            World.Run("release Mouse1", "click ClearInventoryButton", "click InventorySlot4");   // a left click: nothing
            Assert.Equal(0f, overlay.overlayWidget.alpha);
            // After Clear, a right click on a slot brings up the overlay and its delete frame.
            World.Run("hold Mouse1", "click InventorySlot4", "release Mouse1");
            Assert.Equal(1f, overlay.overlayWidget.alpha);
            Assert.Equal(1f, overlay.deleteFrame.alpha);
            World.Run("click CancelDeleteButton");
            // Cancelling hides the cancel frame again.
            Assert.Equal(0f, overlay.cancelFrame.alpha);
        }

        /// <summary>Draws requestBox's panels in an OnGUI pass, as their callers would.</summary>
        sealed class PanelDriver : MonoBehaviour
        {
            /// <summary>
            /// Tests point this at the panel method they want drawn. It is called once every OnGUI
            /// pass, and null draws nothing.
            /// </summary>
            public static Action Draw;
            void OnGUI() => Draw?.Invoke();
        }

        [Fact]
        public void ItemPanelsShowTheSelectedItemAndTheDialogAnswers()
        {
            Enter("i6", 0);
            var box = UnityEngine.Object.FindObjectOfType<requestBox>();
            box.dataLocationsWeapon[1] = new Rect(10, 10, 50, 20);          // the arrays the statics share
            box.dataLocationsConsumable[1] = new Rect(20, 40, 50, 20);
            // The driver object stays for the rest of the run. Setting Draw to null at the end is
            // what stops it drawing.
            new GameObject("PanelDriver").AddComponent<PanelDriver>();
            var answers = new List<ANSWER>();

            requestBox.selectedItem = new Item(ITEMLIST.GetItem("Rusty Sword")) { blessing = 2 };
            // Stats are computed before drawing. With blessing 2, the panel shows Weapon Attack:
            // 3, by the same form as the blessed sword: 1.0 × 1 × 2 plus COMMON's 1.
            requestBox.selectedItem.CalculateWeaponStats();
            PanelDriver.Draw = requestBox.showWeaponItemInfo;
            World.Run("wait 0.1");
            Assert.Contains(GUI.LastFrameControls, c => c.Kind == "Box" && c.Text == "Rusty Sword");
            Assert.Contains(GUI.LastFrameControls, c => c.Text == "Weapon Attack: 3");

            requestBox.selectedItem = new Item(ITEMLIST.GetItem("Small Potion"));
            PanelDriver.Draw = requestBox.showConsumableItemInfo;
            World.Run("wait 0.1");
            // The Consumable label is drawn at the rect seeded into dataLocationsConsumable[1].
            Assert.Equal(new Rect(20, 40, 50, 20), GUI.LastFrameControls.Single(c => c.Text == "Consumable").Rect);

            // The dialog is redrawn every pass, and each pass records its answer.
            PanelDriver.Draw = () => answers.Add(box.showDialog("Trade", "Accept?", "OK", "Cancel"));
            // Cancel gives FALSE and OK gives TRUE. The passes after them, with no click, give
            // NO_ANSWER, which ends up last.
            World.Run("gui Cancel", "gui OK", "wait 0.1");
            Assert.Contains(ANSWER.FALSE, answers);
            Assert.Contains(ANSWER.TRUE, answers);
            Assert.Equal(ANSWER.NO_ANSWER, answers.Last());
            PanelDriver.Draw = null;
        }

        // ---- item stats, catalogue ----

        [Fact]
        public void StatsComeFromJobLevelBlessingAndRarityByArmourTypeAndSlot()
        {
            int Weapon(JOB job, int level, int blessing, RARITY rarity)
            {
                var w = new Item { job = job, level = level, blessing = blessing, rarity = rarity };
                w.CalculateWeaponStats();
                return w.WeaponStats.statList[STATS.PHYSICAL_ATTACK];
            }
            // 51 is the berserker factor 1.0 × level 10 × blessing 5 = 50, plus 1 for COMMON.
            Assert.Equal(51, Weapon(JOB.BERSERKER, 10, 5, RARITY.COMMON));
            Assert.Equal(62, Weapon(JOB.KNIGHT, 10, 5, RARITY.RARE));        // (int)47.5 + 15
            // Level 0 makes the product zero, so 35 is the ORIGINAL addend alone.
            Assert.Equal(35, Weapon(JOB.RUNECASTER, 0, 9, RARITY.ORIGINAL));
            Assert.Equal(5, Weapon(JOB.NONE, 10, 5, RARITY.UNCOMMON));

            Item Armour(ARMOR_TYPES armour, ATTACH_SLOT slot)
            {
                var a = new Item { type = ITEMTYPE.ARMOR, job = JOB.WAVEMASTER, level = 3, blessing = 5, rarity = RARITY.RARE, equipmentSlot = slot };
                a.armorData.armorT = armour;
                // Attack is zeroed first so that the armour checks below see only what
                // CalculateArmorStats writes.
                a.WeaponStats.statList[STATS.PHYSICAL_ATTACK] = 0;
                a.CalculateArmorStats();
                return a;
            }
            var s = Armour(ARMOR_TYPES.LIGHT, ATTACH_SLOT.BODY).WeaponStats.statList;    // (int)(0.26 * 15) + 15
            // Light body armour puts the whole value into MAX_SP, and heavy body armour puts it
            // into MAX_HP.
            Assert.Equal((18, 0), (s[STATS.MAX_SP], s[STATS.MAX_HP]));
            s = Armour(ARMOR_TYPES.HEAVY, ATTACH_SLOT.BODY).WeaponStats.statList;
            Assert.Equal((0, 18), (s[STATS.MAX_SP], s[STATS.MAX_HP]));
            s = Armour(ARMOR_TYPES.MEDIUM, ATTACH_SLOT.ACCESSORY2).WeaponStats.statList;
            // Medium armour in an accessory slot splits it into MAX_HP and physical defence, with
            // nothing in dexterity.
            Assert.Equal((18, 18, 0), (s[STATS.MAX_HP], s[STATS.PHYSICAL_DEFENSE], s[STATS.DEXTERITY]));
            s = Armour(ARMOR_TYPES.LIGHT, ATTACH_SLOT.LEFT_HAND).WeaponStats.statList;
            // Light armour in the left hand puts it into both accuracy stats.
            Assert.Equal((18, 18), (s[STATS.PHYSICAL_ACCURACY], s[STATS.MAGIC_ACCURACY]));
            // A default Item already has a stat list that reads zero.
            Assert.Equal(0, new Item().WeaponStats.statList[STATS.MAX_STAMINA]);
        }

        [Fact]
        public void CatalogueSpellsAndIconsAreTheScenes()
        {
            // Reaching the login screen is enough to load the catalogue, spells and icons; no
            // account is used.
            World.LoginScreen();
            Assert.Equal(1, ITEMLIST.GetItemId("Cloth Shirt"));
            Assert.Equal(-1, ITEMLIST.GetItemId("Golden Crown"));
            // An unknown name gives id -1 and an empty item rather than null.
            Assert.True(ITEMLIST.GetItem("Golden Crown").Empty());
            Assert.Equal(10, ITEMLIST.GetItem("Small Potion").Price);
            Assert.Equal(10, Spell.FindSpell(ITEMLIST.GetItem("Rusty Sword").spells[0]).damage);

            // An item of no type has no icon.
            Assert.Null(GOD.systemHolder.GetIcon(new Item()));
            Assert.Equal("CONSUMABLEIcon", GOD.systemHolder.GetIcon(ITEMLIST.GetItem("Small Potion")).name);
            Assert.Equal("ARMORIcon", GOD.systemHolder.GetIcon(ITEMLIST.GetItem("Cloth Shirt")).name);
            GOD.systemHolder.IconList[3].IconName = "Cloth Shirt";             // a named icon wins over the type's
            // The entry at index 3 is the one whose texture is KEYIcon, so naming it after the
            // shirt makes it win over the ARMORIcon chosen by type.
            Assert.Equal("KEYIcon", GOD.systemHolder.GetIcon(ITEMLIST.GetItem("Cloth Shirt")).name);
        }

        // ---- saves, shop ----

        [Fact]
        public void BoughtAndEquippedItemsAndGoldLoadAgainAndSoldOnesStayGone()
        {
            var me = Enter("i9", 100);
            WalkToShop();
            // Shop buttons are numbered from 1. Buying a 50 GP sword and two 10 GP potions leaves
            // 100 − 70 = 30.
            World.Run("key E", "click ShopBuy1", "click ShopBuy3", "click ShopBuy3");    // a sword, two potions
            Assert.Equal(30, me.MyInventory.Gold);
            World.Run("click ShopCloseButton", "key I", "click InventorySlot" + (Slot("Rusty Sword") + 1), "key I");
            int attack = me.MyStats.statList[STATS.PHYSICAL_ATTACK];
            // In sell mode the buttons follow bag slots. Selling one potion pays 85 % of 10 = 8.5,
            // and the 38 asserted below shows it is truncated to 8.
            World.Run("key E", "click ShopToggleButton", "click ShopBuy" + (Slot("Small Potion") + 1));   // sell one potion
            Assert.Equal(38, me.MyInventory.Gold);
            // The server must hold the gold of 38 and one row with id 2 and amount 1 before the
            // next login is made.
            WaitSaved(a => a.GetStat(Account.Gold) == 38 && a.Inventory.Values.Any(r => r[0] == 2 && r[1] == 1) && a.Inventory.ContainsKey(-5), "i9");

            me = LoginAgain("i9", 38, JOB.BERSERKER);
            Assert.Equal("Rusty Sword", me.MyInventory.FindEquip(ATTACH_SLOT.RIGHT_HAND).name);
            // The loaded sword gives the same attack as the equipped one did, so the stats were
            // reapplied on load.
            Assert.Equal(attack, me.MyStats.statList[STATS.PHYSICAL_ATTACK]);
            Assert.Equal(1, me.MyInventory.Find("Small Potion").amount);
            Assert.Equal(-1, Slot("Cloth Shirt"));
            World.Run("key C", "wait 0.1");
            // Row 2 of the stats window shows physical attack.
            Assert.Equal(attack.ToString(), Gui.statValues[2].text);

            // The load packed the potion into slot 0 (it was saved in slot 1); a shirt bought now
            // goes to slot 1 and the potion must survive the save.
            Assert.Equal(0, Slot("Small Potion"));
            WalkToShop();
            World.Run("key E", "click ShopBuy2");
            // The save must count three rows with a non-negative first value, so the new shirt did
            // not overwrite the potion's row.
            WaitSaved(a => a.Inventory.Values.Count(r => r[0] >= 0) == 3, "i9");
            // 8 is the 38 left after the 30 GP shirt.
            me = LoginAgain("i9", 8, JOB.BERSERKER);
            Assert.Equal((1, 1), (me.MyInventory.Find("Small Potion").amount, me.MyInventory.Items.Count(i => i.name == "Cloth Shirt")));
        }

        [Fact]
        public void EOpensTheShopNearTheShopkeeperAndItClosesOutOfRange()
        {
            Enter("i10", 0);
            World.Run("key E");
            Assert.False(Gui.ShowShop);                                     // out of reach at the spawn point

            WalkToShop();
            World.Run("wait 0.1");
            // Near the shopkeeper an immediate-mode prompt is drawn.
            Assert.Contains(GUI.LastFrameControls, c => c.Text == "[e] to shop.");
            World.Run("key E");
            Assert.True(Gui.shopWindow.activeSelf);
            Assert.Equal(("Rusty Sword - x1", "A worn blade.", "BUY - 50 GP"), (Gui.shopItemTitles[0].text, Gui.shopItemDescriptions[0].text, Gui.purchaseButtons[0].text));
            Assert.Equal("BUY - 10 GP", Gui.purchaseButtons[2].text);
            // The fourth title is empty, so the first page lists three items.
            Assert.Equal("", Gui.shopItemTitles[3].text);
            Assert.Equal("WEAPONIcon", Gui.shopItemIcons[0].mainTexture.name);
            Assert.Equal("SELL", Gui.sellText.text);

            World.Run("click ShopNextPageButton");
            // Page 2 has nothing on it.
            Assert.Equal((2, ""), (GOD.ShopHolder.ActivePage, Gui.shopItemTitles[0].text));
            World.Run("click ShopPreviousPageButton");
            Assert.Equal((1, "Rusty Sword - x1"), (GOD.ShopHolder.ActivePage, Gui.shopItemTitles[0].text));

            // Moving back to the spawn point closes the open shop on its own.
            Commands.InFrame(() => GOD.mainPlayer.transform.position = Scenes.SpawnPoint);
            World.Run("wait 0.1");
            Assert.False(Gui.shopWindow.activeSelf);

            WalkToShop();
            World.Run("key E", "click ShopLeaveButton");
            Assert.False(Gui.ShowShop);
            // Both the Leave and Close buttons shut the shop.
            World.Run("key E", "click ShopCloseButton");
            Assert.False(Gui.ShowShop);
        }

        [Fact]
        public void BuyingTakesThePriceSellingPays85PercentAndShortGoldChangesNothing()
        {
            var me = Enter("i11", 60);
            var inv = me.MyInventory;
            WalkToShop();
            World.Run("key E", "click ShopBuy1");
            // 60 − 50 for the sword leaves 10.
            Assert.Equal(10, inv.Gold);
            Assert.Equal(0, Slot("Rusty Sword"));
            Assert.True(Said("You just obtained Rusty Sword !"));
            WaitSaved(a => a.GetStat(Account.Gold) == 10 && a.Inventory.ContainsKey(0), "i11");

            World.Run("click ShopBuy2");                                    // the shirt costs 30
            Assert.Equal((10, -1), (inv.Gold, Slot("Cloth Shirt")));

            World.Run("click ShopToggleButton");
            // Selling the sword is offered at 42, which is 85 % of 50 = 42.5 truncated.
            Assert.Equal(("BUY", "Rusty Sword - x1", "Sell - 42 GP"), (Gui.sellText.text, Gui.shopItemTitles[0].text, Gui.purchaseButtons[0].text));
            inv.Add("Small Potion", 3);
            // Toggling twice rebuilds the sell list so it includes the potions that were just
            // added.
            World.Run("click ShopToggleButton", "click ShopToggleButton");
            World.Run("click ShopBuy2");                                    // one of the three potions: 85 % of 10
            // 10 + 8 from one potion gives 18, and two potions are left.
            Assert.Equal((18, 2), (inv.Gold, inv.Find("Small Potion").amount));
            Assert.Equal("Small Potion - x2", Gui.shopItemTitles[1].text);
            World.Run("click ShopBuy1");
            // Selling the sword adds 42: 18 + 42 = 60, and its slot is emptied.
            Assert.Equal((60, -1), (inv.Gold, Slot("Rusty Sword")));
            Assert.True(Said("You just obtained 42GP !"));
            // The saved rows must show slot 0 gone and slot 1 holding two potions.
            WaitSaved(a => a.GetStat(Account.Gold) == 60 && !a.Inventory.ContainsKey(0) && a.Inventory.TryGetValue(1, out var row) && row[1] == 2, "i11");
        }

        [Fact]
        public void CustomCurrencyIsCountedAndAFullBagRefuses()
        {
            var me = Enter("i11c", 0);
            var inv = me.MyInventory;
            var shop = GOD.ShopHolder.allNPCShops[0];
            // The shop now charges in potions. Only the second item, the shirt, is given a custom
            // price, of 1.
            shop.UsingCustomCurrency = true;
            shop.CustomCurrencyName = "Small Potion";
            shop.ShopItems[1].customCurrencyPrice = 1;
            WalkToShop();

            World.Run("key E", "click ShopBuy2");                           // no potion at all
            Assert.Equal(-1, Slot("Cloth Shirt"));
            // The button shows the price in the custom currency's name.
            Assert.Equal("BUY - 1 Small Potion", Gui.purchaseButtons[1].text);
            inv.Add("Small Potion", 2);
            World.Run("click ShopBuy2");
            Assert.True(Slot("Cloth Shirt") >= 0);
            // Buying takes one of the two potions.
            Assert.Equal(1, inv.Find("Small Potion").amount);
            WaitSaved(a => a.Inventory.Values.Any(r => r[0] == 2 && r[1] == 1) && a.Inventory.Values.Any(r => r[0] == 1), "i11c");

            // Every empty bag slot is filled with a sword, so the bag has no room left.
            for (int i = 0; i < inv.Items.Count; i++) if (inv.Items[i].Empty()) inv.Items[i] = new Item(ITEMLIST.GetItem("Rusty Sword"));
            World.Run("click ShopBuy2");
            // The full bag refuses the purchase, so there is still only one shirt.
            Assert.Equal(1, inv.Items.Count(i => i.name == "Cloth Shirt"));
            Assert.True(Said("Sorry, your inventory is full..."));
        }

        // ---- crafting, store ----

        [Fact]
        public void CraftingConsumesIngredientsAndTheStoreAndTradeMoveItems()
        {
            var me = Enter("i12", 100);
            var inv = me.MyInventory;
            // Craft looks only at AllBeings, so the list is set to just this player.
            SYSTEM.AllBeings = new List<Being> { me };
            var sword = ITEMLIST.GetItem("Rusty Sword");
            // GetItem returns the catalogue object itself (Craft gives back the same one below),
            // so the requirement is added where Craft will read it.
            sword.craftingRequirements.Add(new CraftingData { name = "Small Potion", amount = 3 });

            Assert.Null(SYSTEM.Craft("Rusty Sword", 0));                    // no potions
            inv.Add("Small Potion", 3);
            Assert.Same(sword, SYSTEM.Craft("Rusty Sword", 0));
            Assert.Equal(-1, Slot("Small Potion"));
            // Slots emptied by crafting hold empty items, never null.
            Assert.All(inv.Items, i => Assert.NotNull(i));
            // Using up potions in the bag leaves the catalogue potion's amount at 1.
            Assert.Equal(1, ITEMLIST.GetItem("Small Potion").amount);

            var store = new Store { selectedItem = 0 };
            store.products.Add(ITEMLIST.GetItem("Cloth Shirt"));
            // products.Add puts the shirt at index 0, the selected one. Buying it takes 30: 100 →
            // 70.
            store.buy();
            Assert.Equal(70, inv.Gold);
            // The bag gets its own copy, not the store's object.
            Assert.NotSame(store.products.Items[0], inv.Items[Slot("Cloth Shirt")]);
            store.products.Items[0].Price = 500;
            store.buy();
            // A price of 500 is more than the 70 held, so nothing changes.
            Assert.Equal((70, 1), (inv.Gold, inv.Items.Count(i => i.name == "Cloth Shirt")));
            store.sell();                                                   // the shirt in bag slot 0: its own 30
            Assert.Equal((100, -1), (inv.Gold, Slot("Cloth Shirt")));

            var other = new GameObject("Trader");
            other.SetActive(false);
            var them = other.AddComponent<Player>();
            inv.Add("Small Potion", 5);
            them.MyInventory.Add("Rusty Sword", 1);
            Item mine = inv.Find("Small Potion"), theirs = them.MyInventory.Find("Rusty Sword");
            // Two of my five potions are swapped for their one sword.
            SYSTEM.Trade(me, ref mine, 2, them, ref theirs, 1);
            Assert.Equal((3, 1), (inv.Find("Small Potion").amount, inv.Find("Rusty Sword").amount));
            Assert.Equal((2, 0), (them.MyInventory.Find("Small Potion").amount, them.MyInventory.Find("Rusty Sword").amount));
            store.selectedItem = Slot("Small Potion");
            store.sell();                                                   // one of the three at 10
            // The store pays the potion's full price of 10, not 85 %: 100 + 10 = 110.
            Assert.Equal((110, 2), (inv.Gold, inv.Find("Small Potion").amount));
        }
    }
}
