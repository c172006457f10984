/*
 * Serializable pairing of an inventory item type with an IDList, both set by the constructor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ItemList
{
    public InventoryManager.ItemType itemType;
    public IDList list;

    public ItemList(InventoryManager.ItemType itemType, IDList list)
    {
        this.itemType = itemType;
        this.list = list;
    }
}
