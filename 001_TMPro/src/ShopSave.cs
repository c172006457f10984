/*
 * Saves one shop as its ID plus an ItemSave for every item GetBuyItems returns at the moment of
 * saving.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class ShopSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private int m_shopID;
    [SerializeField]
    [RuntimeSerializeField]
    private ItemSave[] m_itemsForSale;

    #endregion

    #region Constructors

    public ShopSave()
    {
    }

    public ShopSave(GameShop gameShop)
        : base(true)
    {
        m_shopID = gameShop.ShopID;

        List<GameItem> buyItems = gameShop.GetBuyItems();
        // The array mirrors the list's count and order. Later changes to the shop's stock are not
        // reflected, since each ItemSave copies the item's values when built.
        m_itemsForSale = new ItemSave[buyItems.Count];

        for (int i = 0; i < buyItems.Count; i++)
        {
            m_itemsForSale[i] = new ItemSave(buyItems[i]);
        }
    }

    #endregion

    #region Accessors

    public int ShopID
    {
        get { return m_shopID; }
    }

    public ItemSave[] ItemsForSale
    {
        get { return m_itemsForSale; }
    }

    #endregion
}
