/*
 * Captures the player's currency, every held item, and the equipped consumable slots as plain
 * serializable fields.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable] [RuntimeSerializable(true, false)]
public class InventorySave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_money;
    [SerializeField] [RuntimeSerializeField]
    private ItemSave[] m_items;
    [SerializeField] [RuntimeSerializeField]
    private int[] m_equippedConsumableIDs;

    public InventorySave() { }
    public InventorySave(InventoryManager.InventoryInfo inventory)
        : base(saveAttempted: true) {
        m_money = inventory.Currency;
        var itemSaves = inventory.GetAllItems();
        m_items = new ItemSave[itemSaves.Count];
        for (int i = 0; i < m_items.Length; ++i) {
            m_items[i] = new ItemSave(itemSaves[i]);
        }
        // Slot positions are kept. An empty equipped slot is written as 0, so the array length
        // always equals the slot count.
        m_equippedConsumableIDs = new int[inventory.Equipped.Count];
        for (int i = 0; i < inventory.Equipped.Count; ++i) {
            GameItem item = inventory.Equipped[i];
            if (item != null)
                m_equippedConsumableIDs[i] = item.id;
            else
                m_equippedConsumableIDs[i] = 0;
        }
    }
    /// <summary>
    /// The copy constructor assigns the source's arrays by reference, so both saves share the same
    /// item and equipped arrays.
    /// </summary>
    public InventorySave(InventorySave save) : base(saveAttempted: true) {
        m_money = save.Money;
        m_items = save.Items;
        m_equippedConsumableIDs = save.EquippedItems;
    }

    public int Money { get { return m_money; } }
    public ItemSave[] Items { get { return m_items; } }
    public int[] EquippedItems { get { return m_equippedConsumableIDs; } }
}
