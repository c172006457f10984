using UnityEngine;

/// <summary>
/// Base for every inventory item asset: the shop prices and the chance of it being stolen. Name,
/// ID, icon, loading and localization come from the asset bases.
/// </summary>
public abstract class BaseItem : BaseIconAsset
{
    /// <summary>
    /// Kinds of item; Null is the empty kind, the rest follow the inventory's item types.
    /// </summary>
    public enum Types
    {
        Null,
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
