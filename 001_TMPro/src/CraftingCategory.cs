/*
 * Serializable group of recipe items shown under one category icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CraftingCategory
{
	public Sprite m_categoryIcon;

	public List<GameItem> m_recipes = new List<GameItem>();
}
