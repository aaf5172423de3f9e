using UnityEngine;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Storage;

/// <summary>
/// Trading between two players; on every player object. The local player's controller runs the
/// trade with TradeTarget: the request, its own offer (items from the bag and gold), acceptance
/// and the exchange. The partner's controller mirrors the partner's offer and acceptance as
/// NetworkController receives them ("synchTrade", "acceptTrade").
///
/// The exchange: each side, once it has accepted, waits until it sees the partner accept too.
/// Then the side whose name sorts first does its half (gives its offer, takes the partner's)
/// and sends "sendExecuteTrade"; the other side does its half on "executeTrade". An accepted
/// offer is locked; a change of the other offer clears both acceptances.
/// </summary>
public class TradeController : MonoBehaviour
{
    /// <summary>
    /// One offered stack: Amount units of the item Name with this blessing and rarity.
    /// </summary>
    [System.Serializable]
    public class TradeInfo
    {
        public string Name = string.Empty;
        public int Amount;
        public int Blessing;
        public RARITY Rarity;
        public Texture ItemIcon;
    }

    /// <summary>
    /// Offer slots: centralGUI shows 15 of each side's (myTradeTexture, theirTradeTexture).
    /// </summary>
    const int Slots = 15;
    /// <summary>
    /// Gold added or taken by one press of the GP buttons.
    /// </summary>
    const int GpStep = 100;

    public bool Accept;
    public TradeInfo[] tradeItems = NewSlots();

    GameObject tradeTarget;
    bool on;
    int gpSending;
    GameObject requestedTarget;

    /// <summary>
    /// The other player of the trade or of the request. The local player keeps its partner while
    /// a trade runs: a request from a third player does not replace it.
    /// </summary>
    public GameObject TradeTarget
    {
        get { return tradeTarget; }
        set
        {
            if (on && IsLocal)
                return;
            tradeTarget = value;
        }
    }

    /// <summary>
    /// Whether a trade is running. On the local player, turning it on opens the trade window
    /// with a fresh offer, and turning it off ends the trade and closes the window.
    /// </summary>
    public bool On
    {
        get { return on; }
        set
        {
            bool was = on;
            on = value;
            if (!IsLocal)
                return;
            if (value && !was)
                Open();
            else if (!value && (was || requestedTarget != null))
                Close();
        }
    }

    /// <summary>
    /// Gold offered. On the local player it cannot change once accepted, and a change clears the
    /// partner's acceptance.
    /// </summary>
    public int GpSending
    {
        get { return gpSending; }
        set
        {
            if (value != gpSending && on && IsLocal)
            {
                if (Accept)
                    return;
                OfferChanged();
            }
            gpSending = value;
        }
    }

    bool IsLocal { get { return GOD.mainPlayer == gameObject; } }

    TradeController Partner { get { return TradeTarget.GetComponent<TradeController>(); } }

    string PartnerName { get { return TradeTarget.GetComponent<Player>().Name; } }

    Inventory MyInventory { get { return GetComponent<Player>().MyInventory; } }

    void Awake()
    {
        // Each player gets its own slots, also when its object is a copy of another.
        tradeItems = NewSlots();
    }

    void Update()
    {
        if (!on || !IsLocal)
            return;
        if (TradeTarget == null)
        {
            // The partner has left.
            On = false;
            return;
        }
        if (Accept && Partner.Accept && string.CompareOrdinal(GetComponent<Player>().Name, PartnerName) < 0)
        {
            string partnerName = PartnerName;
            TradeExecute();
            GOD.netController.SendTradeExecuteNotification(partnerName);
        }
    }

    /// <summary>
    /// Asks TradeTarget to trade ("sendRequestTrade"); their acceptance turns On.
    /// </summary>
    public void StartTradeRequest()
    {
        if (on || TradeTarget == null || TradeTarget == gameObject)
            return;
        requestedTarget = TradeTarget;
        GOD.netController.SendTradeRequestNotification(PartnerName);
        GOD.SendSystemMessage("Trade request sent to " + PartnerName + ".");
    }

