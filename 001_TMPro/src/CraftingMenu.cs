/*
 * Runs a crafting shop menu: it takes over menu input while open, shows one tab per crafting
 * category and lists the recipes of that category the player owns, with how many can be made from
 * inventory materials. Every input other than None rebuilds that data, so the list, the
 * highlighted recipe's materials and its detail panel follow each move. Craft and craft-ten
 * requests recompute what is possible, craft, play a sound by item type and refresh the views. The
 * recipes list is indexed in step with the menu rows, which GetRecipe relies on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CraftingMenu : MonoBehaviour
{

    public CraftingShopInfo m_craftingShopInfo;

    public GUIMenuController controller;
    public GUITemplate craftingShopDetails;
    public GUITemplate recipeDetail;
    public GUITemplateList recipeList;
    public GUITemplateList materialList;

    List<GameItem> materials;
    List<CraftingQuantity> recipes;

    int m_typeIndex;
    CraftingCategory m_currentCategory;

    void Start()
    {
        // Input reaches HandleInput only while this handler is pushed; Close pops it.
        GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);

        m_currentCategory = m_craftingShopInfo.GetCategory(m_typeIndex);

        controller.OnFocus();
        craftingShopDetails.OnUpdateGUI(CraftingShopView(m_craftingShopInfo));
        craftingShopDetails.OnUpdateGUI(TabHeaderView());
        OnItemTypeChanged();
        craftingShopDetails.OnUpdateGUI(GUIStrings.CraftTenButton, new ViewData(ViewData.Action.SetActive, m_craftingShopInfo.m_craftTenButtonEnabled));
        OnUpdateGUI();
        // Refreshes the menu controller again a tenth of a second after setup.
        Invoke("NewMenu", .1f);
    }

    void NewMenu()
    {
        controller.UpdateMenu(true);
    }

    void Close()
    {
        GameManager.InputManager.PopHandler(HandleInput);
    }

    void HandleInput()
    {
        MenuAction action = GUIManager.GetMenuAction();
        if (action == MenuAction.Cancel || action == MenuAction.Exit)
        {
            GameManager.GUIManager.CloseMenu(MenuID.Crafting);
        }
        else
        {
            controller.HandleMenuAction(action);
            // The category count is passed as the tab count; on true the category is reloaded and
            // the move sound plays.
            bool action1 = PartyMenu.HandleTabHeader(action, ref m_typeIndex,  m_craftingShopInfo.m_craftingCategories.Count);
            if (action1)
            {
                OnItemTypeChanged();
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
            }

            // Any real input refreshes the data and views, since the highlighted row or the
            // inventory may have changed.
            if (action != MenuAction.None)
            {
                OnUpdateGUI();
            }
        }
    }

    void OnItemTypeChanged()
    {
        m_currentCategory = m_craftingShopInfo.GetCategory(m_typeIndex);
        craftingShopDetails.OnUpdateGUI(GUIStrings.ItemList, ToggleStripView(m_typeIndex, m_craftingShopInfo.m_craftingCategories.Count));

        RefreshItemData();
        recipeList.OnUpdateGUI(RecipesView(recipes));

        // The recipe rows were just replaced, so the menu controller is refreshed to match them.
        NewMenu();
    }

    /// <summary>
    /// One entry per tab; only the current one is active and white, the rest inactive and gray,
    /// e.g. currentIndex 1 and stripLength 3 give inactive gray, active white, inactive gray.
    /// </summary>
    public static List<Hashtable> ToggleStripView(int currentIndex, int stripLength)
    {
        List<Hashtable> itemList = new List<Hashtable>();
        for (int i = 0; i < stripLength; ++i)
        {
            Hashtable toggleData = new Hashtable();
            toggleData.Add(GUIStrings.Active, new ViewData(ViewData.Action.SetActive, (i == currentIndex)));
            if (i == currentIndex)
            {
                toggleData.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, Color.white));
            }
            else
            {
                toggleData.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, Color.gray));
            }
            itemList.Add(toggleData);
        }
        return itemList;
    }


    void RefreshItemData()
    {
        materials = CraftingManager.Instance.GetMaterialsFromInventory();

        //Refetch shop list, check with visible recipes.
        List<GameItem> visibleRecipe = GetVisibleRecipes(m_currentCategory.m_recipes);


        // Possible crafts are computed against the freshly fetched materials, limited to recipes
        // the player holds.
        recipes = CraftingManager.Instance.GetPossibleCrafts(materials, visibleRecipe);
        CraftingManager.Instance.ValidateAllRecipes();
    }

    void OnUpdateGUI()
    {
        RefreshItemData();
        recipeList.OnUpdateGUI(RecipesView(recipes));

        // GetRecipe needs a non-empty list, so the detail and material panels are left as they
        // were when nothing is listed.
        if (recipes.Count > 0)
        {
            // GetRecipe clamps controller.CurrentIndex, so a row past the end of a shrunken list
            // shows the last recipe.
            CraftingQuantity currentRecipeQuantity = GetRecipe(controller.CurrentIndex);
            List<GameItem> remainingMaterials = CraftingManager.Instance.GetRemainingMaterialsForRecipe(currentRecipeQuantity.recipe, materials);
            materialList.OnUpdateGUI(FoMViews.CraftingMaterialsView(currentRecipeQuantity.recipe.itemsRequired));
            recipeDetail.OnUpdateGUI(RecipeDetailView(currentRecipeQuantity, remainingMaterials));
        }
    }

    // filter through the posible crafts to see what recipes are enabled or not (this is a hack needed since certain recipes are singles and we need to remove them after being crafted (or it was easier to do it this way)
    public List<GameItem> GetVisibleRecipes(List<GameItem> shopRecipes)
    {
        // Keeps shop order and adds a shop recipe once per inventory recipe entry with the same
        // id; e.g. shop [A, B, C] with inventory recipes [C, A] gives [A, C], so a recipe missing
        // from the inventory is hidden.
        List<GameItem> VisibleRecipe = new List<GameItem>();
        InventoryManager.ItemList recipeList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Recipe);
        for (int j = 0; j < shopRecipes.Count; ++j)
        {
            for (int i = 0; i < recipeList.items.Count; ++i)
            {
                GameItem loot = recipeList.items[i];
                if (loot.id == shopRecipes[j].id)
                {
                    VisibleRecipe.Add(shopRecipes[j]);
                }
            }
        }
        return VisibleRecipe;
    }

    public Hashtable CraftingShopView(CraftingShopInfo shopInfo)
    {
        Hashtable foodView = HashtablePool.Get();
        foodView[GUIStrings.Title] = (shopInfo.GetLocalizationSelectionName());
        return foodView;
    }

    Hashtable TabHeaderView()
    {
        List<Hashtable> tabData = new List<Hashtable>();
        for (int i = 0; i < m_craftingShopInfo.m_craftingCategories.Count; i++)
        {
            CraftingCategory craftingCategory = m_craftingShopInfo.m_craftingCategories[i];
            Hashtable itemData = new Hashtable();
            itemData.Add(GUIStrings.Icon, craftingCategory.m_categoryIcon);
            tabData.Add(itemData);
        }
        Hashtable tabHeader = new Hashtable();
        // All tab icons go under the ItemList key, one table per category in category order.
        tabHeader.Add(GUIStrings.ItemList, tabData);
        return tabHeader;
    }

    public static List<Hashtable> RecipesView(List<CraftingQuantity> recipes)
    {
        List<Hashtable> recipeList = new List<Hashtable>();
        for (int i = 0; i < recipes.Count; ++i)
        {
            // Row i of the view is recipes[i], which lets menu indices select recipes directly.
            Hashtable recipeData = FoMViews.RecipeInfoView(recipes[i]);
            recipeList.Add(recipeData);
        }
        return recipeList;
    }

    //Handles displaying which crafting shop and currently selected recipe.
    public static Hashtable RecipeDetailView(CraftingQuantity recipeQuantity, List<GameItem> recipeMaterials)
    {
        Hashtable recipeView = HashtablePool.Get();
        GameItem craftItem = recipeQuantity.recipe.craftItem;
        recipeView[GUIStrings.Name] = (craftItem.DatabaseItem.GetLocalizationSelectionName());
        recipeView[GUIStrings.Description] = (recipeQuantity.recipe.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description));
        // A quantity of 4 shows as x4.
        recipeView[GUIStrings.MaxCraftable] = ("x" + recipeQuantity.quantity.ToString());
        return recipeView;
    }

    //Crafting functions
    void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        // GetRecipe would fail on an empty list.
        if (recipes.Count == 0)
        {
            return;
        }
        CraftingQuantity recipeQuantity = GetRecipe(menuEvent.buttonNumber);
        TryCraftCurrentItem(recipeQuantity);
    }

    void OnAltClicked(MenuButtonEvent menuEvent)
    {
        // Craft-ten only runs when the shop enables it and there is a recipe to pick.
        if (m_craftingShopInfo.m_craftTenButtonEnabled && recipes.Count > 0)
        {
            CraftingQuantity recipeQuantity = GetRecipe(menuEvent.buttonNumber);
            TryCraftCurrentItem(recipeQuantity, true);
        }
    }

    /// <summary>
    /// The recipe at a menu index, clamped to the freshly refetched list, which can shrink after a
    /// craft. The list must not be empty.
    /// </summary>
    CraftingQuantity GetRecipe(int index)
    {
        return recipes[Mathf.Min(index, recipes.Count - 1)];
    }

    void TryCraftCurrentItem(CraftingQuantity currentRecipe, bool craftTen = false)
    {
        // this function is so for preventing overcrafted items when holding the button down, it recalculates predictions 
        // then crafts the item if still crafteable otherwise defaults to the old quantity to craft
        RefreshItemData();
        int multiple = 1;
        if (craftTen)
        {
            // Crafts as many as are possible, capped at ten: 23 possible gives 10, 4 gives 4, 0
            // gives 0.
            multiple = Mathf.Clamp(CraftingManager.Instance.PossibleCraftingQuantity(currentRecipe.recipe), 0, 10);
        }

        // A failed CanCraft plays the error sound and crafts nothing.
        if (CraftingManager.Instance.CanCraft(currentRecipe.recipe))
        {
            CraftingManager.Instance.Craft(currentRecipe.recipe, multiple);
            InventoryManager.ItemType itemType = currentRecipe.recipe.craftItem.type;
            
            if (itemType == InventoryManager.ItemType.Ammo)
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Craft_Ammo);
            }
            else if (itemType == InventoryManager.ItemType.Rune)
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Craft_Rune);
            }
            else if (itemType == InventoryManager.ItemType.Weapon || itemType == InventoryManager.ItemType.Quest)
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Crafting_Open);
            }
            else
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Craft_Potion);
            }
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }

        // Runs on success and failure alike so the list and max-craftable counts reflect the new
        // inventory.
        OnUpdateGUI();
    }
}
