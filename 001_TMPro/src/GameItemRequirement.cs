/*
 * Compares how many of one item the current inventory holds against a target quantity, using a
 * chosen operator. IsActive reads the count from the InventoryManager and applies quantityType.
 * GetQuantitySign and ToString express the same test as readable text for display.
 */
using System;

[Serializable]
public class GameItemRequirement : BaseRequirement
{
    public enum QuantityType
    {
        Equal,
        More,
        Less,
        MoreEqual,
        LessEqual
    }

    /// <summary>
    /// Defaults to at-least, so a new requirement passes once the inventory holds the target
    /// quantity or more.
    /// </summary>
    public QuantityType quantityType = QuantityType.MoreEqual;
    public GameItem itemInfo = new GameItem();

    public GameItemRequirement()
    {

    }

    public override bool IsActive()
    {
        int itemQuantity = GameManager.InventoryManager.GetItemQuantity(itemInfo.type, itemInfo.id, true, InventoryManager.InventoryType.Current);

        // Example: with MoreEqual and Quantity 3, a count of 3 or 4 passes and 2 fails; with Less,
        // only 2 or below passes.
        switch (quantityType)
        {
            case QuantityType.Equal:
                return itemQuantity == itemInfo.Quantity;

            case QuantityType.More:
                return itemQuantity > itemInfo.Quantity;

            case QuantityType.Less:
                return itemQuantity < itemInfo.Quantity;

            case QuantityType.LessEqual:
                return itemQuantity <= itemInfo.Quantity;

            case QuantityType.MoreEqual:
                return itemQuantity >= itemInfo.Quantity;

            default:
                return itemQuantity == itemInfo.Quantity;
        }
    }

    public string GetQuantitySign()
    {
        switch (quantityType)
        {
            case QuantityType.Equal:
                return " == ";

            case QuantityType.More:
                return " > ";

            case QuantityType.Less:
                return " < ";

            case QuantityType.LessEqual:
                return " <= ";

            case QuantityType.MoreEqual:
                return " >= ";

            default:
                return " == ";
        }
    }

    public override string ToString()
    {
        // With no item type chosen the text is NoN. With a type but no database item for the ID,
        // it reports the item as not selected.
        if (itemInfo.type != InventoryManager.ItemType.Non)
        {
            BaseItem baseItem = DatabaseItems.GetItem(itemInfo.type, itemInfo.id);

            if (baseItem)
            {
                return itemInfo.type + " - " + baseItem.Name + GetQuantitySign() + itemInfo.Quantity;
            }

            return itemInfo.type + " Item not selected";
        }

        return "NoN";
    }
}
