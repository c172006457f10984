/*
 * Asset setting up a crafting shop's recipe items, its categories and whether a craft-ten button
 * shows. GetCategory returns null for an out-of-range index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftingShopInfo : BaseAsset
{
	public bool m_craftTenButtonEnabled = true;

	public List<GameItem> recipes = new List<GameItem>();

	public List<CraftingCategory> m_craftingCategories = new List<CraftingCategory>();

	public CraftingCategory GetCategory(int typeIndex)
	{
		if (typeIndex >= 0 && typeIndex < m_craftingCategories.Count)
		{
			return m_craftingCategories[typeIndex];
		}
		return null;
	}
}
