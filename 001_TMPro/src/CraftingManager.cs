/*
 * Runs crafting against the player's inventory. It checks the recipes the player owns, works out
 * how many times each can be made, and spends ingredients to add the crafted item. Recipes are
 * looked up by the ids stored in the inventory's Recipe list, so most queries walk that list.
 * Counts come from the inventory or from a supplied item list, and some are capped by the global
 * item quantity limit minus what is already held. BeginCrafting switches to the Crafting state and
 * opens the crafting menu; EndCrafting and Reset return to Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CraftingManager : BaseGameManager
{
	private enum State
	{
		Idle,
		Crafting
	}

	/// <summary>
	/// Serialized reference used for capacity checks, ingredient checks and spending. Adding the
	/// crafted item goes through GameManager.InventoryManager instead.
	/// </summary>
	[SerializeField]
	private InventoryManager inventoryManager;

	private State state;

	[NonSerialized]
	private CraftingRecipe selectedRecipe;

	public InventoryManager.ItemType[] craftingItemTypes;

	/// <summary>
	/// -1 means no count has been computed yet. The debug window sets it when a recipe is picked.
	/// </summary>
	[NonSerialized]
	private int possibleCrafts = -1;

	public static CraftingManager Instance
	{
		get
		{
			return GameManager.CraftingManager;
		}
	}

	public void BeginCrafting(CraftingShopInfo craftingShop)
	{
		state = State.Crafting;
		CraftingMenu craftingMenu = GameManager.GUIManager.OpenMenu(MenuID.Crafting).GetComponent<CraftingMenu>();
		craftingMenu.m_craftingShopInfo = craftingShop;
	}

	public void EndCrafting()
	{
		state = State.Idle;
	}

	/// <summary>
	/// Stops at the first owned recipe whose ingredients or result don't resolve to database items.
	/// An empty Recipe list gives true.
	/// </summary>
	public bool ValidateAllRecipes()
	{
		InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
		for (int i = 0; i < itemList.items.Count; i++)
		{
			CraftingRecipe item = DatabaseItems.GetItem<CraftingRecipe>(itemList.items[i].id);
			if (!item.IsValid())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares each owned recipe's craftItem to the given item. Recipes the lookup doesn't return
	/// are skipped.
	/// </summary>
	public bool HasRecipeForItem(GameItem item)
	{
		InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
		for (int i = 0; i < itemList.items.Count; i++)
		{
			CraftingRecipe recipe = DatabaseItems.GetItem<CraftingRecipe>(itemList.items[i].id);
			if (recipe && recipe.craftItem == item)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A single-craft check. It fails if the result item is already at its limit, or if CanUseItem
	/// rejects any ingredient.
	/// </summary>
	public bool CanCraft(CraftingRecipe recipe)
	{
		if (inventoryManager.IsFullLimit(recipe.craftItem))
		{
			return false;
		}
		for (int i = 0; i < recipe.itemsRequired.Count; i++)
		{
			if (!inventoryManager.CanUseItem(recipe.itemsRequired[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Example: ingredients allowing 3 crafts pass a quantity of 3 and fail 4. A quantity of 0 or
	/// less always passes here, so Craft checks it separately.
	/// </summary>
	public bool CanCraft(CraftingRecipe recipe, int craftQuantity)
	{
		return PossibleCraftingQuantity(recipe) >= craftQuantity;
	}

	/// <summary>
	/// On failure this returns a new empty GameItem rather than null.
	/// </summary>
	public GameItem Craft(CraftingRecipe recipe)
	{
		if (CanCraft(recipe))
		{
			return DoCraft(recipe);
		}
		return new GameItem();
	}

	public GameItem Craft(CraftingRecipe recipe, int craftQuantity)
	{
		if (craftQuantity > 0 && CanCraft(recipe, craftQuantity))
		{
			return DoCraft(recipe, craftQuantity);
		}
		return new GameItem();
	}

	/// <summary>
	/// There is no CanCraft guard here. When the possible quantity is 0 or less, DoCraft's positive
	/// check returns an empty item.
	/// </summary>
	public GameItem CraftAll(CraftingRecipe recipe)
	{
		return DoCraft(recipe, PossibleCraftingQuantity(recipe));
	}

	/// <summary>
	/// Spends each ingredient through the local inventory reference and adds the recipe's craftItem
	/// unchanged. Unlike the quantity overload, it records no statistics and makes no DLC call.
	/// </summary>
	private GameItem DoCraft(CraftingRecipe recipe)
	{
		for (int i = 0; i < recipe.itemsRequired.Count; i++)
		{
			inventoryManager.UseItem(recipe.itemsRequired[i]);
		}
		GameManager.InventoryManager.AddItem(recipe.craftItem);
		return recipe.craftItem;
	}

	private GameItem DoCraft(CraftingRecipe recipe, int craftQuantity)
	{
		if (craftQuantity > 0)
		{
			// Builds a new GameItem from the recipe result and scales it: a result quantity of 2
			// crafted 5 times gives 10.
			GameItem gameItem = new GameItem(recipe.craftItem);
			gameItem.Quantity *= craftQuantity;
			for (int i = 0; i < recipe.itemsRequired.Count; i++)
			{
				GameItem ingredient = recipe.itemsRequired[i];
				// Each ingredient is spent in one call: 3 per craft over 5 crafts removes 15.
				inventoryManager.UseItem(ingredient.type, ingredient.id, ingredient.Quantity * craftQuantity);
			}
			GameManager.InventoryManager.AddItem(gameItem);
			GameManager.StatisticsManager.CraftedItem(gameItem);
			// Runs after the add and the statistics update, so it follows the inventory change.
			GameManager.DLCManager.ValidateDLCs();
			return gameItem;
		}
		return new GameItem();
	}

	/// <summary>
	/// Gathers every item of the configured crafting types into one list. If craftingItemTypes is
	/// null, it logs an error and returns an empty list.
	/// </summary>
	public List<GameItem> GetMaterialsFromInventory()
	{
		List<GameItem> list = new List<GameItem>();
		if (craftingItemTypes != null)
		{
			for (int i = 0; i < craftingItemTypes.Length; i++)
			{
				InventoryManager.ItemType itemType = craftingItemTypes[i];
				list.AddRange(GameManager.InventoryManager.GetItemList(itemType).items);
			}
		}
		else
		{
			Debug.LogError("CraftingManager: craftingItemTypes has not been initialized yet!");
		}
		return list;
	}

	/// <summary>
	/// Starts from the room left under the global limit, then lowers it to what each ingredient
	/// allows. Example: a limit of 99 with 90 held gives 9, and 7 wood at 2 per craft gives 3, so
	/// the answer is 3. Integer division drops leftovers.
	/// </summary>
	public int PossibleCraftingQuantity(CraftingRecipe recipe)
	{
		if (CanCraft(recipe))
		{
			int maxCrafts = DatabaseLoader.GlobalSettings.m_itemQuantityLimit - inventoryManager.GetItemQuantity(recipe.craftItem.type, recipe.craftItem.id, false, InventoryManager.InventoryType.Current);
			for (int i = 0; i < recipe.itemsRequired.Count; i++)
			{
				GameItem gameItem = recipe.itemsRequired[i];
				int itemQuantity = inventoryManager.GetItemQuantity(gameItem.type, gameItem.id, false, InventoryManager.InventoryType.Current);
				int craftsFromIngredient = itemQuantity / gameItem.Quantity;
				if (craftsFromIngredient < maxCrafts)
				{
					maxCrafts = craftsFromIngredient;
				}
			}
			return maxCrafts;
		}
		return 0;
	}

	/// <summary>
	/// Returns the first owned recipe, in Recipe list order, whose entries exactly match the
	/// supplied items in count and content. An empty input gives null.
	/// </summary>
	public CraftingRecipe FirstPossibleCraft(List<GameItem> items)
	{
		if (items.Count > 0)
		{
			InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
			for (int i = 0; i < itemList.items.Count; i++)
			{
				CraftingRecipe item = DatabaseItems.GetItem<CraftingRecipe>(itemList.items[i].id);
				if (ContainsOnlyRequiredItems(item.itemsRequired, items))
				{
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike FirstPossibleCraft, extra items in the input don't rule a recipe out.
	/// </summary>
	public List<CraftingRecipe> AllPossibleCrafts(List<GameItem> items)
	{
		List<CraftingRecipe> list = new List<CraftingRecipe>();
		InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
		for (int i = 0; i < itemList.items.Count; i++)
		{
			CraftingRecipe item = DatabaseItems.GetItem<CraftingRecipe>(itemList.items[i].id);
			if (ContainsRequiredItems(item.itemsRequired, items))
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Every owned recipe is listed, including those with a quantity of 0.
	/// </summary>
	public List<CraftingQuantity> AllPossibleCraftsWithQuantity(List<GameItem> items)
	{
		List<CraftingQuantity> list = new List<CraftingQuantity>();
		InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
		for (int i = 0; i < itemList.items.Count; i++)
		{
			CraftingRecipe item = DatabaseItems.GetItem<CraftingRecipe>(itemList.items[i].id);
			int quantity = PossibleCraftingQuantity(item.itemsRequired, items);
			list.Add(new CraftingQuantity
			{
				recipe = item,
				quantity = quantity
			});
		}
		return list;
	}

	/// <summary>
	/// Clamps each count to the room left under the limit. Example: 12 possible with a limit of 99
	/// and 95 held gives 4. Holding more than the limit clamps the count to 0.
	/// </summary>
	public List<CraftingQuantity> GetPossibleCrafts(List<GameItem> materials, List<GameItem> recipes)
	{
		List<CraftingQuantity> list = new List<CraftingQuantity>();
		for (int i = 0; i < recipes.Count; i++)
		{
			CraftingRecipe item = DatabaseItems.GetItem<CraftingRecipe>(recipes[i].id);
			int quantity = PossibleCraftingQuantity(item.itemsRequired, materials);
			int itemQuantity = GameManager.InventoryManager.GetItemQuantity(item.craftItem.type, item.craftItem.id, true, InventoryManager.InventoryType.Current);
			quantity = Mathf.Clamp(quantity, 0, DatabaseLoader.GlobalSettings.m_itemQuantityLimit - itemQuantity);
			list.Add(new CraftingQuantity
			{
				recipe = item,
				quantity = quantity
			});
		}
		return list;
	}

	/// <summary>
	/// Matches by id only, ignoring type and quantity, and takes the first inventory entry with
	/// that id. Ingredients with no match are left out.
	/// </summary>
	public List<GameItem> GetRemainingMaterialsForRecipe(CraftingRecipe recipe, List<GameItem> inventory)
	{
		List<GameItem> list = new List<GameItem>();
		foreach (GameItem item in recipe.itemsRequired)
		{
			GameItem gameItem = inventory.Find((GameItem x) => x.id == item.id);
			if (gameItem != null)
			{
				list.Add(gameItem);
			}
		}
		return list;
	}

	/// <summary>
	/// Each recipe entry needs at least one item with the same type and id holding the required
	/// quantity. Separate stacks of the same item aren't added together. An empty recipe list
	/// passes.
	/// </summary>
	private bool ContainsRequiredItems(List<GameItem> recipeList, List<GameItem> itemList)
	{
		for (int i = 0; i < recipeList.Count; i++)
		{
			bool found = false;
			for (int j = 0; j < itemList.Count; j++)
			{
				if (recipeList[i].type == itemList[j].type && recipeList[i].id == itemList[j].id && recipeList[i].Quantity <= itemList[j].Quantity)
				{
					found = true;
				}
			}
			if (!found)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Uses the same per-entry test as ContainsRequiredItems and also requires equal list lengths,
	/// so an extra item fails the match. The final return covers the unequal-length case.
	/// </summary>
	private bool ContainsOnlyRequiredItems(List<GameItem> recipeList, List<GameItem> itemList)
	{
		if (recipeList.Count == itemList.Count)
		{
			for (int i = 0; i < recipeList.Count; i++)
			{
				bool found = false;
				for (int j = 0; j < itemList.Count; j++)
				{
					if (recipeList[i].type == itemList[j].type && recipeList[i].id == itemList[j].id && recipeList[i].Quantity <= itemList[j].Quantity)
					{
						found = true;
					}
				}
				if (!found)
				{
					return false;
				}
			}
		}
		return recipeList.Count == itemList.Count;
	}

	/// <summary>
	/// Only the first entry with the same type and id counts. Example: a recipe needing 2 ore and 1
	/// coal, given 7 ore and 4 coal, yields 3 and 4, so 3. A missing ingredient, or one below its
	/// quantity, returns 0. An empty recipe list returns int.MaxValue.
	/// </summary>
	private int PossibleCraftingQuantity(List<GameItem> recipeList, List<GameItem> itemList)
	{
		int maxCrafts = int.MaxValue;
		for (int i = 0; i < recipeList.Count; i++)
		{
			int crafts = 0;
			for (int j = 0; j < itemList.Count; j++)
			{
				if (recipeList[i].type == itemList[j].type && recipeList[i].id == itemList[j].id)
				{
					crafts = itemList[j].Quantity / recipeList[i].Quantity;
					break;
				}
			}
			if (crafts >= 1)
			{
				if (crafts < maxCrafts)
				{
					maxCrafts = crafts;
				}
			}
			else
			{
				return 0;
			}
		}
		return maxCrafts;
	}

	/// <summary>
	/// Scans all database recipes, not only owned ones. It adds one copy of the first recipe for
	/// this item that the player doesn't hold and returns the AddItem result, or false if none
	/// qualify.
	/// </summary>
	public bool UnlockRecipeForItem(GameItem item)
	{
		GenericIDList<CraftingRecipe> genericIDList = DatabaseItems.ItemList<CraftingRecipe>();
		for (int i = 0; i < genericIDList.Count; i++)
		{
			if (genericIDList[i].craftItem == item && GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Recipe, genericIDList[i].ID, true, InventoryManager.InventoryType.Current) <= 0)
			{
				return GameManager.InventoryManager.AddItem(InventoryManager.ItemType.Recipe, genericIDList[i].ID, 1, true, InventoryManager.InventoryType.Current);
			}
		}
		return false;
	}

	/// <summary>
	/// The selection and cached count are cleared only when leaving the Crafting state; an Idle
	/// reset keeps them.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		if (state != State.Idle)
		{
			state = State.Idle;
			selectedRecipe = null;
			possibleCrafts = -1;
		}
	}

	public void OnDebugGUI()
	{
	}

	/// <summary>
	/// Draws the debug window. The left column lists owned recipes, and clicking one caches its
	/// craftable count; the right column shows the selected recipe's result, its ingredients and a
	/// Craft button.
	/// </summary>
	public void OnDebugGUIHandler(int id)
	{
		GUI.DragWindow(new Rect(0f, 0f, 200f, 20f));
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical(GUILayout.Width(100f));
		InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
		GUILayout.Label("Recipes");
		for (int i = 0; i < itemList.items.Count; i++)
		{
			CraftingRecipe item = DatabaseItems.GetItem<CraftingRecipe>(itemList.items[i].id);
			if (GUILayout.Button(item.Name))
			{
				selectedRecipe = item;
				possibleCrafts = PossibleCraftingQuantity(selectedRecipe);
			}
		}
		GUILayout.EndVertical();
		GUILayout.BeginVertical(GUILayout.Width(100f));
		if ((bool)selectedRecipe)
		{
			GUILayout.Label("Selected Recipe");
			GUILayout.Label(selectedRecipe.Name);
			GUILayout.Space(10f);
			GUILayout.Label("Crafts Item");
			BaseItem shownItem = DatabaseItems.GetItem(selectedRecipe.craftItem.type, selectedRecipe.craftItem.id);
			GUILayout.Label(shownItem.Name);
			GUILayout.Space(10f);
			GUILayout.Label("Require Items");
			for (int j = 0; j < selectedRecipe.itemsRequired.Count; j++)
			{
				shownItem = DatabaseItems.GetItem(selectedRecipe.itemsRequired[j].type, selectedRecipe.itemsRequired[j].id);
				GUILayout.Label("Item: " + shownItem.Name + " Quantity: " + selectedRecipe.itemsRequired[j].Quantity);
			}
			GUILayout.Space(20f);
			GUILayout.Label("Can Craft " + possibleCrafts + " times");
			if (possibleCrafts > 0 && GUILayout.Button("Craft"))
			{
				Craft(selectedRecipe);
				// Recomputed because crafting changed the ingredient counts.
				possibleCrafts = PossibleCraftingQuantity(selectedRecipe);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		// Shown only in the Crafting state, so the window can end a session that BeginCrafting
		// started.
		if (state == State.Crafting && GUILayout.Button("End Crafting"))
		{
			EndCrafting();
		}
	}
}
