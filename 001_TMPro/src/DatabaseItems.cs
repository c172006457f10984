using System;

/// <summary>
/// The item databases, one list per inventory item type, each loaded through DatabaseLoader from
/// the folder DatabasePaths.ItemListPath gives (Database/Items/&lt;type&gt;/).
/// </summary>
public static class DatabaseItems
{
    /// <summary>
    /// Inventory type of an item class; the empty (first) type for a class that is not stored in the
    /// inventory.
    /// </summary>
    public static InventoryManager.ItemType GetItemType<T>() where T : BaseItem
    {
        Type type = typeof(T);

        if (typeof(AmmoItem).IsAssignableFrom(type))
            return InventoryManager.ItemType.Ammo;
        if (typeof(SpudSeedItem).IsAssignableFrom(type))
            return InventoryManager.ItemType.SpudSeed;
        if (typeof(BaseWeapon).IsAssignableFrom(type))
            return InventoryManager.ItemType.Weapon;
        if (typeof(BaseGear).IsAssignableFrom(type))
            return InventoryManager.ItemType.Gear;
        if (typeof(QuestItem).IsAssignableFrom(type))
            return InventoryManager.ItemType.Quest;
        if (typeof(ConsumableItem).IsAssignableFrom(type))
            return InventoryManager.ItemType.Consumable;
        if (typeof(MaterialItem).IsAssignableFrom(type))
            return InventoryManager.ItemType.Material;
        if (typeof(CraftingRecipe).IsAssignableFrom(type))
            return InventoryManager.ItemType.Recipe;
        if (typeof(RuneItem).IsAssignableFrom(type))
            return InventoryManager.ItemType.Rune;

        return default(InventoryManager.ItemType);
    }

    /// <summary>
    /// The typed list of one item class, loaded on first use.
    /// </summary>
    public static GenericIDList<T> ItemList<T>() where T : BaseItem
    {
        return DatabaseLoader.GetList<T>(DatabasePaths.ItemListPath<T>());
    }

    /// <summary>
    /// The list of one inventory type, always built with the type's own item class so it is the
    /// same cached list ItemList&lt;T&gt; returns. A type without an item class (the empty type)
    /// gets the untyped list of its folder, which holds no items.
    /// </summary>
    public static IDList ItemList(InventoryManager.ItemType type)
    {
        switch (type)
        {
            case InventoryManager.ItemType.Ammo: return ItemList<AmmoItem>();
            case InventoryManager.ItemType.SpudSeed: return ItemList<SpudSeedItem>();
            case InventoryManager.ItemType.Weapon: return ItemList<BaseWeapon>();
            case InventoryManager.ItemType.Gear: return ItemList<BaseGear>();
            case InventoryManager.ItemType.Quest: return ItemList<QuestItem>();
            case InventoryManager.ItemType.Consumable: return ItemList<ConsumableItem>();
            case InventoryManager.ItemType.Material: return ItemList<MaterialItem>();
            case InventoryManager.ItemType.Recipe: return ItemList<CraftingRecipe>();
            case InventoryManager.ItemType.Rune: return ItemList<RuneItem>();
        }
        return DatabaseLoader.GetList(DatabasePaths.itemsPath + type + "/");
    }

    /// <summary>
    /// The item with this ID, or null when there is none (or it is not a T).
    /// </summary>
    public static T GetItem<T>(int id) where T : BaseItem
    {
        return ItemList<T>().GetAsset(id);
    }

    /// <summary>
    /// The item of this type with this ID, or null when the type is empty or the ID unknown.
    /// </summary>
    public static BaseItem GetItem(InventoryManager.ItemType type, int id)
    {
        return ItemList(type).GetAsset(id) as BaseItem;
    }
}
