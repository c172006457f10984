/*
 * Turns game state such as items, recipes, characters, shops, friendships, abilities, runes, saves
 * and quests into Hashtable views. Their keys come from GUIStrings and their values are strings,
 * floats, sprites, LocalizationInfo or ViewData instructions such as Color, SetActive, Scale or
 * WorldOffset. Most single-entry views come from HashtablePool, list views wrap them in a
 * List<Hashtable>, and a few nested or template tables are built with new Hashtable. Grey or
 * dimmed values mark entries that cannot be afforded, crafted or used, or are locked, and
 * GetTextColor supplies the shared tints. Builders reuse each other, for example ShopBuyView
 * inside BuyItemsView and AbilityView inside the shortcut-bar views.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// The class holds only static builders. EmptyShortcutTemplate below is one shared, mutable
/// Hashtable, so every slot that refers to it points at the same object. A consumer must not edit
/// such a slot in place, or every empty slot built from it would change at once.
/// </summary>
public class FoMViews
{
	//----------------------------------------------------------------------------
	// DEFAULT HASHTABLE
	//
	// Here are values generally used when you want to define a list of properties in a hashtable
	public static readonly Hashtable EmptyShortcutTemplate = new Hashtable()
	{
		{ GUIStrings.Text,	new ViewData(ViewData.Action.Color, Color.white, new LocalizationInfo()) },
		{ GUIStrings.Icon, 	null},
		{ GUIStrings.SP, 	string.Empty},
		{ GUIStrings.SPBar,	0.0f },
		{ GUIStrings.BBBar,	0.0f },
		{ GUIStrings.Quantity,	string.Empty },
		{ GUIStrings.Active,	new ViewData(ViewData.Action.SetActive, false)},
	};

	//---------------------------------------------------------------------------
	// CONFIRM PROMPT

	public static Hashtable ConfirmPromptView(LocalizationInfo bodyText, LocalizationInfo okText,
												LocalizationInfo cancelText, LocalizationInfo noText)
	{
		// The four labels are stored as given, so a null argument becomes a null value under its
		// key.
		Hashtable prompt = HashtablePool.Get();
		prompt[GUIStrings.Body] = bodyText;
		prompt[GUIStrings.Ok] = okText;
		prompt[GUIStrings.Cancel] = cancelText;
		prompt[GUIStrings.No] = noText;
		return prompt;
	}

	//---------------------------------------------------------------
	// ITEM LIST ELEMENTS

	public static Hashtable ItemInfoView(GameItem inventoryItem, bool isNew = false)
	{
		// DatabaseItem is read before any check, so inventoryItem itself must not be null. Only a
		// missing database entry is handled, and then the method returns null instead of a table.
		BaseItem item = inventoryItem.DatabaseItem;
		if (item != null)
		{
			Hashtable itemInfo = HashtablePool.Get();
			itemInfo[GUIStrings.Name] = item.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Name);
			itemInfo[GUIStrings.Icon] = item.Icon;
			// Quantity gets an "x" prefix, so a stack of 12 reads "x12".
			itemInfo[GUIStrings.Quantity] = "x" + inventoryItem.Quantity.ToString();
			// Equipped is switched off here, and IsNew follows the caller's flag, which defaults
			// to false.
			itemInfo[GUIStrings.Equipped] = new ViewData(ViewData.Action.SetActive, false);
			itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, isNew);
			return itemInfo;
		}
		return null;
	}

	//---------------------------------------------------------------------------
	// TIMER

	public static Hashtable InitTimerView(Color color, Sprite icon)
	{
		// Pairs with UpdateTimerView. This call sets the tinted image, the icon and a starting
		// Status of 0, so later calls only need to send the changing value.
		Hashtable timerView = HashtablePool.Get();
		timerView[GUIStrings.Image] = new ViewData(ViewData.Action.Color, color);
		timerView[GUIStrings.Icon] = icon;
		timerView[GUIStrings.Status] = 0f;
		return timerView;
	}

	public static Hashtable UpdateTimerView(float timer)
	{
		// Carries only the Status key, so it is a partial update meant to follow an InitTimerView
		// table rather than a complete view.
		Hashtable timerView = HashtablePool.Get();
		timerView[GUIStrings.Status] = timer;
		return timerView;
	}

	public static Hashtable IsNewView(bool isNew)
	{
		// A single-key view that toggles the new-entry marker without rebuilding the rest of an
		// entry.
		Hashtable newEntryView = HashtablePool.Get();
		newEntryView[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, isNew);
		return newEntryView;
	}

	//---------------------------------------------------------------
	// CRAFTING DETAIL

	public static Hashtable RecipeInfoView(CraftingQuantity recipeQuantity)
	{
		// Shows how many of the crafted item the player already owns, read from the current
		// inventory, not how many the recipe yields.
		GameItem craftItem = recipeQuantity.recipe.craftItem;
		int currentCount = GameManager.InventoryManager.GetItemQuantity(craftItem.type, craftItem.id, true, InventoryManager.InventoryType.Current);
		BaseItem item = craftItem.DatabaseItem;
		Color color = Color.white;
		// The name turns grey when CraftingManager reports the recipe cannot be crafted now. Icon
		// and count keep their normal look.
		if(!CraftingManager.Instance.CanCraft(recipeQuantity.recipe))
			color = Color.gray;

		// With no database entry the method returns null, after the inventory query and craft
		// check have already run.
		if (item != null)
		{
			Hashtable recipeInfo = HashtablePool.Get();
			recipeInfo[GUIStrings.Name] = new ViewData(ViewData.Action.Color, color, item.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Name));
			recipeInfo[GUIStrings.Icon] = item.Icon;
			recipeInfo[GUIStrings.Quantity] = "x" + currentCount.ToString();
			recipeInfo[GUIStrings.Equipped] = new ViewData(ViewData.Action.SetActive, false);
			return recipeInfo;
		}
		return null;
	}

	//---------------------------------------------------------------
	// ITEM LIST VIEW

	public static List<Hashtable> ItemInfoListView(List<GameItem> itemList, bool checkIsNew = false)
	{
		// The list has one entry per input item, in the same order. An entry is null wherever
		// ItemInfoView found no database record.
		List<Hashtable> viewList = new List<Hashtable>();
		// When checkIsNew is set, each item's new flag is looked up by its type and id; otherwise
		// every entry gets false.
		for (int index = 0; index < itemList.Count; ++index)
			if (!checkIsNew)
				viewList.Add(ItemInfoView(itemList[index], false));

			else
				viewList.Add(ItemInfoView(itemList[index], GameManager.NewEntryManager.IsItemNew(itemList[index].type, itemList[index].id)));
		return viewList;
	}

	public static List<Hashtable> BuyItemsView(GameShop shop)
	{
		List<Hashtable> shopItemList = new List<Hashtable>();

		// Each entry is built by ShopBuyView, so the list order matches shop.GetBuyItems().
		List<GameItem> buyItems = shop.GetBuyItems();
		for (int index = 0; index < buyItems.Count; ++index) {
			Hashtable itemInfo = ShopBuyView(shop, buyItems[index]);
			shopItemList.Add(itemInfo);
		}
		return shopItemList;
	}

	public static Hashtable ShopBuyView(GameShop shop, GameItem inventoryItem)
	{
		BaseItem item = inventoryItem.DatabaseItem;
		// The name turns grey when current money is below the shop's buy price. Equal money still
		// counts as affordable, so 100 money against a cost of 100 stays white.
		int money = GameManager.InventoryManager.GetMoney();
		int cost = shop.GetBuyCost(item);
		Color color = Color.white;
		if (money < cost)
			color = Color.gray;

		Hashtable itemInfo = HashtablePool.Get();
		itemInfo[GUIStrings.Name] = new ViewData(ViewData.Action.Color, color, item.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Name));
		itemInfo[GUIStrings.Icon] = item.Icon;
		itemInfo[GUIStrings.Cost] = cost.ToString();
		// A Quantity of -1 means unlimited stock and keeps the "∞" default. Any other value,
		// including 0, is replaced by "x" and the number.
		itemInfo[GUIStrings.Quantity] = "∞";
		if(inventoryItem.Quantity != -1)
			itemInfo[GUIStrings.Quantity] = "x" + inventoryItem.Quantity.ToString();
		return itemInfo;
	}

	public static List<Hashtable> SellItemsView(GameShop shop)
	{
		List<Hashtable> shopItemList = new List<Hashtable>();

		// Mirrors BuyItemsView, with ShopSellView building each entry from shop.GetSellItems().
		List<GameItem> sellItems = shop.GetSellItems();
		for (int index = 0; index < sellItems.Count; ++index)
		{
			Hashtable itemInfo = ShopSellView(shop, sellItems[index]);
			shopItemList.Add(itemInfo);
		}
		return shopItemList;
	}

	public static Hashtable ShopSellView(GameShop shop, GameItem inventoryItem)
	{
		BaseItem item = inventoryItem.DatabaseItem;
		// The price shown is the shop's sell value for the item. The name goes grey only when the
		// player holds exactly zero of it.
		int cost = shop.GetSellValue(item);
		Color color = Color.white;
		if (inventoryItem.Quantity == 0)
			color = Color.gray;

		Hashtable itemInfo = HashtablePool.Get();
		itemInfo[GUIStrings.Name] = new ViewData(ViewData.Action.Color, color, item.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Name));
		itemInfo[GUIStrings.Icon] = item.Icon;
		itemInfo[GUIStrings.Cost] = cost.ToString();
		itemInfo[GUIStrings.Quantity] = "x" + inventoryItem.Quantity.ToString();
		return itemInfo;
	}

	//---------------------------------------------------------------
	// CRAFTING DETAIL VIEWS

	public static Hashtable RecipeView(CraftingRecipe recipe)
	{
		// A null recipe yields null rather than an empty table.
		if (recipe == null)
			return null;

		LocalizationInfo inputNameInfo = new LocalizationInfo();
		string inputQuantity = string.Empty;
		// Craftability is expressed as a Content alpha rather than a tint: 1.0 when craftable and
		// 0.5 otherwise.
		float contentAlpha = 1.0f;
		if(!GameManager.CraftingManager.CanCraft(recipe))
			contentAlpha = 0.5f;
		// Inputs are gathered into one LocalizationInfo with a line per item, plus a matching
		// newline-separated quantity string. Two inputs needing 3 and 1 give "x3\nx1\n", with a
		// trailing newline, so each quantity lines up with its name.
		for (int i = 0; i < recipe.itemsRequired.Count; i++)
		{
			GameItem currentItem = recipe.itemsRequired[i];
			inputNameInfo.AddLine(currentItem.DatabaseItem.GetLocalizationSelectionName());
			inputQuantity += "x" + currentItem.Quantity + "\n";
		}

		Hashtable recipeView = HashtablePool.Get();
		recipeView[GUIStrings.InputItemName] = inputNameInfo;
		recipeView[GUIStrings.InputQuantity] = inputQuantity;
		// The output side shows only the crafted item's name and its yield, such as "x2".
		recipeView[GUIStrings.OutputItemName] = recipe.craftItem.DatabaseItem.GetLocalizationSelectionName();
		recipeView[GUIStrings.OutputQuantity] = "x" + recipe.craftItem.Quantity;
		recipeView[GUIStrings.Content] = contentAlpha;
		return recipeView;
	}

	public static List<Hashtable> CraftingMaterialsView(List<GameItem> requiredMaterials)
	{
		List<Hashtable> itemInfoList = new List<Hashtable>();

		for (int index = 0; index < requiredMaterials.Count; ++index)
		{
			// Materials with no database entry are skipped without notice, so the returned list
			// can be shorter than requiredMaterials.
			BaseItem item = requiredMaterials[index].DatabaseItem;
			if (item != null)
			{
				GameItem materialItem = requiredMaterials[index];
				if (materialItem != null) {
					Hashtable itemInfo = HashtablePool.Get();
					int countCurrent = GameManager.InventoryManager.GetItemQuantity(materialItem.type, materialItem.id, true, InventoryManager.InventoryType.Current);
					Color c = Color.white;
					// Quantity reads "owned / required". Holding 3 of a material that needs 5
					// gives "3 / 5", with name and count both grey; holding 5 or more keeps them
					// white.
					if (countCurrent < materialItem.Quantity)
						c = Color.gray;

					itemInfo[GUIStrings.Name] = new ViewData(ViewData.Action.Color, c, item.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Name));
					itemInfo[GUIStrings.Quantity] = new ViewData(ViewData.Action.Color, c, string.Format("{0} / {1}", countCurrent, materialItem.Quantity));
					itemInfo[GUIStrings.Icon] = item.Icon;
					itemInfo[GUIStrings.Equipped] = new ViewData(ViewData.Action.SetActive, false);
					itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, false);
					itemInfoList.Add(itemInfo);
				}
				else
				{
					Debug.LogError("Recipe being displayed has a null required material in its required materials list.");
				}
			}
		}
		return itemInfoList;
	}

	//---------------------------------------------------------------
	// MENU SCENE DETAIL

	public static Hashtable CharacterView(GameCharacter character)
	{
		// A null character yields null.
		if (character == null)
			return null;

		Hashtable characterView = HashtablePool.Get();

		// The format puts the current value first and the "/max" part inside a rich-text color
		// tag. 45 of 120 HP renders as "45" followed by a tinted "/120".
		string hpString = "{0}"+ "<color=#AFAFAFFF>" + "/{1}"+ "</color>";

		characterView[GUIStrings.Icon] = character.PartyMenuIcon;
		characterView[GUIStrings.Name] = character.character.Visual.GetLocalizationSelectionName();
		characterView[GUIStrings.Level] = character.GetLevel().ToString();
		characterView[GUIStrings.HP] = string.Format(hpString, character.GetHealth(), character.GetMaxHealth());
		// The bar fill is the plain health ratio, 45 / 120 = 0.375. Both values are cast to float
		// so this is not integer division.
		characterView[GUIStrings.HPBar] = (float)character.GetHealth() / (float)character.GetMaxHealth();
		characterView[GUIStrings.NextXP] = character.GetXPUntilNextLevel().ToString();
		characterView[GUIStrings.XPBar] = character.GetLevelUpProgress();

		characterView[GUIStrings.StanceIcon] = character.Stance.stanceInfo.Icon;

		// TP is the character's current SkillPoints stat, as text.
		characterView[GUIStrings.TP] = character.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current).ToString();

		return characterView;
	}

	public static Hashtable CharacterDetailedView(GameCharacter character, Stats.SavedStats prevStats = null)
	{
		if (character == null)
			return null;

		// Shares the header fields with CharacterView but adds max SP and a nested stats table.
		// prevStats is passed through to StatsListView so stat changes can be shown.
		Hashtable detailedView = HashtablePool.Get();

		string hpString = "{0}"+ "<color=#AFAFAFFF>" + "/{1}"+ "</color>";

		detailedView[GUIStrings.Icon] = character.PartyMenuIcon;
		detailedView[GUIStrings.Name] = character.character.Visual.GetLocalizationSelectionName();
		detailedView[GUIStrings.Level] = character.GetLevel().ToString();
		detailedView[GUIStrings.HP] = string.Format(hpString, character.GetHealth(), character.GetMaxHealth());
		detailedView[GUIStrings.HPBar] = (float)character.GetHealth() / (float)character.GetMaxHealth();
		// SPBar receives the maximum SP as a number, not a ratio.
		detailedView[GUIStrings.SPBar] = character.GetMaxSP();
		detailedView[GUIStrings.Stats] = StatsListView(character, prevStats);
		return detailedView;
	}

	public static Hashtable StatsListView(GameCharacter character, Stats.SavedStats prevStats = null)
	{
		// Built with new Hashtable rather than the pool and stored nested inside the caller's
		// view. Seven abilities are added in a fixed order, and each one adds two keys through
		// AddStat.
		Hashtable statsView = new Hashtable();

		AddStat(statsView, character, Stats.Ability.Attack, prevStats);
		AddStat(statsView, character, Stats.Ability.Defense, prevStats);
		AddStat(statsView, character, Stats.Ability.MagicAttack, prevStats);
		AddStat(statsView, character, Stats.Ability.MagicDefense, prevStats);
		AddStat(statsView, character, Stats.Ability.Accuracy, prevStats);
		AddStat(statsView, character, Stats.Ability.Evasion, prevStats);
		AddStat(statsView, character, Stats.Ability.Speed, prevStats);

		return statsView;
	}

	private static void AddStat(Hashtable statsView, GameCharacter character, Stats.StatRef info, Stats.SavedStats prevStats)
	{
		// Reads the Normal range of the stat. The value key is the stat's NameHash, and the
		// difference key is the hash of the stat name plus "_Diff". Hashtable.Add throws on a
		// duplicate key, so each stat may be added only once per table.
		int value = character.GetStat(info, Stats.Range.Normal);
		statsView.Add(info.NameHash, value.ToString());
		
		statsView.Add((info.Name+"_Diff").GetHashCode(), StatView(value, info, prevStats));
	}

	private static string StatView(int currentStat, Stats.StatRef info, Stats.SavedStats prevStats)
	{
		// Difference text appears only when prevStats is given, contains this stat, and the value
		// changed. A rise from 10 to 13 gives "(+3)" in one color tag; a fall from 13 to 10 gives
		// "(-3)" in another, with the minus coming from the number itself. An equal value or a
		// missing entry gives an empty string.
		if(prevStats != null)
		{
			if(prevStats.ContainsKey(info))
			{
				int prevStat = prevStats[info];
				int diff = currentStat - prevStat;
				if(diff > 0)
				{
					return "(<color=#97e564>+"+diff+"</color>)";
				}
				else if(diff < 0)
				{
					return "(<color=#ee6f5b>"+diff+"</color>)";
				}
			}
		}
		return string.Empty;
	}

	public static Hashtable CharacterPartyDetailedView(GameCharacter character)
	{
		if (character == null)
			return null;

		// Both weapon sections start with empty text and a null shortcut bar, so the view stays
		// complete when a stance or weapon is missing. They are overwritten only when the stance
		// exists and its weapon wraps a non-null m_weapon.
		Hashtable detailedView = HashtablePool.Get();

		detailedView[GUIStrings.Name] = character.character.GetLocalizationSelectionName();
		detailedView[GUIStrings.Stats] = StatsListView(character);

		detailedView[GUIStrings.MeleeWeaponName] = new LocalizationInfo();
		detailedView[GUIStrings.MeleeStance] = new LocalizationInfo();
		detailedView[GUIStrings.MeleeShortcutGUI] = null;
		GameStance meleeStance = character.GetStanceByIndex(BattleCharacter.BattleStance.Melee);
		if (meleeStance != null)
		{
			GameWeapon meleeWeapon = meleeStance.weapon;
			if (meleeWeapon != null && meleeWeapon.m_weapon != null)
			{
				detailedView[GUIStrings.MeleeStance] = character.GetStance(BattleCharacter.BattleStance.Melee).stanceInfo.GetLocalizationSelectionName();
				detailedView[GUIStrings.MeleeWeaponName] = meleeWeapon.m_weapon.GetLocalizationSelectionName();
				// The stance's shortcut bar is the slot table from PartyMenuShortcutBarView,
				// nested under this key.
				detailedView[GUIStrings.MeleeShortcutGUI] = PartyMenuShortcutBarView(character, BattleCharacter.BattleStance.Melee);
			}
		}
		// The ranged section repeats the same default-then-fill pattern for the ranged stance.
		detailedView[GUIStrings.RangedWeaponName] = new LocalizationInfo();
		detailedView[GUIStrings.RangedStance] = new LocalizationInfo();
		detailedView[GUIStrings.RangedShortcutGUI] = null;
		GameStance rangedStance = character.GetStanceByIndex(BattleCharacter.BattleStance.Ranged);
		if (rangedStance != null)
		{
			GameWeapon rangedWeapon = rangedStance.weapon;
			if (rangedWeapon != null && rangedWeapon.m_weapon != null)
			{
				detailedView[GUIStrings.RangedStance] = character.GetStance(BattleCharacter.BattleStance.Ranged).stanceInfo.GetLocalizationSelectionName();
				detailedView[GUIStrings.RangedWeaponName] = rangedWeapon.m_weapon.GetLocalizationSelectionName();
				detailedView[GUIStrings.RangedShortcutGUI] = PartyMenuShortcutBarView(character, BattleCharacter.BattleStance.Ranged);
			}
		}
		return detailedView;
	}
			
	// FRIENDSHIP SCENE DETAIL

	public static Hashtable FriendshipView(GameFriendship friendship)
	{
		// Level appears twice: as text such as "Rank 3" and as the raw number under the level bar
		// key. The FP bar is current FP over max FP as floats, so 30 of 120 gives 0.25.
		Hashtable friendshipView = HashtablePool.Get();
		friendshipView[GUIStrings.FriendshipLevel] = "Rank " + friendship.level.ToString();
		friendshipView[GUIStrings.FriendshipLevelBar] = friendship.level;
		friendshipView[GUIStrings.FriendshipBar] = (float)friendship.GetFP() / (float)friendship.GetMaxFP();
		friendshipView[GUIStrings.FriendshipXPBar] = friendship.GetLevelProgress();
		return friendshipView;
	}

	//---------------------------------------------------------------
	// ABILITY EQUIP VIEW

	public static Hashtable PartyMenuAbilityListView(GameCharacter character, AbilityInfoStat assignAbility, int stanceIndex, int pageIndex)
	{
		// All four slots start as references to the shared static EmptyShortcutTemplate. They are
		// replaced with new tables only where an ability exists on this page.
		Hashtable actionShortcutsData =
			new Hashtable()
					{
						{ GUIStrings.Ability1, EmptyShortcutTemplate },
						{ GUIStrings.Ability2, EmptyShortcutTemplate },
						{ GUIStrings.Ability3, EmptyShortcutTemplate },
						{ GUIStrings.Ability4, EmptyShortcutTemplate },
					};
		BaseAbility[] equippedAbilities = character.GetStanceByIndex(stanceIndex).equippedAbilities;
		const int itemsPerPage = 4;
		// Four slots per page. With ten equipped abilities, page 1 covers indices 4 to 7, and page
		// 2 covers only 8 and 9, leaving slots 3 and 4 on the template. Mathf.Min keeps the loop
		// inside the array.
		int maxIndex = pageIndex * itemsPerPage;
		int maxStop = Mathf.Min((maxIndex + itemsPerPage), equippedAbilities.Length);

		int viewIndex = 1;
		for (int index = maxIndex; index < maxStop; ++index)
		{
			BaseAbility currentAbility = equippedAbilities[index];
			if (currentAbility != null)
			{
				// Highlights the slot whose ability ID equals the one being assigned. A null
				// assignAbility highlights nothing.
				bool iAE = assignAbility != null && assignAbility.ability == currentAbility.ID;
				Hashtable ability = AbilityView(character, currentAbility, true, iAE);
				// The slot key is the hash of "Ability" plus a 1-based slot number taken from
				// viewIndex, not from the array index.
				int hash = ("Ability" + viewIndex).GetHashCode();
				actionShortcutsData[hash] = ability;
			}

			// viewIndex advances even past null abilities, so each ability keeps its own slot
			// position and gaps stay visible.
			viewIndex++;
		}
		return actionShortcutsData;
	}

	public static Hashtable PartyMenuConsumablesListView(List<GameItem> items, GameItem assignItem, int pageIndex)
	{
		// Builds a local copy of the empty-slot layout instead of using the static template. This
		// one table is still shared by all four slots of this result.
		Hashtable emptyShortcutTemplate =
			new Hashtable ()
					{
						{ GUIStrings.Text,	new ViewData(ViewData.Action.Color, Color.white, new LocalizationInfo()) },
						{ GUIStrings.Icon, 	null},
						{ GUIStrings.SP, 	string.Empty},
						{ GUIStrings.SPBar,	0.0f },
						{ GUIStrings.BBBar,	0.0f },
						{ GUIStrings.Quantity,	string.Empty },
						{ GUIStrings.Active,	new ViewData(ViewData.Action.SetActive, false)},
					};
		Hashtable actionShortcutsData =
			new Hashtable ()
					{
						{ GUIStrings.Ability1,	emptyShortcutTemplate },
						{ GUIStrings.Ability2,	emptyShortcutTemplate },
						{ GUIStrings.Ability3,	emptyShortcutTemplate },
						{ GUIStrings.Ability4,	emptyShortcutTemplate },
					};
		const int itemsPerPage = 4;
		int maxIndex = pageIndex * itemsPerPage;
		// Uses the same four-per-page arithmetic as PartyMenuAbilityListView, bounded by the item
		// count. Page 0 over 6 items fills slots 1 to 4, and page 1 fills slots 1 and 2.
		int maxStop = Mathf.Min((maxIndex + itemsPerPage), items.Count);

        int viewIndex = 1;
		for (int index = maxIndex; index < maxStop; ++index)
		{
			GameItem currentItem = items[index];
			if (currentItem != null)
			{
				// The assigned item is matched by id, and each filled slot comes from
				// ItemShortcutView with canUse set to true.
				bool iAE = assignItem != null && assignItem.id == currentItem.id;
				Hashtable item = ItemShortcutView(currentItem, true, iAE);
				int hash = ("Ability" + viewIndex).GetHashCode();
				actionShortcutsData[hash] = item;
			}

			viewIndex++;
		}
		return actionShortcutsData;
	}
			
	//---------------------------------------------------------------
	// ACTION SHORTCUTS VIEW
	public static Hashtable PartyMenuShortcutBarView(GameCharacter character, int stanceIndex)
	{
		// Unlike the paged builders, this one places every equipped ability of the stance by its
		// array position, so index 0 goes to the slot keyed by "Ability1".
		Hashtable emptyShortcutTemplate =
			new Hashtable ()
					{
						{ GUIStrings.Text,	new ViewData(ViewData.Action.Color, Color.white, new LocalizationInfo()) },
						{ GUIStrings.Icon, 	null},
						{ GUIStrings.SP, 	string.Empty},
						{ GUIStrings.SPBar,	0.0f },
						{ GUIStrings.BBBar,	0.0f },
						{ GUIStrings.Quantity,	string.Empty },
						{ GUIStrings.Active,	new ViewData(ViewData.Action.SetActive, false)},
					};
		Hashtable actionShortcutsData =
			new Hashtable ()
					{
						{ GUIStrings.Ability1,	emptyShortcutTemplate },
						{ GUIStrings.Ability2,	emptyShortcutTemplate },
						{ GUIStrings.Ability3,	emptyShortcutTemplate },
						{ GUIStrings.Ability4,	emptyShortcutTemplate },
					};
		BaseAbility[] equippedAbilities = character.GetStanceByIndex(stanceIndex).equippedAbilities;
		// With more than four equipped abilities, keys for "Ability5" and beyond are added next to
		// the four template slots. Abilities are built with canUse true and isActive false, but
		// AbilityView still applies the CanEquip check.
		for (int index = 0; index < equippedAbilities.Length; ++index)
		{
			BaseAbility currentAbility = equippedAbilities[index];
			if(currentAbility != null)
			{
				Hashtable ability = AbilityView(character, currentAbility, true, false);
				int hash = ("Ability" + (index + 1)).GetHashCode();
				actionShortcutsData[hash] = ability;
			}
		}
		return actionShortcutsData;
	}

	//---------------------------------------------------------------
	// ITEM ASSIGN VIEW

	public static List<Hashtable> AssignableItemListView(List<GameItem> items, GameItem assignItem)
	{
		// Each item yields one pooled entry. A missing item or database entry leaves a null name,
		// an empty quantity string and no icon.
		List<Hashtable> viewList = new List<Hashtable>();
		int maxButtonViews = 0;
		for (int index = 0; index < items.Count; ++index)
		{
			GameItem currentItem = items[index];

			LocalizationInfo nameLocal = null;
			string quantityString = string.Empty;
			Sprite icon = null;
			if (currentItem != null && currentItem.DatabaseItem != null)
			{
				nameLocal = currentItem.DatabaseItem.GetLocalizationSelectionName();
				quantityString = "x" + currentItem.Quantity;
				icon = currentItem.DatabaseItem.Icon;
			}

            // -1 cast to ButtonType is the no-prompt value. A real button is chosen only when
            // InventoryManager.InventoryInfo.CanEquipAt allows this index.
            InputManager.ButtonType buttonPromptIcon = (InputManager.ButtonType)(-1);
			if(InventoryManager.InventoryInfo.CanEquipAt(index))
			{
				buttonPromptIcon = InputManager.m_actionButtons[maxButtonViews];
			}

			bool hasItem = currentItem.Quantity > 0;
			// Name and quantity are dimmed together when the held quantity is zero or less.
			Color c = GetTextColor(hasItem);

			Hashtable itemInfo = HashtablePool.Get();
			itemInfo[GUIStrings.Name] = new ViewData(ViewData.Action.Color, c, nameLocal);
			itemInfo[GUIStrings.Icon] = icon;
			itemInfo[GUIStrings.Quantity] = new ViewData(ViewData.Action.Color, c, quantityString);
			itemInfo[GUIStrings.SPBar] = 0f;
			itemInfo[GUIStrings.BBBar] = 0f;
			itemInfo[GUIStrings.ButtonIcon] = buttonPromptIcon;
			// Active is on only for the entry whose id matches assignItem's.
			itemInfo[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, (assignItem != null && assignItem.id == currentItem.id));
			itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsItemNew(currentItem.type, currentItem.id));
            
			viewList.Add(itemInfo);
			// The button counter cycles 0, 1, 2, 3 and then wraps, advancing for every item
			// whether or not it got a prompt. Six items use counters 0, 1, 2, 3, 0, 1 into
			// InputManager.m_actionButtons.
			maxButtonViews++;
			if(maxButtonViews > 3)
			{
				maxButtonViews = 0;
			}
		}
		return viewList;
	}
	
	public static List<Hashtable> AssignableAbilityListView(List<AbilityInfoStat> abilities, AbilityInfoStat assignAbility)
	{
		List<Hashtable> shortcutViews = new List<Hashtable>();
		int maxButtonViews = 0;

		for (int index = 0; index < abilities.Count; ++index)
		{
			AbilityInfoStat currentInfoStat = abilities[index];

			// The defaults keep an entry well-formed when the info or its ability is missing:
			// empty name, no icon and zero costs.
			LocalizationInfo nameLocal = new LocalizationInfo();
			string memberName = string.Empty;
			int spCost = 0;
			int bbCost = 0;
			Sprite icon = null;
			if (currentInfoStat != null && currentInfoStat.Ability != null)
			{
				nameLocal = currentInfoStat.Ability.GetLocalizationSelectionName();
				icon = currentInfoStat.Ability.Icon;
				spCost = currentInfoStat.Ability.spValue;
				bbCost = currentInfoStat.Ability.fpValue;
				// Quantity shows how many of the required item the player owns, such as "x4". It
				// is filled only for abilities that need a positive item quantity; others show
				// nothing.
				if (currentInfoStat.Ability.itemRequired != null && currentInfoStat.Ability.itemRequired.Quantity > 0)
				{
					int currentItemQuantity = GameManager.InventoryManager.GetItemQuantity(currentInfoStat.Ability.itemRequired.type, currentInfoStat.Ability.itemRequired.id, true, InventoryManager.InventoryType.Current);
					memberName = "x" + currentItemQuantity.ToString();
				}
			}
			
			InputManager.ButtonType buttonPromptIcon = (InputManager.ButtonType)(-1);
			// Uses the same prompt cycling as AssignableItemListView, but GameStance.CanEquipAt
			// decides eligibility. The SP and BB costs go into their bars as integers, while
			// AbilityView stores floats.
			if(GameStance.CanEquipAt(index))
			{
				buttonPromptIcon = InputManager.m_actionButtons[maxButtonViews];
			}

			Hashtable shortcutInfo = HashtablePool.Get();
			shortcutInfo[GUIStrings.Name] = nameLocal;
			shortcutInfo[GUIStrings.Icon] = icon;
			shortcutInfo[GUIStrings.Quantity] = memberName;
			shortcutInfo[GUIStrings.SPBar] = spCost;
			shortcutInfo[GUIStrings.BBBar] = bbCost;
			shortcutInfo[GUIStrings.ButtonIcon] = buttonPromptIcon;
			// The highlight needs both infos non-null and equal ability values.
			shortcutInfo[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, (assignAbility != null && currentInfoStat != null && assignAbility.ability == currentInfoStat.ability));

			shortcutViews.Add(shortcutInfo);
			maxButtonViews++;
			if(maxButtonViews > 3)
			{
				maxButtonViews = 0;
			}
		}
		return shortcutViews;
	}

	//---------------------------------------------------------------
	// TOGGLE STRIP VIEW

	public static Hashtable ToggleStripView(int currentIndex, int stripLength)
	{
		// Creates one nested table per strip position, keyed by the hash of the position's decimal
		// string ("0", "1", ...). The position equal to currentIndex is active with a white icon;
		// every other is inactive with a grey icon. A currentIndex outside 0..stripLength-1 leaves
		// every position inactive.
		Hashtable result = HashtablePool.Get();
		for(int i = 0; i < stripLength; i++)
		{
			Hashtable thisIndexData = new Hashtable();
			thisIndexData.Add(GUIStrings.Active, new ViewData(ViewData.Action.SetActive, i == currentIndex));
			if(i == currentIndex)
				thisIndexData.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, UnityEngine.Color.white));
			else
				thisIndexData.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, UnityEngine.Color.gray));
			result[(i.ToString()).GetHashCode()] = thisIndexData;
		}
		return result;
	}

	//---------------------------------------------------------------
	// BATTLE GUI

	// .  SHORTCUT BAR .

	public static Hashtable BattleGUIShortcutsData()
	{
		// One fresh empty template per call, shared by all four battle slots of the result.
		Hashtable emptyTemplate = BattleGUIShortcutEmpty();
		Hashtable actionShortcutsData = new Hashtable() {
			{ GUIStrings.Ability1, emptyTemplate },
			{ GUIStrings.Ability2, emptyTemplate },
			{ GUIStrings.Ability3, emptyTemplate },
			{ GUIStrings.Ability4, emptyTemplate },
		};
		return actionShortcutsData;
	}

	public static Hashtable BattleGUIShortcutEmpty()
	{
		// Differs from EmptyShortcutTemplate in that Quantity is a white Color instruction with
		// empty text rather than a bare empty string. Each call builds a new table, so a caller
		// may change what it gets.
		Hashtable actionShortcutTemplate =
			new Hashtable ()
					{
						{ GUIStrings.Text,	new ViewData(ViewData.Action.Color, Color.white, new LocalizationInfo()) },
						{ GUIStrings.Icon, 	null},
						{ GUIStrings.SPBar,	0.0f },
						{ GUIStrings.BBBar,	0.0f },
						{ GUIStrings.Active,	new ViewData(ViewData.Action.SetActive, false)},
						{ GUIStrings.Quantity,	new ViewData(ViewData.Action.Color, Color.white, string.Empty) },
						{ GUIStrings.SP, 	string.Empty},
					};
		return actionShortcutTemplate;
	}

	public static Hashtable UtilityActionView(LocalizationInfo name, Sprite icon, bool canUse, bool isActive)
	{
		// Copies the empty battle template and fills in only the icon and a name tinted by
		// GetTextColor(canUse).
		Hashtable actionShortcut = new Hashtable(BattleGUIShortcutEmpty());
		actionShortcut[GUIStrings.Icon] = icon;
		actionShortcut[GUIStrings.Text] = new ViewData(ViewData.Action.Color, GetTextColor(canUse), name);
		return actionShortcut;
	}

	public static Hashtable ItemShortcutView(GameItem item, bool canUse, bool isActive)
	{
		// An absent item or an empty id yields the plain empty slot.
		if (item == null || FoMGUID.IsEmpty(item.id))
		{
			return BattleGUIShortcutEmpty();
		}
		
		Hashtable actionShortcut = new Hashtable(BattleGUIShortcutEmpty());
		ConsumableItem consumable = item.DatabaseItem as ConsumableItem;
		actionShortcut[GUIStrings.Text] = new ViewData(ViewData.Action.Color, GetTextColor(canUse),
														consumable.GetLocalizationSelectionName());
		actionShortcut[GUIStrings.Icon] = consumable.Icon;
		// The count stays in the usable color whatever canUse says; only the name reflects
		// usability.
		actionShortcut[GUIStrings.Quantity] = new ViewData(ViewData.Action.Color, GetTextColor(true),
															item.Quantity.ToString());
		return actionShortcut;
	}

	public static Hashtable PartyMenuItemShortcutView(List<GameItem> items, BattleCharacter currentCharacter, GameItem currentItem = null)
	{
		// The outer table is a shallow copy, so its four slot keys still point at the one empty
		// template made inside BattleGUIShortcutsData.
		Hashtable actionShortcutsData = new Hashtable(BattleGUIShortcutsData());
		int itemsCount = items.Count;
		// Only the first four items are shown, one per slot, in list order.
		int length = Mathf.Min(4, itemsCount);
		for(int i = 0; i < length; i++)
		{
			GameItem item = items[i];
			if (item != null)
			{
				ConsumableItem consumable = item.DatabaseItem as ConsumableItem;
				if (consumable != null)
				{
					// A slot is dimmed when its quantity is zero or less, or when a given
					// character cannot use the consumable. With a null currentCharacter only the
					// quantity counts. Items whose database entry is not a ConsumableItem leave
					// their slot empty.
					bool itemDisable = (currentCharacter != null && !currentCharacter.CanUseItem(consumable)) || item.Quantity <= 0;
					int hash = ("Ability" + (i + 1)).GetHashCode();
					actionShortcutsData[hash] = ItemShortcutView(item, !itemDisable, (item == currentItem));
				}
			}
		}
		return actionShortcutsData;
	}

	// PERKS
	
	public static Hashtable PerkProgressView(GameCharacter character)
	{
		// Without a friendship this returns null. Otherwise it finds the other member of the pair
		// by ID in the player character database and shows that character's icon.
		GameFriendship friend = character.GetFriendship();
		if(friend == null)
			return null;
		
		int otherCharaID = friend.friendship.GetOtherCharacterID(character.character.ID);

		BaseCharacter copyChar = DatabaseLoader.PlayerCharacters.GetAsset(otherCharaID);

		Hashtable perkProgress = HashtablePool.Get();
		perkProgress[GUIStrings.Icon] = copyChar.Icon;
		perkProgress[GUIStrings.Name] = new LocalizationInfo();
		perkProgress[GUIStrings.ProgressBar] = 0f;
		return perkProgress;
	}

	public static LocalizationInfo CharacterPerksTextListView(GameCharacter character)
	{
		List<GameStatuses.ActiveStatusController> activeStatuses = character.m_passiveAbilities.GetActiveStatuses();
		LocalizationInfo textInfo = new LocalizationInfo();
		for(int i = 0; i < 0; i++)
		{
			textInfo.AddLine(activeStatuses[i].status.GetLocalizationSelectionName());
		}
		return textInfo;
	}

	public static List<Hashtable> PerksListView(GameCharacter character, int friendIndex)
	{
		List<Hashtable> perkViewList = new List<Hashtable>();

		// Friendships come from the current era's valid list for this character. An index outside
		// that list returns an empty list rather than failing.
		List<GameFriendship> friendshipList = GameManager.PartyManager.CurrentEra.GetValidFriendships(character);
		if(friendIndex < 0 || friendIndex >= friendshipList.Count)
			return perkViewList;

		GameFriendship friendship = friendshipList[friendIndex];

		// Only unlocked perks are listed, each with its name, icon and description.
		List<ActiveStatus> allPerks = friendship.GetUnlockedPerks();
	
		for (int index = 0; index < allPerks.Count; ++index)
		{
			ActiveStatus thisPerk = allPerks[index];

			Hashtable perkView = HashtablePool.Get();
			perkView[GUIStrings.Name] = thisPerk.GetLocalizationSelectionName();
			perkView[GUIStrings.Icon] = thisPerk.Icon;
			perkView[GUIStrings.Description] = thisPerk.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);

			perkViewList.Add(perkView);
		}
		return perkViewList;
	}

	public static List<Hashtable> FriendshipPerksListView(GameFriendship friendship)
	{
		List<Hashtable> perkViewList = new List<Hashtable>();
		// Lists every perk of the friendship definition and greys the name of any perk missing
		// from the unlocked list. New markers are looked up by friendship ID and perk ID.
		List<ActiveStatus> activePerks = friendship.GetUnlockedPerks();
		List<ActiveStatus> allPerks = friendship.friendship.GetAllPerks();
		for (int i = 0; i < allPerks.Count; ++i)
		{
			ActiveStatus thisPerk = allPerks[i];
			Color textcolor = Color.white;
			if(!activePerks.Contains(thisPerk))
				textcolor = Color.gray;

			Hashtable perkView = HashtablePool.Get();
			perkView[GUIStrings.Name] = new ViewData(ViewData.Action.Color, textcolor,
					thisPerk.GetLocalizationSelectionName());
			perkView[GUIStrings.Icon] = thisPerk.Icon;
			perkView[GUIStrings.Description] = thisPerk.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
			perkView[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsPerkNew(friendship.friendship.ID, thisPerk.ID));

			perkViewList.Add(perkView);
		}
		return perkViewList;
	}

	// Here is XMB weapon views

	public static List<Hashtable> WeaponsListView(List<BaseWeapon> weapons, BaseWeapon currentWeapon)
	{
		// The current weapon is marked by the pair of flags passed to the Enabled instruction. The
		// two flags are always opposite, and weapons are compared by reference. New markers use
		// the Weapon item type with the weapon's ID.
		List<Hashtable> itemList = new List<Hashtable>();
		for (int index = 0; index < weapons.Count; ++index)
		{
			BaseWeapon weapon = weapons[index];
			Hashtable itemInfo = HashtablePool.Get();
			itemInfo[GUIStrings.Name] = weapon.GetLocalizationSelectionName();
			itemInfo[GUIStrings.Icon] = weapon.Icon;
			itemInfo[GUIStrings.Active] = new ViewData(ViewData.Action.Enabled, (weapon != currentWeapon), (weapon == currentWeapon));
			itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsItemNew(InventoryManager.ItemType.Weapon, weapon.ID));
			itemList.Add(itemInfo);
		}
		return itemList;
	}

	public static List<Hashtable> StancesListView(GameCharacter character, int currentStance)
	{
		List<Hashtable> itemList = new List<Hashtable>();
		// With individual stance equipment, at most the first two stances are shown: the one at
		// currentStance in white and the other in grey. Otherwise only stance 0 is shown, in
		// white, using its ComboIcon instead of its Icon.
		List<GameStance> stances = character.stances.stances;
		if(character.stances.HasIndividualStanceEquipment())
		{
			for (int index = 0; index < Mathf.Min(stances.Count, 2); ++index)
			{
				GameStance stance = stances[index];
				if(stance != null)
				{
					Color color = Color.gray;
					if (currentStance == index)
						color = Color.white;
		
					Hashtable itemInfo = HashtablePool.Get();
					itemInfo[GUIStrings.Name] = stance.stanceInfo.GetLocalizationSelectionName();
					itemInfo[GUIStrings.Icon] = new ViewData(ViewData.Action.Color, color, stance.stanceInfo.Icon);
					itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, false);
					itemList.Add(itemInfo);
				}
			}
		}
		else
		{
			GameStance stance = stances[0];
			if(stance != null)
			{
				Color color = Color.white;
				Hashtable itemInfo = HashtablePool.Get();
				itemInfo[GUIStrings.Name] = stance.stanceInfo.GetLocalizationSelectionName();
				itemInfo[GUIStrings.Icon] = new ViewData(ViewData.Action.Color, color, stance.stanceInfo.ComboIcon);
				itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, false);
				itemList.Add(itemInfo);
			}
		}
		return itemList;
	}

	// Here is XMB friend view

	public static List<Hashtable> FriendsListView(GameCharacter character)
	{
		List<Hashtable> itemList = new List<Hashtable>();

		// One entry per valid friendship shows the friend's portrait, name, friendship level and
		// level progress. The same sprite is also stored under Active, and the new marker is keyed
		// by the friendship's ID.
		List<GameFriendship> friendshipList = GameManager.PartyManager.CurrentEra.GetValidFriendships(character);
		for (int index = 0; index < friendshipList.Count; ++index)
		{
			GameFriendship friendship = friendshipList[index];
			if (friendship != null)
			{
				GameCharacter friend = friendshipList[index].GetFriend(character);
				Sprite image = friend.PartyMenuIcon;

				if (friend != null)
				{
					Hashtable itemInfo = HashtablePool.Get();
					itemInfo[GUIStrings.Name] = friend.character.GetLocalizationSelectionName();
					itemInfo[GUIStrings.Icon] = image;
					itemInfo[GUIStrings.Active] = image;
					itemInfo[GUIStrings.FriendshipLevelBar] = friendship.level;
					itemInfo[GUIStrings.FriendshipXPBar] = friendship.GetLevelProgress();
					itemInfo[GUIStrings.IsNew] = new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsBondNew(friendship.friendship.ID));
					itemList.Add(itemInfo);
				}
			}
		}
		return itemList;
	}
			

	public static Hashtable BattleGUIPartyView(List<GameCharacter> characters, BattleCharacter currentCharacter)
	{
		// Template copied for each present member, giving every panel the same default fields with
		// the flicker bar off.
		Hashtable statusTemplete =
			new Hashtable ()
					{
						{ GUIStrings.Name, 	string.Empty},
						{ GUIStrings.HPBar, 0f },
						{ GUIStrings.SPBar, 0f },
						{ GUIStrings.HP,	string.Empty},
						{ GUIStrings.SP, 	string.Empty},
						{ GUIStrings.Icon,	null},
						{ GUIStrings.FlickerBar, new ViewData(ViewData.Action.SetActive, false) },
					};
		
		// The party table starts with all four panels null and the friendship bars and glows
		// hidden. Panels for null list positions stay null.
		Hashtable partyMemberViews =
			new Hashtable ()
					{
						{ GUIStrings.P1Panel, null},
						{ GUIStrings.P2Panel, null},
						{ GUIStrings.P3Panel, null},
						{ GUIStrings.P4Panel, null},
						{ GUIStrings.Friendship1Bar, new ViewData(ViewData.Action.SetActive, false, 0f) }, 
						{ GUIStrings.Friendship2Bar, new ViewData(ViewData.Action.SetActive, false, 0f) }, 
						{ GUIStrings.Friendship1FullGlow, new ViewData(ViewData.Action.SetActive, false) },
						{ GUIStrings.Friendship2FullGlow, new ViewData(ViewData.Action.SetActive, false) },
						{ GUIStrings.Friendship1SegmentGlow, new ViewData(ViewData.Action.SetActive, false) },
						{ GUIStrings.Friendship2SegmentGlow, new ViewData(ViewData.Action.SetActive, false) },
					};

		// Averages max HP over non-null members only: length starts at the list count and drops by
		// one for each null entry.
		int length = characters.Count;
		int maxHP = 0;
		float avgMaxHP;
		for (int i = 0; i < characters.Count; i++)
		{
			if (characters[i] == null)
			{
				length--;
				continue;
			}
			maxHP += characters[i].GetMaxHealth();
		}
		avgMaxHP = (float)maxHP / (float)length;

		for (int index = 0; index < characters.Count; ++index)
		{
			GameCharacter character = characters[index];
			if (character == null)
				continue;
			// new Hashtable(statusTemplete) copies the template's entries into a fresh table, so
			// setting keys for one member touches neither the template nor other members.
			Hashtable playerView = new Hashtable(statusTemplete);
			// The fill ratio uses the last acquired max health, matching the HP text, so 30 of 120
			// gives 0.25.
			float ratio = (float)character.GetHealth() / (float)character.GetLastAquiredMaxHealth();
			playerView[GUIStrings.Icon] = new ViewData(ViewData.Action.Color, character.IsDead ? Color.grey : Color.white, character.TurnQueueIcon);
			string playerHP = (character.GetLastAquiredHealth() + "/" + character.GetLastAquiredMaxHealth());
			playerView[GUIStrings.HP] = playerHP;
			// The SP text reads GetMana, while the SP bar uses the last acquired mana against max
			// SP.
			string playerSP = string.Empty + character.GetMana();
			playerView[GUIStrings.SP] = playerSP;
			playerView[GUIStrings.SPBar] = (float)character.GetLastAquiredMana();
			playerView[GUIStrings.MaxSPBar] = (float)character.GetMaxSP();
			// Bar width scales with this member's max HP relative to the party average, clamped to
			// 0.7..1.3. For max HP of 100, 200 and 300 the average is 200, giving 0.5, 1.0 and
			// 1.5, which become 0.7, 1.0 and 1.3.
			float playerRatio = (float)character.GetLastAquiredMaxHealth() / avgMaxHP;
            playerView[GUIStrings.HPBar] = new ViewData(ViewData.Action.Scale, Mathf.Clamp(playerRatio, 0.7f, 1.3f), ratio);

			// Flicker turns on at or below the battle settings' HP flicker percent, which is
			// compared directly with the 0..1 ratio.
			if (ratio <= GlobalSettings.Instance.battle.m_hpFlickerPercent)
				playerView[GUIStrings.FlickerBar] = new ViewData(ViewData.Action.SetActive, true);

			playerView[GUIStrings.StatusIcons] = StatusIconListView(character);

			// The head-socket world offset is added only for members that exist as battle
			// characters in the current battle.
			BattleCharacter battleCharacter = GameManager.BattleManager.characterManager.GetCharacter(character);
			if(battleCharacter != null)
			{
				playerView[GUIStrings.Status] = new ViewData(ViewData.Action.WorldOffset, (Vector3.up * 0.75f), battleCharacter.view.VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Head));
			}

			partyMemberViews[GUIStrings.GetPlayerPartyPanel(index)] = playerView;

			// Friendship bars exist for two sides only: list index 0 maps to side 0 and index 2 to
			// side 1. Members at indices 1 and 3 produce no friendship data.
			if(index == 0 || index == 2)
			{
				int left_right_index = 0;
				if(index == 2)
					left_right_index = 1;
				
				GameFriendship character_friendship = character.GetFriendship();
				if (character_friendship != null)
				{
					int friendshipBarType = GUIStrings.GetFriendshipBar(left_right_index);
					int bondBarType = GUIStrings.GetBondBar(left_right_index);
					int friendshipFullGlowType = GUIStrings.GetFriendshipFullGlow(left_right_index);
					int friendshipSegmentGlowType = GUIStrings.GetFriendshipSegmentGlow(left_right_index);

					// While the special is active, the bond bar and segment glow show special
					// points out of 5 (3 points give 0.6), and the FP bar and full glow are
					// hidden. Otherwise the FP bar shows GetFPView, and the full glow turns on
					// once that value reaches 1.
					if(character_friendship.IsSpecialActive())
					{
						float specialPercent = character_friendship.GetSpecialPoints() / (float)5;
						partyMemberViews[friendshipBarType] = new ViewData(ViewData.Action.SetActive, false);
						partyMemberViews[bondBarType] = new ViewData(ViewData.Action.SetActive, true, specialPercent);
						partyMemberViews[friendshipSegmentGlowType] = new ViewData(ViewData.Action.SetActive, true, specialPercent);
						partyMemberViews[friendshipFullGlowType] = new ViewData(ViewData.Action.SetActive, false);
					}
					else
					{
						float fpPercent = character_friendship.GetFPView();
						partyMemberViews[friendshipBarType] = new ViewData(ViewData.Action.SetActive, true, fpPercent);
						partyMemberViews[bondBarType] = new ViewData(ViewData.Action.SetActive, false);
						partyMemberViews[friendshipSegmentGlowType] = new ViewData(ViewData.Action.SetActive, false);
						partyMemberViews[friendshipFullGlowType] = new ViewData(ViewData.Action.SetActive, fpPercent >= 1);
					}
				}
			}
		}
		return partyMemberViews;
	}

	// Here is XMB status related functions
	public static Hashtable StatusIconView(GameStatuses.ActiveStatusController status)
	{
		// Turns text stays empty unless the status reports that its remaining actions should be
		// shown.
		string turnsStatus = string.Empty;
		if (status.ShouldShowActionsRemaining())
			turnsStatus = status.actionsLeft.ToString();

		Hashtable statView = HashtablePool.Get();
		statView[GUIStrings.Icon] = status.status.Icon;
		statView[GUIStrings.Turns] = turnsStatus;
		return statView;
	}

	public static List<Hashtable> StatusIconListView(GameCharacter character)
	{
		List<Hashtable> statusViewList = new List<Hashtable>();

		List<GameStatuses.ActiveStatusController> activeStatuses = character.statuses.CreateAllStatusList();

		for (int index = 0; index < activeStatuses.Count; ++index)
		{
			// Statuses whose icon is null, by UnityEngine.Object's bool conversion, are left out,
			// so the list can be shorter than the active statuses.
			if (activeStatuses[index].status.Icon)
			{
				statusViewList.Add(StatusIconView(activeStatuses[index]));
			}
		}
		return statusViewList;
	}

	//---------------------------------------------------------------
	// Here are XMB ability view functions

	private static Color GetTextColor(bool canUse = true, bool isSpecial = false)
	{
		// Usable normal text is white and usable special text is cyan. Unusable special text is
		// cyan multiplied component-wise by grey, which dims it while keeping the hue. Unusable
		// normal text uses one fixed dark color.
		Color color = Color.white;
		if(isSpecial)
			color = Color.cyan;
		if (!canUse)
		{
			if (isSpecial)
				color = color * Color.grey;
			else
			{
				Color darkColor = new Color((84f/255f), (77f/255f), (77f/255f));
				color = darkColor;
			}
		}
		return color;
	}

	public static Hashtable AbilityView(GameCharacter character, BaseAbility ability, bool canUse, bool isActive)
	{
		// A character that cannot equip the ability always gets the unusable color, whatever
		// canUse says.
		if(!character.CanEquip(ability))
			canUse = false;

		Color textColor = GetTextColor(canUse, ability.IsSpecial);
		Color itemColor = textColor;

		string itemNeededString = string.Empty;
		// Special abilities, and abilities without a positive, non-empty required item, show no
		// count. Otherwise the count is whole uses left by integer division: 7 owned at 2 per use
		// gives 3.
		if(!ability.IsSpecial && ability.itemRequired != null && ability.itemRequired.Quantity > 0 && !FoMGUID.IsEmpty(ability.itemRequired.id))
		{
			int itemQuantity = GameManager.InventoryManager.GetItemQuantity(ability.itemRequired.type, ability.itemRequired.id, true, InventoryManager.InventoryType.Current);
			int useCount = itemQuantity / ability.itemRequired.Quantity;
			itemNeededString = useCount.ToString();
			// The count is tinted with the usable normal color even when the name is dimmed.
			itemColor = GetTextColor();
		}

		Hashtable combatAbility = HashtablePool.Get();
		combatAbility[GUIStrings.Text] = new ViewData(ViewData.Action.Color, textColor, ability.GetLocalizationSelectionName());
		combatAbility[GUIStrings.Icon] = ability.Icon;
		combatAbility[GUIStrings.SP] = string.Empty;
		// SPBar carries the character's SP cost for this ability as a float, and BBBar carries the
		// ability's fp value.
		combatAbility[GUIStrings.SPBar] = (float)character.GetSPCost(ability);
		combatAbility[GUIStrings.BBBar] = (float)ability.fpValue;
		combatAbility[GUIStrings.Quantity] = new ViewData(ViewData.Action.Color, itemColor, itemNeededString);
		combatAbility[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, isActive);
		return combatAbility;
	}
			
	//---------------------------------------------------------------
	// SPUD FARMING

	public static Hashtable SpudPlantView(SpudPlant plant)
	{
		// Status is left empty; only the icon and name come from the plant.
		Hashtable plantView = HashtablePool.Get();

		plantView[GUIStrings.Icon] = plant.Icon;
		plantView[GUIStrings.Name] = plant.GetLocalizationSelectionName();
		plantView[GUIStrings.Status] = string.Empty;

		return plantView;
	}

	public static Hashtable SpudTileView(SpudTile tile)
	{
		Hashtable plantView;

		SpudPlantGrower spud = tile.GetGrower();
		SpudPlant plant = tile.GetPlant();
		// A tile counts as planted only when it has both a grower and a plant; otherwise the fixed
		// empty-tile texts are shown.
		if (spud != null && plant != null)
		{
			SpudPlantGrower.PlantState plantState = spud.GetState();
			string growthState;
			// The order of tests matters: a growing state is checked first, then a dead grower
			// with no harvests left, then Full, and any other state reaches the error text. A dead
			// grower still in Growing_Plant therefore reports soil quality, not "No harvests
			// remain".
			if(plantState == SpudPlantGrower.PlantState.Growing_Plant)
			{
				growthState = spud.GetSoilQuality();
			}
			else if(plantState == SpudPlantGrower.PlantState.Growing_Fruits)
			{
				growthState = "GrowingFruit: " + spud.GetSoilQuality();
			}
			else if(spud.IsDead() && spud.HarvestsRemaining <= 0)
			{
				growthState = "No harvests remain";
			}
			else if(plantState == SpudPlantGrower.PlantState.Full)
			{
				growthState = "READY for harvest!";
			}
			else
			{
				growthState = "ERROR in plant or fruit data";
			}

			plantView = HashtablePool.Get();
			plantView[GUIStrings.Icon] = plant.Icon;
			plantView[GUIStrings.Name] = plant.GetLocalizationSelectionName();
			plantView[GUIStrings.Status] = growthState;
		}
		else
		{
			plantView = HashtablePool.Get();
			plantView[GUIStrings.Icon] = null;
			plantView[GUIStrings.Name] = "Empty Tile";
			plantView[GUIStrings.Status] = "Plant a seed:";
		}

		return plantView;
	}

	public static Hashtable PartyMemberCharacterStripView(int currentIndex)
	{
		Hashtable currentParty = HashtablePool.Get();
		currentParty[GUIStrings.P1] = null;
		currentParty[GUIStrings.P2] = null;
		currentParty[GUIStrings.P3] = null;
		currentParty[GUIStrings.P4] = null;
		currentParty[GUIStrings.P5] = null;
		currentParty[GUIStrings.P6] = null;
		currentParty[GUIStrings.Separator] = new ViewData(ViewData.Action.SetActive, false);

		// The main party, in order, followed by the appended reserve, fills up to six slots P1 to
		// P6. The separator is shown only when a reserve exists.
		List<GameCharacter> party = GameManager.PartyManager.GetOrderedMainParty();
		List<GameCharacter> reserveParty = GameManager.PartyManager.GetReserveParty();
		party.AddRange(reserveParty);
		if(reserveParty.Count > 0)
			currentParty[GUIStrings.Separator] = new ViewData(ViewData.Action.SetActive, true);

		for (int index = 1; index <= 6; ++index)
		{
			int pIndex = index-1;
			string hashKey = "P" + index;
			int hashShadowKey = (hashKey+"Shadow").GetHashCode();
			// A filled slot gets the character icon, and its shadow is shown for every member
			// except the one at the 0-based currentIndex. An empty slot is switched off, and no
			// shadow value is written for it.
			if (pIndex < party.Count && party[pIndex] != null)
			{
				currentParty[hashKey.GetHashCode()] = party[pIndex].character.Icon;
				currentParty[hashShadowKey] = new ViewData(ViewData.Action.SetActive, !(pIndex == currentIndex));
			}
			else
				currentParty[hashKey.GetHashCode()] = new ViewData(ViewData.Action.SetActive, false);
		}

		return currentParty;
		}
	
	//---------------------------------------------------------------
	// Here is XMB rune view

	public static Hashtable RuneView(GameRuneGrid m_currentGrid, RuneGridPosition m_currentSelectedNode)
	{
		Hashtable properties = null;

		// A null node returns null. Otherwise the Type line is visible only when the node has a
		// type description.
		GameRuneNode currentNode = m_currentGrid.GetNode(m_currentSelectedNode);
		if(currentNode == null)
			return properties;

		LocalizationInfo typeInfo = currentNode.GetTypeDescription();

		properties = HashtablePool.Get();
		properties[GUIStrings.Name] = currentNode.GetName();
		properties[GUIStrings.Type] = new ViewData(ViewData.Action.SetActive, typeInfo != null, typeInfo);
		properties[GUIStrings.Description] = currentNode.GetDescription();
		properties[GUIStrings.Equipped] = new ViewData(ViewData.Action.SetActive, false);

		return properties;
	}

	// Here is XMB rune item view

	public static Hashtable RuneItemView(RuneItem rune, bool equippedMessage = false)
	{
		Hashtable properties = null;
		if (rune == null)
			return properties;

		properties = HashtablePool.Get();
		properties[GUIStrings.Name] = rune.GetLocalizationSelectionName();
		// For runes the Type line is always visible, and the Equipped message follows the caller's
		// flag.
		properties[GUIStrings.Type] = new ViewData(ViewData.Action.SetActive, true, rune.GetRuneTypeDescription());
		properties[GUIStrings.Description] = rune.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
		properties[GUIStrings.Equipped] = new ViewData(ViewData.Action.SetActive, equippedMessage);

		return properties;
	}

	// Here is XMB rune node slot view
	
	public static Hashtable RuneGridNodeView(GameRuneNode node)
	{
		Hashtable properties = HashtablePool.Get();
		properties[GUIStrings.Icon] = null;

		// A node with no attached rune returns null rather than the table holding a null icon.
		RuneItem rune = node.AttachedRune;
		if(rune != null)
		{
			properties[GUIStrings.Icon] = rune.Icon;
		}
		else
			return null;

		return properties;
	}

	//--------------------------------------------------------------
	// Here is XMB detailed information about the shop's inventory items

	public static Hashtable ShopItemBuyDetailView(GameItem item)
	{
		Hashtable shopDetail = HashtablePool.Get();
		// An absent item or an empty id returns the pooled table with nothing written to it.
		if (item == null || FoMGUID.IsEmpty(item.id))
			return shopDetail;

		// The owned count is read from the current inventory, while the sell view uses
		// item.Quantity.
		int numOwned = GameManager.InventoryManager.GetItemQuantity(item.type, item.id, true, InventoryManager.InventoryType.Current);
		shopDetail[GUIStrings.Name] = item.DatabaseItem.GetLocalizationSelectionName();
		shopDetail[GUIStrings.Description] = item.DatabaseItem.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
		shopDetail[GUIStrings.CurrentlyOwned] = "x" + numOwned;
		return shopDetail;
	}

	public static Hashtable ShopItemSellDetailView(GameItem item)
	{
		Hashtable shopDetail = HashtablePool.Get();
		// Instead of returning early, the sell detail hides its status panel for an empty
		// selection. The money value under Daler is set in both cases.
		if (item == null || FoMGUID.IsEmpty(item.id))
			shopDetail[GUIStrings.StatusPanel] = new ViewData(ViewData.Action.SetActive, false);
		else
		{
			shopDetail[GUIStrings.StatusPanel] = new ViewData(ViewData.Action.SetActive, true);
			shopDetail[GUIStrings.Name] = item.DatabaseItem.GetLocalizationSelectionName();
			shopDetail[GUIStrings.Description] = item.DatabaseItem.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
			shopDetail[GUIStrings.CurrentlyOwned] = "x" + item.Quantity;
		}
		shopDetail[GUIStrings.Daler] = GameManager.InventoryManager.GetMoney().ToString();
		return shopDetail;
	}

	public static LocalizationInfo GetRankLocalization(TournamentManager.Ranking rank)
	{
		LocalizationSelection locSelect = null;
		// A ranking other than Gold, Silver or Bronze, or an unset localization for it, gives
		// null.
		switch(rank)
		{
			case TournamentManager.Ranking.Gold:
				locSelect = GlobalSettings.Instance.battle.m_tournamentGoldLocalization;
				break;
			case TournamentManager.Ranking.Silver:
				locSelect = GlobalSettings.Instance.battle.m_tournamentSilverLocalization;
				break;
			case TournamentManager.Ranking.Bronze:
				locSelect = GlobalSettings.Instance.battle.m_tournamentBronzeLocalization;
				break;
		}
		if(locSelect != null)
			return new LocalizationInfo(locSelect);
		return null;
	}

	//-----------------------------------------------------------------

	public static Hashtable GetSaveData(bool includeFirstEmpty = true)
	{
		// The result holds a single ItemList key whose value is the list of slot views, in the
		// order GetSaveList returns them.
		Hashtable result = HashtablePool.Get();
		List<Hashtable> saveList = new List<Hashtable>();
		List<SaveFileInfo> saveFiles = GameManager.SaveGame.GetSaveList();

		// A leading blank slot for a new save is added only when requested and when the save
		// system is not full; all its text fields are hidden.
		if(includeFirstEmpty && !GameManager.SaveGame.IsFull())
		{
			Hashtable emptyData = new Hashtable();
			emptyData[GUIStrings.LocationText] = new ViewData(ViewData.Action.SetActive, false);
			emptyData[GUIStrings.GameTimeText] = new ViewData(ViewData.Action.SetActive, false);
			emptyData[GUIStrings.ProgressText] = new ViewData(ViewData.Action.SetActive, false);
			emptyData[GUIStrings.CorruptedText] = new ViewData(ViewData.Action.SetActive, false);
			emptyData[GUIStrings.SlotText] = new ViewData(ViewData.Action.SetActive, false);
			emptyData[GUIStrings.Name] = new ViewData(ViewData.Action.SetActive, false);
			saveList.Add(emptyData);
		}

		for (int i = 0; i < saveFiles.Count; ++i)
		{
			SaveFileInfo saveInfo = saveFiles[i];
			Hashtable viewData = new Hashtable();
			if (saveInfo != null)
			{
				viewData.Add(GUIStrings.SlotText, string.Empty);
				if (!saveInfo.Corrupted && saveInfo.HasMetaData)
				{
					// Simple metadata supplies ready-made strings. Otherwise the location name is
					// looked up by ID, and time and progress are formatted here.
					if(saveInfo.m_metaInfo.SimpleMetaData)
					{
						viewData[GUIStrings.LocationText] = new ViewData(ViewData.Action.SetActive, true, saveInfo.m_metaInfo.StringLocation);
						viewData[GUIStrings.ProgressText] = new ViewData(ViewData.Action.SetActive, true, saveInfo.m_metaInfo.StringGameProgress);
						viewData[GUIStrings.GameTimeText] = new ViewData(ViewData.Action.SetActive, true, saveInfo.m_metaInfo.StringPlayTime);
					}
					else
					{
						LevelInfo currentLocation = DatabaseLoader.Levels.GetAsset(saveInfo.m_metaInfo.LocationID);
						viewData[GUIStrings.LocationText] = new ViewData(ViewData.Action.SetActive, true, currentLocation.GetLocalizationSelectionName());

						// Play time prints total hours and two-digit minutes, so 3725 seconds
						// shows as "1:02", and hours can go past 24.
						System.TimeSpan timespan = System.TimeSpan.FromSeconds(saveInfo.m_metaInfo.PlayTime);
						viewData[GUIStrings.GameTimeText] = new ViewData(ViewData.Action.SetActive, true, string.Format("{0}:{1:D2}", (int)timespan.TotalHours, timespan.Minutes));

						// Progress above 1 is treated as already a percentage and truncated, so
						// 57.8 gives "57%". A value of 1 or less is treated as a fraction, so 0.42
						// gives "42%" and exactly 1 gives "100%".
						if(saveInfo.m_metaInfo.GameProgress > 1)
							viewData[GUIStrings.ProgressText] = new ViewData(ViewData.Action.SetActive, true, string.Format("{0}%", (int)saveInfo.m_metaInfo.GameProgress));
						else
							viewData[GUIStrings.ProgressText] = new ViewData(ViewData.Action.SetActive, true, string.Format("{0}%", (int)(saveInfo.m_metaInfo.GameProgress*100)));
					}
				}

				// A corrupted save, or one without metadata, keeps only the blank slot text, the
				// corrupted flag and a hidden EmptyText.
				viewData[GUIStrings.CorruptedText] = new ViewData(ViewData.Action.SetActive, saveInfo.Corrupted);
				viewData[GUIStrings.EmptyText] = new ViewData(ViewData.Action.SetActive, false);
			}
			else
			{
				// A null entry in the save list hides all its text fields.
				viewData[GUIStrings.LocationText] = new ViewData(ViewData.Action.SetActive, false);
				viewData[GUIStrings.GameTimeText] = new ViewData(ViewData.Action.SetActive, false);
				viewData[GUIStrings.ProgressText] = new ViewData(ViewData.Action.SetActive, false);
				viewData[GUIStrings.CorruptedText] = new ViewData(ViewData.Action.SetActive, false);
			}
			saveList.Add(viewData);
		}
		result.Add(GUIStrings.ItemList, saveList);
		return result;
	}

	public static List<Hashtable> WarpListView(List<WarpPoint> warps)
	{
		List < Hashtable > warpViewList = new List<Hashtable>();
		// One pooled entry per warp, holding only its localized name.
		for(int i = 0; i < warps.Count; i ++)
		{
			Hashtable warpInfo = HashtablePool.Get();
			warpInfo[GUIStrings.Name] = warps[i].GetLocalizationSelectionName();
			warpViewList.Add(warpInfo);
		}
		return warpViewList;
	}

	public static List<Hashtable> MapListView(List<WarpManager.MapWarpEntry> mapPoints, bool isWarps = false)
	{
		List<Hashtable> warpViewList = new List<Hashtable>();
		for(int i = 0; i < mapPoints.Count; i ++)
		{
			WarpManager.MapWarpEntry mapEntry = mapPoints[i];
			Color color = Color.white;
			// Entries that cannot be warped to are greyed only when isWarps is set; in plain map
			// mode every name stays white.
			if(!mapEntry.CanWarp)
			{
				if(isWarps)
					color = Color.gray;
			}
			Hashtable warpInfo = 
				new Hashtable()
				{
					{ GUIStrings.Name, new ViewData(ViewData.Action.Color, color, mapEntry.Name) },
					{ GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, mapEntry.IsNew()) }
				};
			warpViewList.Add(warpInfo);
		}
		return warpViewList;
	}

	public static List<Hashtable> QuestListView(List<QuestManager.QuestInfo> quests)
	{
		List < Hashtable > questViewList = new List< Hashtable>();
		for(int i = 0; i < quests.Count; i ++)
		{
			QuestManager.QuestInfo questInfo = quests[i];
			Color color = Color.white;
			// Color precedence: inactive quests are grey first. Among active quests, a repeating
			// quest takes a fixed custom color before a failed one turns red, so an active quest
			// that is both repeating and failed shows the custom color.
			if(!questInfo.IsActive)
				color = Color.gray;
			else if(questInfo.Repeating)
				color = new Color32(143, 201, 227, 255);
			else if(questInfo.Failed)
				color = Color.red;
			Hashtable questView = 
				new Hashtable()
				{
					{ GUIStrings.Name, new ViewData(ViewData.Action.Color, color, questInfo.Title) },
					{ GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsQuestNew(questInfo.ID)) }
				};
			questViewList.Add(questView);
		}
		return questViewList;
	}
}
