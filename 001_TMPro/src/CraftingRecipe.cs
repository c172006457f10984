/*
 * Recipe item holding the result it produces and its ingredients with quantities. IsValid requires
 * every entry to resolve to a database item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CraftingRecipe : BaseItem
{
	/// <summary>
	/// Not serialized, so its value is not saved with the asset.
	/// </summary>
	[NonSerialized]
	public bool open;

	public GameItem craftItem;

	public List<GameItem> itemsRequired = new List<GameItem>();

	public bool IsValid()
	{
		for (int i = 0; i < itemsRequired.Count; i++)
		{
			if (itemsRequired[i] == null || itemsRequired[i].DatabaseItem == null)
			{
				return false;
			}
		}
		if (craftItem == null || craftItem.DatabaseItem == null)
		{
			return false;
		}
		return true;
	}
}
