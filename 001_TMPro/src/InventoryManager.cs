/*
 * Keeps the player's items and money, grouped per ItemType, and exposes a manager that adds,
 * removes, spends and equips them while raising change callbacks. Data comes from a database
 * default inventory, an InventoryContainer or an InventorySave and is loaded into an
 * InventoryInfo. That InventoryInfo wraps an ItemInventory of per-type ItemList entries plus up to
 * eight equipped consumable slots. The manager's add, remove and money methods change that
 * inventory, then fire their delegates and update new-item marks, ammo abilities and auto-equip.
 * TempInventory swaps in a second InventoryInfo and stashes the first until RestoreSavedInventory,
 * and InventoryType picks which of the two an add or quantity query uses. An InitInventory
 * overload must run before other calls, since m_mainInventory starts null and Reset sets it back
 * to null.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : BaseGameManager
{
    /// <summary>
    /// Signatures for the callback fields further down; each is invoked only after the matching
    /// change has succeeded.
    /// </summary>
    public delegate void CurrencyUpdated(int currentCurrency);
    public delegate void InventoryItemAdded(ItemType type, int itemID);
    public delegate void InventoryItemRemoved(ItemType type, int itemID);
    public delegate void InventoryUpdated();
    public delegate void ItemsAddedEvent(ItemType type, int itemID, int quantity);
    /// <summary>
    /// Consumable picked in the debug window; it persists across frames until it is used on a
    /// target or Reset clears it.
    /// </summary>
    ConsumableItem currentSelectedItem;

    /// <summary>
    /// Non marks no item: AddItem rejects it, UseItem refuses it, CanUseItem treats it as always
    /// usable and FillInventory skips it.
    /// </summary>
    public enum ItemType
    {
        Non,
        Ammo,
        SpudSeed,
        Weapon,
        Gear,
        Quest,
        Consumable,
        Material,
        Recipe,
        Rune
    }

    /// <summary>
    /// Stores one ItemList per ItemType, created on first request; lookups are linear scans over
    /// the lists and then over their entries.
    /// </summary>
    public class ItemInventory
    {
        private List<ItemList> m_itemLists = new List<ItemList>();

        public ItemInventory() { }

        /// <summary>
        /// Rebuilds entries through ItemList.Add instead of keeping the given GameItem objects, so
        /// repeated ids in the source end up merged into one entry through GameItem.Add.
        /// </summary>
        public ItemInventory(List<ItemList> lists)
        {
            for (int i = 0; i < lists.Count; i++)
            {
                AddItemList(lists[i].type, lists[i].items);
            }
        }

        /// <summary>
        /// Loads a save entry by entry through Add, so entries with a quantity of 0 or less are
        /// dropped and repeated ids merge.
        /// </summary>
        public ItemInventory(ItemSave[] save)
        {
            for (int i = 0; i < save.Length; i++)
            {
                Add(save[i].Type, save[i].ID, save[i].Quantity);
            }
        }

        /// <summary>
        /// Unlike Add, this path does not filter quantities of zero or less, so such entries from a
        /// container are kept.
        /// </summary>
        private void AddItemList(ItemType itemType, List<GameItem> infoList)
        {
            ItemList itemList = GetItemList(itemType);
            for (int i = 0; i < infoList.Count; i++)
            {
                itemList.Add(infoList[i].id, infoList[i].Quantity);
            }
        }

        /// <summary>
        /// Never returns null: a missing type gets an empty list appended, so even read-only calls
        /// such as GetQuantity can grow m_itemLists, and lists created this way also appear in Save
        /// output.
        /// </summary>
        public ItemList GetItemList(ItemType itemType)
        {
            for (int i = 0; i < m_itemLists.Count; i++)
            {
                if (m_itemLists[i].type == itemType)
                {
                    return m_itemLists[i];
                }
            }
            return CreateNewList(itemType);
        }

        private ItemList CreateNewList(ItemType itemType)
        {
            ItemList itemList = new ItemList (itemType);
            m_itemLists.Add(itemList);
            return itemList;
        }

        public GameItem Add(GameItem item)
        {
            return Add(item.type, item.id, item.Quantity);
        }

        /// <summary>
        /// Returns the stored entry, new or merged, on success, or null when quantity is zero or
        /// negative; callers treat null as failure.
        /// </summary>
        public GameItem Add (ItemType type, int id, int quantity = 1)
        {
            if(quantity > 0)
            {
                ItemList itemList = GetItemList(type);
                return itemList.Add(id, quantity);
            }
            return null;
        }

        /// <summary>
        /// Drops the whole entry whatever its quantity, including consumables that Remove would
        /// keep at zero.
        /// </summary>
        public bool RemoveAll (ItemType type, int id)
        {
            ItemList itemList = GetItemList(type);
            return itemList.RemoveAll(id);
        }

        public bool Remove(ItemType type, int id, int quantity = 1)
        {
            if(quantity > 0)
            {
                ItemList itemList = GetItemList(type);
                return itemList.Remove(id, quantity);
            }
            return false;
        }

        public int GetQuantity(ItemType type, int id)
        {
            ItemList itemList = GetItemList(type);
            return itemList.Quantity(id);
        }

        public GameItem GetGameItem(ItemType type, int id)
        {
            ItemList itemList = GetItemList(type);
            return itemList.GetInfo(id);
        }

        /// <summary>
        /// Each ItemList here is a fresh wrapper, but ItemList.Save hands back the live items list,
        /// so the result shares entries with this inventory and later changes show through.
        /// </summary>
        public List<ItemList> Save()
        {
            List<ItemList> saveList = new List<ItemList>();
            for (int i = 0; i < m_itemLists.Count; i++)
            {
                saveList.Add(new ItemList(m_itemLists[i].type, m_itemLists[i].Save()));
            }
            return saveList;
        }

        /// <summary>
        /// Concatenates the per-type lists in the order those lists were created; the entries are
        /// the live objects held by the inventory.
        /// </summary>
        public List<GameItem> GetAllItems()
        {
            List<GameItem> allItems = new List<GameItem>();
            for(int i = 0; i < m_itemLists.Count; i++)
            {
                allItems.AddRange(m_itemLists[i].items);
            }
            return allItems;
        }

        /// <summary>
        /// True as soon as any list has an entry, including consumable entries left at quantity 0
        /// by ItemList.Remove.
        /// </summary>
        public bool ContainsItems()
        {
            for(int i = 0; i < m_itemLists.Count; i++)
            {
                if(m_itemLists[i].items.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drawn with GUILayout every frame; only consumables whose ability targets allies get a
        /// button, and the last button clicked in this pass is returned, otherwise null.
        /// </summary>
        public ConsumableItem OnDebugGUI()
        {
            ConsumableItem selectedItem = null;
            for (int i = 0; i < m_itemLists.Count; i++)
            {
                ItemList itemList = m_itemLists[i];
                GUILayout.BeginVertical();
                GUILayout.Label("Items: " + itemList.type);
                foreach(GameItem item in itemList.items)
                {
                    BaseItem baseItem = DatabaseItems.GetItem(itemList.type, item.id);
                    GUILayout.BeginHorizontal();
                    if (itemList.type == ItemType.Consumable)
                    {
                        ConsumableItem cItem = baseItem as ConsumableItem;
                        BaseAbility ability = DatabaseLoader.Abilities.GetAsset(cItem.abilityID);
                        if (ability.side == BaseAbility.TargetSide.Ally)
                        {
                            if (GUILayout.Button(baseItem.Name))
                            {
                                selectedItem = cItem;
                            }
                        }
                        else
                        {
                            GUILayout.Label(baseItem.Name, GUILayout.Width(100));
                        }
                    }
                    else
                    {
                        GUILayout.Label(baseItem.Name, GUILayout.Width(100));
                    }
                    GUILayout.Label(item.Quantity.ToString());
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
            }
            return selectedItem;
        }
    }
    /// <summary>
    /// Per-type list in which each id appears once as long as entries are added through Add; the
    /// list-taking constructor stores the given list as is.
    /// </summary>
    [System.Serializable]
    public class ItemList
    {
        public ItemType type;
        public List<GameItem> items = new List<GameItem>();

        public ItemList()
        {
        }

        public ItemList(ItemType type)
        {
            this.type = type;
        }

        public ItemList(ItemType type, List<GameItem> list)
        {
            this.type = type;
            this.items = list;
        }

        /// <summary>
        /// Finds the entry by id and adds to it, or creates a new GameItem carrying this list's
        /// type; the returned object is the one held in items.
        /// </summary>
        public GameItem Add(int id, int quantity)
        {
            GameItem info = GetInfo(id);
            if (info == null)
            {
                info = new GameItem(this.type, id, quantity);
                items.Add(info);
            }
            else
            {
                info.Add(quantity);
            }
            return info;
        }

        public bool Remove(int id, int quantity)
        {
            GameItem info = GetInfo(id);
            if(info != null)
            {
                bool retVal = info.Remove(quantity);
                // An entry that reached zero or below is dropped only after a successful removal,
                // and consumables stay listed at zero, so equipped slots referring to them still
                // point at a listed entry.
                if(retVal && info.Quantity <= 0 && info.type != ItemType.Consumable)
                {                                       
                    items.Remove(info);
                }
                return retVal;
            }
            return false;
        }

        public bool RemoveAll(int id)
        {
            GameItem info = GetInfo(id);
            if(info != null)
            {
                items.Remove(info);
                return true;
            }
            return false;
        }

        public int Quantity(int id)
        {
            GameItem info = GetInfo(id);
            if(info != null)
            {
                return info.Quantity;
            }
            return 0;
        }

        /// <summary>
        /// Linear search returning the first entry with the id, or null.
        /// </summary>
        public GameItem GetInfo(int id)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].id == id)
                {
                    return items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the live list itself, not a copy.
        /// </summary>
        public List<GameItem> Save()
        {
            return items;
        }
    }

    /// <summary>
    /// GameItem with a stealFactor; the one-argument constructor reads it from the database item of
    /// the same type and id.
    /// </summary>
    [System.Serializable]
    public class StealableGameItem : GameItem
    {
        public int stealFactor;

        public StealableGameItem()
        {
        }

        public StealableGameItem(GameItem item) : base(item)
        {
            stealFactor = DatabaseItems.GetItem(item.type, item.id).stealFactor;
        }

        public StealableGameItem(GameItem item, int stealFactor) : base(item)
        {
            this.stealFactor = stealFactor;
        }

        public StealableGameItem(ItemType type, int id, int quantity, int stealFactor) : base(type, id, quantity)
        {
            this.stealFactor = stealFactor;
        }
    }

    /// <summary>
    /// Pairs a reward amount with the balance before it; AwardMoney fills one.
    /// </summary>
    public class MoneyData
    {
        public int rewardedMoney;
        public int moneyInInventory;
    }

    /// <summary>
    /// Serializable form of an inventory, currency plus per-type lists, as read from default
    /// inventories and by TempInventory.
    /// </summary>
    [System.Serializable]
    public class InventoryContainer
    {
        public int currency;
        public List<ItemList> itemLists = new List<ItemList>();

        public InventoryContainer()
        {
        }

        /// <summary>
        /// Takes the live currency and the wrappers from ItemInventory.Save, which share entry
        /// lists with the manager's main inventory.
        /// </summary>
        public InventoryContainer(InventoryManager inventory)
        {
            this.currency = inventory.MainInventory.Currency;
            this.itemLists = inventory.MainInventory.Items.Save();
        }

        /// <summary>
        /// Copies the currency and gives each list a new ItemList wrapper, but the inner items
        /// lists are passed by reference, so entries stay shared with the source container.
        /// </summary>
        public InventoryContainer(InventoryContainer container)
        {
            this.currency = container.currency;
            this.itemLists = new List<ItemList>();
            for (int i = 0; i < container.itemLists.Count; i++)
            {
                this.itemLists.Add(new ItemList(container.itemLists[i].type, container.itemLists[i].items));
            }
        }

        public void AddItemList(ItemList list)
        {
            itemLists.Add(list);
        }
    }

    /// <summary>
    /// One complete inventory: items, currency and an ordered list of at most m_maxEquipped
    /// consumable slots holding GameItem references or padding entries.
    /// </summary>
    public class InventoryInfo
    {
        ItemInventory m_items;
        int m_currency;
        public const int m_maxEquipped = 8;
        List<GameItem> m_equipped = new List<GameItem>();

        /// <summary>
        /// Since ItemInventory rebuilds entries, slots point at this inventory's own objects;
        /// consumables are auto-equipped in list order, so only the first eight land in slots.
        /// </summary>
        public InventoryInfo(InventoryContainer container)
        {
            m_items = new ItemInventory(container.itemLists);
            m_currency = container.currency;

            List<GameItem> consumables = m_items.GetItemList(ItemType.Consumable).items;
            for(int i = 0; i < consumables.Count; i++)
            {
                AutoEquip(consumables[i]);
            }
        }

        /// <summary>
        /// Slots are restored by consumable ID in saved order; IDs with no matching entry, such as
        /// a consumable dropped at load for having no quantity, are skipped.
        /// </summary>
        public InventoryInfo(InventorySave save)
        {
            m_currency = save.Money;
            m_items = new ItemInventory(save.Items);
            if(save.EquippedItems != null)
            {
                for (int i = 0; i < save.EquippedItems.Length; i++)
                {
                    GameItem item = m_items.GetGameItem(ItemType.Consumable, save.EquippedItems[i]);
                    if(item != null)
                    {
                        AutoEquip(item);
                    }
                }
            }
        }

        public ItemInventory Items
        {
            get { return m_items; }
        }

        public int Currency
        {
            get { return m_currency; }
        }

        public List<GameItem> Equipped
        {
            get { return m_equipped;  }
        }

        /// <summary>
        /// Equipped slots come first in slot order, then every consumable entry not already among
        /// them; indices below Equipped.Count therefore match slot indices, which Swap relies on.
        /// </summary>
        public List<GameItem> OrderedConsumables
        {
            get
            {
                List<GameItem> consumables = Items.GetItemList(ItemType.Consumable).items;
                List<GameItem> ordered = FoMUtility.CopyList(Equipped);
                for(int i = 0; i < consumables.Count; i++)
                {
                    if (!ordered.Contains(consumables[i]))
                    {
                        ordered.Add(consumables[i]);
                    }
                }
                return ordered;
            }
        }

        public int GetQuantity(ItemType itemType, int id)
        {
            return m_items.GetQuantity(itemType, id);
        }

        public GameItem Add(ItemType type, int id, int quantity)
        {
            return m_items.Add(type, id, quantity);
        }

        public bool RemoveAll(ItemType type, int id)
        {
            return m_items.RemoveAll(type, id);
        }

        public bool Remove(ItemType type, int id, int quantity)
        {
            bool retVal = m_items.Remove(type, id, quantity);
            return retVal;
        }

        public ItemList GetItemList(ItemType itemType)
        {
            return m_items.GetItemList(itemType);
        }

        public List<GameItem> GetAllItems()
        {
            return m_items.GetAllItems();
        }

        /// <summary>
        /// Spends only when the balance covers the amount; otherwise returns false and leaves
        /// currency unchanged.
        /// </summary>
        public bool UseMoney(int amount)
        {
            if(m_currency >= amount)
            {
                m_currency -= amount;
                return true;
            }
            return false;
        }

        public void AddMoney(int amount)
        {
            m_currency += amount;
        }

        /// <summary>
        /// Does nothing if the item is already in a slot; otherwise reuses the first slot that is
        /// null or whose id FoMGUID.IsEmpty reports empty, e.g. slots [A, null, B] put it at index
        /// 1, and appends only when no slot is free and fewer than eight exist.
        /// </summary>
        public void AutoEquip(GameItem item)
        {
            if (IsEquipped(item))
            {
                return;
            }
            for (int i = 0; i < m_equipped.Count; i++)
            {
                if (m_equipped[i] == null || FoMGUID.IsEmpty(m_equipped[i].id))
                {
                    m_equipped[i] = item;
                    return;
                }
            }
            if (m_equipped.Count >= m_maxEquipped)
            {
                return;
            }

            m_equipped.Add(item);
        }


        /// <summary>
        /// Indices refer to OrderedConsumables, not to slots: with ordered [A, B, C] and A, B
        /// equipped, Swap(2, 0) calls Equip(A, 2) and Equip(C, 0), leaving slots [C, B, A]. Equip
        /// ignores an index of 8 or more, so in that case only the other slot changes.
        /// </summary>
        public void Swap(int index, int oldIndex)
        {
            List<GameItem> ordered = OrderedConsumables;
            GameItem newItem = ordered[index];
            GameItem oldItem = ordered[oldIndex];
            Equip(oldItem, index);
            Equip(newItem, oldIndex);
        }

        /// <summary>
        /// Negative indices and indices of m_maxEquipped or more are ignored; a shorter list is
        /// padded with new GameItem() entries, so Equip(X, 3) on two slots adds two entries and
        /// then sets slot 3 to X.
        /// </summary>
        public void Equip(GameItem item, int index)
        {
            if(index < 0)
            {
                return;
            }
            if(index < m_maxEquipped)
            {
                while(m_equipped.Count <= index)
                {
                    m_equipped.Add(new GameItem());
                }

                m_equipped[index] = item;
            }
        }

        /// <summary>
        /// Compares each non-null slot with == against the given object.
        /// </summary>
        public bool IsEquipped(GameItem item)
        {
            for (int i = 0; i < m_equipped.Count; i++)
            {
                if(m_equipped[i] != null && m_equipped[i] == item)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Same bounds Equip enforces: 0 to m_maxEquipped - 1.
        /// </summary>
        public static bool CanEquipAt(int index)
        {
            if (index < 0)
            {
                return false;
            }

            if(index >= m_maxEquipped)
            {
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Holds the real inventory while TempInventory has swapped another in; null otherwise.
    /// </summary>
    private InventoryInfo m_savedInventory;
    /// <summary>
    /// Inventory the manager's remove, money and listing methods act on; null until an
    /// InitInventory overload runs and after Reset.
    /// </summary>
    private InventoryInfo m_mainInventory;

    public InventoryInfo MainInventory
    {
        get { return m_mainInventory; }
    }

    /// <summary>
    /// Same as InitInventory(InventorySave); unlike the container path it leaves new-item marks
    /// untouched.
    /// </summary>
    public void InitSave(InventorySave save)
    {
        InitInventory(save);
    }

    /// <summary>
    /// An id with no default inventory asset leaves the current inventory as it is.
    /// </summary>
    public void InitInventory(int inventoryID)
    {
        DefaultInventory inventory = DatabaseLoader.DefaultInventories.GetAsset(inventoryID);
        if(inventory != null)
        {
            InitInventory(inventory.inventoryContainer);
        }
    }

    /// <summary>
    /// Clears all new-item marks before replacing the main inventory; m_savedInventory is left
    /// alone.
    /// </summary>
    public void InitInventory(InventoryContainer container)
    {
        GameManager.NewEntryManager.ClearItemEntries();
        m_mainInventory = new InventoryInfo(container);
    }

    public void InitInventory(InventorySave save)
    {
        m_mainInventory = new InventoryInfo(save);
    }

    public override void LateInit()
    {
        base.LateInit();
    }

    /// <summary>
    /// Ammo abilities are unlocked here for every item because these items do not pass through
    /// AddItem. Calls must be paired with RestoreSavedInventory, since a second call stashes the
    /// temporary inventory over the first stash.
    /// </summary>
    public void TempInventory(InventoryContainer container)
    {
        m_savedInventory = m_mainInventory;
        m_mainInventory = new InventoryInfo(container);

        List<GameItem> allItems = GetAllItems();

        for (int i = 0; i < allItems.Count; i++)
        {
            UnlockAmmoAbilities(allItems[i]);
        }
    }

    /// <summary>
    /// Without a prior TempInventory this sets the main inventory to null.
    /// </summary>
    public void RestoreSavedInventory()
    {
        m_mainInventory = m_savedInventory;
        m_savedInventory = null;
    }

    /// <summary>
    /// For runes, includeEquipped also counts copies the party holds as talents, e.g. 2 in the bag
    /// plus 1 slotted gives 3; other types ignore the flag.
    /// </summary>
    public int GetItemQuantity(ItemType itemType, int id, bool includeEquipped = true, InventoryType type = InventoryType.Current)
    {
        int retVal = GetInventory(type).GetQuantity(itemType, id);
        if(includeEquipped)
        {
            if(itemType == ItemType.Rune)
            {
                retVal += GameManager.PartyManager.GetTalentQuantity(id);
            }
        }
        return retVal;
    }

    public enum InventoryType { Current, Main, Arena }
    /// <summary>
    /// Current gives the main inventory. Main gives the stashed inventory while a temporary one is
    /// active, else the main one. Arena and any other value end at the main inventory either way.
    /// </summary>
    InventoryInfo GetInventory(InventoryType type)
    {
        if(type == InventoryType.Current)
        {
            return m_mainInventory;
        }
        //Main
        else if(type == InventoryType.Main)
        {
            //return inventory set (most likey party) in arena, no matter what we are doing
            if(m_savedInventory != null)
            {
                return m_savedInventory;
            }
            else
            {
                return m_mainInventory;
            }
        }
        //Arena
        else if(type == InventoryType.Arena)
        {
            if(m_savedInventory != null)
            {
                return m_mainInventory;
            }
        }
        return m_mainInventory;
    }

    /// <summary>
    /// Adds to the current inventory, counting talent-slotted runes when deciding the new-item
    /// mark.
    /// </summary>
    public bool AddItem(GameItem item)
    {
        return AddItem(item.type, item.id, item.Quantity, true, InventoryType.Current);
    }

    public void AddItems(List<GameItem> items)
    {
        for(int i = 0; i < items.Count; i++)
        {
            AddItem(items[i]);
        }
    }

    /// <summary>
    /// Initialised with no-op lambdas so the Invoke calls below need no null check; Reset restores
    /// them.
    /// </summary>
    public event ItemsAddedEvent m_onItemsAdded = (a, b, c) => {};

    public event InventoryUpdated m_onInventoryUpdated = () => {};

    public CurrencyUpdated currencyUpdated = (currentCurrency) => { };
    public InventoryItemAdded inventoryItemAdded = (type, itemID) => { };
    public InventoryItemRemoved inventoryItemRemoved = (type, itemID) => { };

    /// <summary>
    /// Rejects Non, an empty id and non-positive quantities before touching the inventory. The
    /// count before the add decides the new-item mark: a rune with 0 in the bag but 1 slotted as a
    /// talent gives before = 1, so it is not marked new. Callbacks fire as item-added, items-added,
    /// inventory-updated, then utility actions run.
    /// </summary>
    public bool AddItem(ItemType type, int id, int quantity, bool includeEquipped = true, InventoryType inventoryType = InventoryType.Current)
    {
        if(type == ItemType.Non || FoMGUID.IsEmpty(id) || quantity <= 0)
        {
            return false;
        }
        int before = GetItemQuantity(type, id, includeEquipped, inventoryType);

        GameItem item = GetInventory(inventoryType).Add(type, id, quantity);
        if(item != null)
        {
            inventoryItemAdded.Invoke(type, id);
            m_onItemsAdded.Invoke(type, id, quantity);
            m_onInventoryUpdated.Invoke();
            DoUtilityAction(item);

            // Gear and weapons are never marked new; other types are marked only when none were
            // held before.
            if (before == 0 && type != ItemType.Gear && type != ItemType.Weapon)
            {
                GameManager.NewEntryManager.SetItemNew(type, id);
            }

            return true;
        }

        return false;
    }

    // Should contain stuff unrelated to GUI (otherwise it should be an event!)
    private void DoUtilityAction(GameItem item)
    {
        // Acts on the stored entry that Add returned; the consumable branch calls AutoEquip, which
        // always targets m_mainInventory.
        UnlockAmmoAbilities(item);

        if(item.type == ItemType.Consumable)
        {
            AutoEquip(item);
        }
    }

    public bool RemoveItem(GameItem item)
    {
        return RemoveItem(item.type, item.id, item.Quantity);
    }

    /// <summary>
    /// Always removes from the main inventory. The new-item mark is cleared only when no copies
    /// remain, counting talent-slotted runes, so a rune still held as a talent keeps its mark.
    /// </summary>
    public bool RemoveItem(ItemType type, int id, int quantity)
    {
        if(m_mainInventory.Remove(type, id, quantity))
        {
            inventoryItemRemoved.Invoke(type, id);
            m_onInventoryUpdated.Invoke();

            int quantityLeft = GetItemQuantity(type, id);
            if (quantityLeft == 0)
            {
                GameManager.NewEntryManager.UnSetItem(type, id);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the whole entry and clears the new-item mark without the remaining-quantity check
    /// RemoveItem uses.
    /// </summary>
    public bool RemoveAll(ItemType type, int id)
    {
        if(m_mainInventory.RemoveAll(type, id))
        {
            inventoryItemRemoved.Invoke(type, id);
            m_onInventoryUpdated.Invoke();
            GameManager.NewEntryManager.UnSetItem(type, id);
            return true;
        }
        return false;
    }

    public ItemList GetItemList(ItemType itemType)
    {
        return m_mainInventory.GetItemList(itemType);
    }

    public List<GameItem> GetAllItems()
    {
        return m_mainInventory.GetAllItems();
    }

    /// <summary>
    /// Spends only when affordable; a refused spend raises no currencyUpdated callback.
    /// </summary>
    public void UsedMoney(int price)
    {
        if(CanAfford(price))
        {
            m_mainInventory.UseMoney(price);
            currencyUpdated.Invoke(m_mainInventory.Currency);
        }
    }

    /// <summary>
    /// Always raises currencyUpdated with the resulting balance.
    /// </summary>
    public void AddMoney(int price)
    {
        m_mainInventory.AddMoney(price);
        currencyUpdated.Invoke(m_mainInventory.Currency);
    }

    public bool CanAfford(int money)
    {
        return m_mainInventory.Currency >= money;
    }

    public int GetMoney()
    {
        return m_mainInventory.Currency;
    }

    public bool UseItem(ItemType itemType, int id, int quantity)
    {
        if(itemType != ItemType.Non)
        {
            return RemoveItem(itemType, id, quantity);
        }
        return false;
    }

    public bool UseItem(GameItem item)
    {
        return UseItem(item.type, item.id, item.Quantity);
    }

    /// <summary>
    /// Other types compare the main inventory's quantity, without talent-slotted runes.
    /// </summary>
    public bool CanUseItem(ItemType itemType, int id, int quantity)
    {
        if(itemType == ItemType.Non)
        {
            return true;
        }
        return m_mainInventory.GetQuantity(itemType, id) >= quantity;
    }

    public bool CanUseItem(GameItem item)
    {
        return CanUseItem(item.type, item.id, item.Quantity);
    }
    
    /// <summary>
    /// Wraps the id as a single-quantity GameItem for the crafting manager; types other than ammo
    /// are ignored.
    /// </summary>
    void UnlockRecipeForItem(ItemType type, int id)
    {
        if(type == ItemType.Ammo)
        {
            GameManager.CraftingManager.UnlockRecipeForItem(new GameItem(type, id, 1));
        }
    }

    /// <summary>
    /// Skips null items before calling the party manager.
    /// </summary>
    void UnlockAmmoAbilities(GameItem item)
    {
        if(item != null)
        {
            GameManager.PartyManager.UnlockAmmoAbilities(item);
        }
    }

    void AutoEquip(GameItem item)
    {
        m_mainInventory.AutoEquip(item);
    }

    /// <summary>
    /// Each entry goes through AddItem on its own, so an invalid one is skipped without stopping
    /// the rest.
    /// </summary>
    public void AwardLoot(List<GameItem> items)
    {
        for(int i = 0; i < items.Count; i++)
        {
            AddItem(items[i]);
        }
    }

    /// <summary>
    /// moneyInInventory captures the balance before the reward; the credit itself goes through
    /// AddMoney and raises currencyUpdated.
    /// </summary>
    public void AwardMoney(int rewardMoney)
    {
        MoneyData moneyData = new MoneyData();
        moneyData.rewardedMoney = rewardMoney;
        moneyData.moneyInInventory = m_mainInventory.Currency;
        AddMoney(rewardMoney);
    }

    /// <summary>
    /// Entries without a database item sort after those with one; the rest compare by localized
    /// name with string.CompareTo, which uses the current culture.
    /// </summary>
    public static void SortAlphabetically(List<GameItem> items)
    {
        items.Sort(delegate (GameItem x, GameItem y)
        {
            if (x.DatabaseItem == null)
            {
                return 1;
            }
            if (y.DatabaseItem == null)
            {
                return -1;
            }
            string xName = x.DatabaseItem.GetLocalization(UtilityLocalizationData.BaseLocalization.Info.Name);
            string yName = y.DatabaseItem.GetLocalization(UtilityLocalizationData.BaseLocalization.Info.Name);
            return xName.CompareTo(yName);
        });
    }

    /// <summary>
    /// Drops every subscriber by restoring the no-op handlers and nulls both inventories, so an
    /// InitInventory overload must run again before use.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        currencyUpdated = (currentCurrency) => { };
        inventoryItemAdded = (type, itemID) => { };
        inventoryItemRemoved = (type, itemID) => { };
        m_onInventoryUpdated = () => { };
        m_onItemsAdded = (a, b, c) => { };
        currentSelectedItem = null;
        m_savedInventory = null;
        m_mainInventory = null;
    }

    /// <summary>
    /// Serialises only MainInventory, so saving while TempInventory is active stores the temporary
    /// inventory.
    /// </summary>
    public InventorySave Save()
    {
        return new InventorySave(MainInventory);
    }

    /// <summary>
    /// Adds every type except Non and Gear, and Quest only when includeKeyItems is set; unlocalized
    /// items are skipped, quest items get 1 and others 100 each through AddItem, so events and new
    /// marks fire as usual.
    /// </summary>
    public void FillInventory(bool includeKeyItems = false)
    {
        ItemType[] itemTypes = (ItemType[])System.Enum.GetValues(typeof(ItemType));
        for(int i = 0; i < itemTypes.Length; i++)
        {
            if(itemTypes[i] == ItemType.Non)
            {
                continue;
            }

            if(itemTypes[i] == ItemType.Quest && !includeKeyItems)
            {
                continue;
            }
            if (itemTypes[i] == ItemType.Gear)
            {
                continue;
            }
            IDList items = DatabaseItems.ItemList(itemTypes[i]);
            for (int j = 0; j < items.Count; j++)
            {
                BaseItem item = items[j] as BaseItem;
                if(!item.HasLocalization())
                {
                    continue;
                }

                if(itemTypes[i] == ItemType.Quest)
                {
                    AddItem(itemTypes[i], item.ID, 1);
                }
                else
                {
                    AddItem(itemTypes[i], item.ID, 100);
                }

            }
        }
    }

    /// <summary>
    /// Placed against the bottom edge using the screen height read when the field is initialised.
    /// </summary>
    private Rect debugWindow = new Rect(0f, (float)(Screen.height - 200), 1000f, 200f);
    public void OnDebugGUI()
    {
        debugWindow = GUI.Window(256, debugWindow, OnDebugGUIHandler, "Inventory Manager");
    }

    /// <summary>
    /// The top 20-pixel strip drags the window, and the X button toggles the inventory debug mode.
    /// </summary>
    public void OnDebugGUIHandler(int id)
    {
        GUI.DragWindow(new Rect(0f, 0f, 800f, 20f));
        if (GUILayout.Button("X", new GUILayoutOption[]
        {
            GUILayout.Width(25f)
        }))
        {
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Inventory);
        }
        GUILayout.Label("Daler: " + m_mainInventory.Currency);

        GUILayout.BeginHorizontal();

        if (m_mainInventory.Items != null)
        {
            ConsumableItem clickedItem = m_mainInventory.Items.OnDebugGUI();
            if (clickedItem != null)
            {
                currentSelectedItem = clickedItem;
            }
        }
        GUILayout.Space(20);
        // Shown only while the selected consumable still has a copy in the main inventory; targets
        // are the main party members its ability can hit.
        if (currentSelectedItem && CanUseItem(ItemType.Consumable, currentSelectedItem.ID, 1))
        {
            GUILayout.BeginVertical();
            GUILayout.Label("Select Character for Item: " + currentSelectedItem.Name);
            List<GameCharacter> party = GameManager.PartyManager.GetMainParty();
            BaseAbility ability = DatabaseLoader.Abilities.GetAsset(currentSelectedItem.abilityID);
            List<GameCharacter> characters = new List<GameCharacter>();
            for(int i = 0; i < party.Count; i++)
            {
                if(party[i].CanBeHit(ability))
                {
                    characters.Add(party[i]);
                }
            }

            // All-target abilities get one button for the whole filtered list, others one button
            // per character; either way the selection clears after use.
            if (ability.grouping == BaseAbility.TargetGroup.All)
            {
                if (GUILayout.Button("All"))
                {
                    ConsumeConsumableOn(characters, currentSelectedItem);
                    currentSelectedItem = null;
                }
            }
            else
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if (GUILayout.Button(characters[i].character.Name))
                    {
                        ConsumeConsumableOn(characters[i], currentSelectedItem);
                        currentSelectedItem = null;
                    }
                }
            }
            GUILayout.EndVertical();
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Applies the item to every target, then consumes exactly one copy even if no target was
    /// affected or the list is empty.
    /// </summary>
    public void ConsumeConsumableOn(List<GameCharacter> targets, ConsumableItem item)
    {
        for(int i = 0; i < targets.Count; i++)
        {
            UseConsumableOn(targets[i], item);
        }
        UseItem(ItemType.Consumable, item.ID, 1);
    }

    /// <summary>
    /// Consumes one copy only when the effect changed the character.
    /// </summary>
    public bool ConsumeConsumableOn(GameCharacter character, ConsumableItem item)
    {
        if (UseConsumableOn(character, item))
        {
            UseItem(ItemType.Consumable, item.ID, 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The character is both user and target and only the ability's first component is resolved;
    /// the result is applied only when it has an effect on that character.
    /// </summary>
    public bool UseConsumableOn(GameCharacter character, ConsumableItem item)
    {
        BaseAbility ability = DatabaseLoader.Abilities.GetAsset(item.abilityID);
        AbilityAction abilityAction = new AbilityAction(character, character, ability.components[0], 1, ability);
        AbilityResult result = AbilityResolver.ResolveAbility(abilityAction);
        if (result.HasEffect(character))
        {
            character.ApplyResult(result);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks the id up as a consumable in the database; a non-consumable or zero copies returns
    /// false without consuming anything.
    /// </summary>
    public bool TryUseItem(GameItem item, GameCharacter target)
    {
        ConsumableItem cosumItem = DatabaseItems.GetItem(ItemType.Consumable, item.id) as ConsumableItem;
        if (cosumItem != null)
        {
            bool canCast = GameManager.InventoryManager.CanUseItem(ItemType.Consumable, item.id, 1);
            if (canCast)
            {
                return GameManager.InventoryManager.ConsumeConsumableOn(target, cosumItem);
            }
        }
        return false;
    }

    /// <summary>
    /// Weapons are tried first through target.character.CanEquip, gear through target.CanEquip, and
    /// socketIndex is used only for gear; nothing is removed from the inventory here.
    /// </summary>
    public bool TryEquipItem(GameItem item, GameCharacter target, int socketIndex = 0)
    {
        BaseItem baseItem = item.DatabaseItem;
        if (baseItem != null)
        {
            BaseWeapon weapon = baseItem as BaseWeapon;
            BaseGear gear = baseItem as BaseGear;
            if (weapon != null && target.character.CanEquip(weapon))
            {
                target.stances.EquipWeapon(weapon);
                return true;
            }

            if (gear != null && target.CanEquip(gear))
            {
                target.EquipGear(gear, socketIndex);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds amount of every ammo item in the database to the current inventory; AddItem refuses
    /// each one when amount is 0 or less.
    /// </summary>
    public void FillAmmo(int amount)
    {
        IDList ammo = DatabaseItems.ItemList(ItemType.Ammo);
        for (int i = 0; i < ammo.Count; i++)
        {
            AddItem(ItemType.Ammo, ammo[i].ID, amount, true, InventoryType.Current);
        }
    }

    /// <summary>
    /// Compares the held quantity, without talent-slotted runes, against the global limit; AddItem
    /// itself does not consult this limit.
    /// </summary>
    public bool IsFullLimit(GameItem item)
    {
        int amount = GetItemQuantity(item.type, item.id, false);
        return amount >= DatabaseLoader.GlobalSettings.m_itemQuantityLimit;
    }
}
