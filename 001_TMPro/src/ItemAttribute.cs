/*
 * Class-only attribute tagging a class with an inventory item type, fixed at construction.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public class ItemAttribute : Attribute
{
    public readonly InventoryManager.ItemType itemType;

    public ItemAttribute(InventoryManager.ItemType itemType)
    {
        this.itemType = itemType;
    }
}