    /// <summary>
    /// Accepts the request from TradeTarget: tells the requester and opens the trade.
    /// </summary>
    public void AcceptTradeRequest()
    {
        if (!HasIncomingRequest())
            return;
        GOD.netController.SendAcceptRequestNotification(PartnerName);
        GOD.guiHolder.TradeRequestWindowOff();
        On = true;
    }

    /// <summary>
    /// Declines the request from TradeTarget: tells the requester and closes the request.
    /// </summary>
    public void DeclineTradeRequest()
    {
        if (!HasIncomingRequest())
            return;
        GOD.netController.SendDeclineRequestNotification(PartnerName);
        TradeTarget = null;
        GOD.guiHolder.TradeRequestWindowOff();
        GOD.guiHolder.TradeWindowOff();
    }

    /// <summary>
    /// Accepts the trade as both offers stand now ("sendAcceptTrade"), if the partner's offer
    /// fits in the bag.
    /// </summary>
    public void ExecuteTrade()
    {
        if (!on || TradeTarget == null || Accept)
            return;
        if (!HasRoomFor(Partner))
        {
            GOD.SendSystemMessage("Your inventory has no room for this trade.");
            return;
        }
        Accept = true;
        // The latest offer goes out before the acceptance.
        GOD.netController.UpdateTrade();
        GOD.netController.SendAcceptTradeNotification(PartnerName, GpSending);
    }

    /// <summary>
    /// Cancels the running trade for both players ("sendEndTrade").
    /// </summary>
    public void TerminateTrade()
    {
        if (!on)
            return;
        if (TradeTarget != null)
            GOD.netController.SendEndTradeNotification(PartnerName);
        On = false;
    }

    public void AddGp()
    {
        if (!on || Accept)
            return;
        GpSending = Mathf.Min(GpSending + GpStep, MyInventory.Gold);
    }

    public void SubtractGp()
    {
        if (!on || Accept)
            return;
        GpSending = Mathf.Max(GpSending - GpStep, 0);
    }

    /// <summary>
    /// add: offers one more unit of the bag item at position and returns its offer slot.
    /// Otherwise takes one unit of offer slot position back and returns that slot. -1 when
    /// nothing changed (no trade, offer accepted, empty or equipped item, all of it offered, no
    /// free slot).
    /// </summary>
    public int AddOrRemoveInventoryItem(int position, bool add)
    {
        if (!on || Accept)
            return -1;

        if (!add)
        {
            if (position < 0 || position >= tradeItems.Length || tradeItems[position].Name == string.Empty)
                return -1;
            tradeItems[position].Amount--;
            if (tradeItems[position].Amount <= 0)
                ClearSlot(tradeItems[position]);
            OfferChanged();
            return position;
        }

        Inventory inventory = MyInventory;
        if (position < 0 || position >= inventory.Items.Count)
            return -1;
        Item item = inventory.Items[position];
        if (item.Empty() || item.isAttached)
            return -1;

        int slot = FindSlot(tradeItems, item.name, item.blessing, item.rarity);
        int offered = slot >= 0 ? tradeItems[slot].Amount : 0;
        if (offered >= CountInBag(inventory, item.name, item.blessing, item.rarity))
            return -1;
        if (slot < 0)
        {
            slot = FindSlot(tradeItems, string.Empty, 0, RARITY.COMMON);
            if (slot < 0)
                return -1;
            TradeInfo info = tradeItems[slot];
            info.Name = item.name;
            info.Blessing = item.blessing;
            info.Rarity = item.rarity;
            info.Amount = 0;
            info.ItemIcon = GOD.systemHolder.GetIcon(item);
        }
        tradeItems[slot].Amount++;
        OfferChanged();
        return slot;
    }

