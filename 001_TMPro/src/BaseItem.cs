using UnityEngine;

/// <summary>
/// Base for every inventory item asset: the shop prices and the chance of it being stolen. Name,
/// ID, icon, loading and localization come from the asset bases.
/// </summary>
public abstract class BaseItem : BaseIconAsset
{
    /// <summary>
    /// Item type values as items name them; the kinds themselves are InventoryManager.ItemType.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// The empty item type (no item).
        /// </summary>
        public const InventoryManager.ItemType Null = default(InventoryManager.ItemType);
    }

    /// <summary>
    /// Price a shop asks, before its purchase factor.
    /// </summary>
    public int baseValue;

    /// <summary>
    /// Price a shop pays, before its sell factor; 0 means shops pay nothing for it.
    /// </summary>
    public int baseSellValue;

    /// <summary>
    /// Chance in percent (0..100) of the item being stolen from its holder.
    /// </summary>
    public int stealFactor;

    protected BaseItem()
    {
    }
}
