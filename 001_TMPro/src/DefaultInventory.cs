/*
 * Holds a serializable inventory container, exposes its currency as money and gives out item lists
 * by item type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DefaultInventory : BaseAsset
{
	[SerializeField]
	public InventoryManager.InventoryContainer inventoryContainer = new InventoryManager.InventoryContainer();
	public int money { get { return inventoryContainer.currency; } set { inventoryContainer.currency = value; } }

	public List<GameItem> GetItemList(InventoryManager.ItemType itemType)
	{
		for (int i = 0; i < inventoryContainer.itemLists.Count; ++i)
		{
			if (inventoryContainer.itemLists[i].type == itemType)
				return inventoryContainer.itemLists[i].items;
		}
		// No list of this type exists yet, so one is created and added to the container, and later
		// calls find that list.
		return CreateNewList(itemType);
	}
	List<GameItem> CreateNewList(InventoryManager.ItemType itemType)
	{
		InventoryManager.ItemList list = new InventoryManager.ItemList(itemType);
		inventoryContainer.AddItemList(list);
		return list.items;
	}
}