    /// <summary>
    /// On a partner's controller: the partner's offer and acceptance as last sent by trader. If it
    /// changed while the local player trades with trader, the local acceptance is cleared and the
    /// window redrawn.
    /// </summary>
    public void UpdateTradeItems(string[] names, int[] amounts, int[] blessings, int[] rarities, bool accept, int gp, GameObject trader)
    {
        bool changed = gp != gpSending;
        for (int i = 0; i < tradeItems.Length; i++)
        {
            TradeInfo slot = tradeItems[i];
            if (slot.Name == names[i] && slot.Amount == amounts[i] && slot.Blessing == blessings[i] && slot.Rarity == (RARITY)rarities[i])
                continue;
            changed = true;
            slot.Name = names[i];
            slot.Amount = amounts[i];
            slot.Blessing = blessings[i];
            slot.Rarity = (RARITY)rarities[i];
            slot.ItemIcon = names[i] == string.Empty ? null : GOD.systemHolder.GetIcon(ITEMLIST.GetItem(names[i]));
        }
        Accept = accept;
        gpSending = gp;

        if (!changed)
            return;
        TradeController local = GOD.mainPlayer.GetComponent<TradeController>();
        if (local.on && local.TradeTarget == trader)
        {
            local.Accept = false;
            GOD.guiHolder.RefreshIcons();
        }
    }

    /// <summary>
    /// Does the local half of the exchange once: gives this player's offer and gold, takes the
    /// partner's, saves, and ends the trade.
    /// </summary>
    public void TradeExecute()
    {
        if (!on || TradeTarget == null)
            return;
        TradeController partner = Partner;
        string partnerName = PartnerName;
        Inventory inventory = MyInventory;

        foreach (TradeInfo info in tradeItems)
        {
            if (info.Name != string.Empty && info.Amount > 0)
                RemoveUnits(inventory, info);
        }
        int lost = 0;
        foreach (TradeInfo info in partner.tradeItems)
        {
            if (info.Name != string.Empty && info.Amount > 0)
                lost += AddUnits(inventory, info);
        }
        inventory.Gold = inventory.Gold - Mathf.Min(gpSending, inventory.Gold) + partner.GpSending;
        GOD.saveInventory();

        GOD.SendSystemMessage("Trade with " + partnerName + " completed.");
        if (lost > 0)
            GOD.SendSystemMessage(lost + " item(s) did not fit in your inventory.");
        On = false;
    }

    bool HasIncomingRequest()
    {
        return !on && TradeTarget != null && TradeTarget != requestedTarget;
    }

    void Open()
    {
        // A request sent from the player popup (centralGUI) names no partner here: it is the
        // player that popup was opened on.
        if (tradeTarget == null)
            tradeTarget = PlayerController.SelectedPopupCharacter;
        if (tradeTarget == null)
        {
            on = false;
            return;
        }
        requestedTarget = null;
        ResetOffer();
        Partner.ResetOffer();

        GOD.guiHolder.TradeWindowOn();
        GOD.guiHolder.SetupTrade();
        GOD.guiHolder.RefreshIcons();
    }

    void Close()
    {
        requestedTarget = null;
        ResetOffer();
        tradeTarget = null;
        GOD.guiHolder.TradeWindowOff();
    }

    void ResetOffer()
    {
        foreach (TradeInfo info in tradeItems)
            ClearSlot(info);
        Accept = false;
        gpSending = 0;
    }

    /// <summary>
    /// The partner accepted the offer as it was.
    /// </summary>
    void OfferChanged()
    {
        if (TradeTarget != null)
            Partner.Accept = false;
    }

