using UnityEngine;
using Xunit;

// J14: a crafting shop in the level: the player picks a recipe they hold and crafts its item from
// the materials in the inventory.
public class CraftingTests
{
    [Fact]
    public void APotionCraftedAtTheCraftingShopUsesUpTheRecipesOre()
    {
        using (var run = new GameRun())
        {
            TestGame.TradeItems();
            CraftingShopInfo info = TestGame.Asset<CraftingShopInfo>("Database/Utility/CraftingShops/Alchemist_1", 1);
            var potions = new CraftingCategory();
            potions.m_recipes.Add(new GameItem(InventoryManager.ItemType.Recipe, TestGame.PotionRecipe.ID, 1));
            info.m_craftingCategories.Add(potions);
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            InventoryManager inventory = GameManager.InventoryManager;
            inventory.AddItem(InventoryManager.ItemType.Recipe, TestGame.PotionRecipe.ID, 1);
            inventory.AddItem(InventoryManager.ItemType.Material, TestGame.Ore.ID, 3);

            var trigger = new GameObject("Alchemist").AddComponent<ActionCraftingTrigger>();
            trigger.m_craftingShopID = info.ID;
            trigger.m_triggerStates.Add(new ActionActivateTrigger.ActionTriggerState());
            trigger.Trigger();
            EngineLoop.Step(10);
            CraftingMenu menu = Object.FindObjectOfType<CraftingMenu>();
            menu.controller.OnPointerEnterElement(0);
            menu.controller.OnMouseClick(0);
            EngineLoop.Step(5);

            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Material, TestGame.Ore.ID));
            Assert.False(GameManager.CraftingManager.CanCraft(TestGame.PotionRecipe));

            menu.controller.HandleMenuAction(MenuAction.Cancel);
            EngineLoop.Step(5);
            Assert.Empty(run.Exceptions);
        }
    }
}
