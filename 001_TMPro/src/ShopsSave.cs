/*
 * Saves every shop in the given list, turning each GameShop into a ShopSave in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class ShopsSave : BaseSaveObject
{
    #region Fields

    [SerializeField]
    [RuntimeSerializeField]
    private ShopSave[] m_shopSaves;

    #endregion

    #region Constructors

    public ShopsSave()
    {
    }

    public ShopsSave(List<GameShop>shops)
        : base(true)
    {
        // An empty list gives an empty array and a save that still reports HasContent.
        m_shopSaves = new ShopSave[shops.Count];
        for(int i = 0; i < shops.Count; i++)
        {
            m_shopSaves[i] = new ShopSave(shops[i]);
        }
    }

    #endregion
    #region Properties

    public ShopSave[] ShopSaves
    {
        get { return m_shopSaves; }
    }

    #endregion
}