    /// <summary>
    /// Whether the partner's offer fits, counting the bag entries this player's offer empties.
    /// </summary>
    bool HasRoomFor(TradeController partner)
    {
        Inventory inventory = MyInventory;
        int[] left = new int[inventory.Items.Count];
        int free = 0;
        for (int i = 0; i < left.Length; i++)
        {
            left[i] = inventory.Items[i].Empty() ? 0 : Mathf.Max(1, inventory.Items[i].amount);
            if (inventory.Items[i].Empty())
                free++;
        }
        foreach (TradeInfo info in tradeItems)
        {
            int units = info.Name == string.Empty ? 0 : info.Amount;
            for (int i = 0; i < left.Length && units > 0; i++)
            {
                Item item = inventory.Items[i];
                if (left[i] > 0 && Matches(item, info.Name, info.Blessing, info.Rarity))
                {
                    int take = Mathf.Min(units, left[i]);
                    left[i] -= take;
                    units -= take;
                    if (left[i] == 0)
                        free++;
                }
            }
        }

        int needed = 0;
        foreach (TradeInfo info in partner.tradeItems)
        {
            if (info.Name == string.Empty || info.Amount <= 0)
                continue;
            if (!ITEMLIST.GetItem(info.Name).stacks)
                needed += info.Amount;
            else if (FindStack(inventory, info) < 0)
                needed++;
        }
        return needed <= free;
    }

    static int FindStack(Inventory inventory, TradeInfo info)
    {
        for (int i = 0; i < inventory.Items.Count; i++)
        {
            Item item = inventory.Items[i];
            if (item.stacks && item.name == info.Name && item.blessing == info.Blessing && item.rarity == info.Rarity)
                return i;
        }
        return -1;
    }

    static void RemoveUnits(Inventory inventory, TradeInfo info)
    {
        int units = info.Amount;
        while (units > 0)
        {
            int pos = FindInBag(inventory, info.Name, info.Blessing, info.Rarity);
            if (pos < 0)
                return;
            int take = Mathf.Min(units, Mathf.Max(1, inventory.Items[pos].amount));
            inventory.Remove(pos, take);
            units -= take;
        }
    }

    /// <summary>
    /// Adds the offered units; returns how many found no room.
    /// </summary>
    static int AddUnits(Inventory inventory, TradeInfo info)
    {
        if (ITEMLIST.GetItem(info.Name).stacks)
            return inventory.Add(info.Name, info.Amount, info.Blessing, info.Rarity) ? 0 : info.Amount;
        int lost = 0;
        for (int i = 0; i < info.Amount; i++)
        {
            if (!inventory.Add(info.Name, 1, info.Blessing, info.Rarity))
                lost++;
        }
        return lost;
    }

    static int FindInBag(Inventory inventory, string name, int blessing, RARITY rarity)
    {
        for (int i = 0; i < inventory.Items.Count; i++)
        {
            if (Matches(inventory.Items[i], name, blessing, rarity))
                return i;
        }
        return -1;
    }

    static int CountInBag(Inventory inventory, string name, int blessing, RARITY rarity)
    {
        int count = 0;
        foreach (Item item in inventory.Items)
        {
            if (Matches(item, name, blessing, rarity))
                count += Mathf.Max(1, item.amount);
        }
        return count;
    }

    static bool Matches(Item item, string name, int blessing, RARITY rarity)
    {
        return !item.Empty() && !item.isAttached && item.name == name && item.blessing == blessing && item.rarity == rarity;
    }

    static int FindSlot(TradeInfo[] slots, string name, int blessing, RARITY rarity)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].Name == name && (name == string.Empty || slots[i].Blessing == blessing && slots[i].Rarity == rarity))
                return i;
        }
        return -1;
    }

    static void ClearSlot(TradeInfo info)
    {
        info.Name = string.Empty;
        info.Amount = 0;
        info.Blessing = 0;
        info.Rarity = RARITY.COMMON;
        info.ItemIcon = null;
    }

    static TradeInfo[] NewSlots()
    {
        TradeInfo[] slots = new TradeInfo[Slots];
        for (int i = 0; i < slots.Length; i++)
            slots[i] = new TradeInfo();
        return slots;
    }
}
