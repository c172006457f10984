/*
 * Saves one inventory item as its type, ID and quantity, copied from a GameItem when the save is
 * made.
 */
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class ItemSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private InventoryManager.ItemType m_type;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_id;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_quantity;

    #endregion

    #region Constructors

    public ItemSave()
    {
    }

    public ItemSave(GameItem gameItem)
        : base(true)
    {
        m_type = gameItem.type;
        m_id = gameItem.id;
        // Quantity is read through the GameItem property at save time, so later changes to the
        // item do not reach this save.
        m_quantity = gameItem.Quantity;
    }

    #endregion

    #region Accessors

    public InventoryManager.ItemType Type
    {
        get { return m_type; }
    }

    public int ID
    {
        get { return m_id; }
    }

    public int Quantity
    {
        get { return m_quantity; }
    }

    #endregion
}
