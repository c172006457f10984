using UnityEngine;
using Xunit;

// J14: a crafting shop in the level: the player picks a recipe they hold and crafts its item from
// the materials in the inventory.
public class CraftingTests
{
    // A new game in which the player, holding the potion recipe and the ore given, uses the
    // alchemist's trigger and points at the first recipe of its menu.
    static CraftingMenu NewGameAtTheAlchemist(GameRun run, int ore)
    {
        TestGame.TradeItems();
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        InventoryManager inventory = GameManager.InventoryManager;
        inventory.AddItem(InventoryManager.ItemType.Recipe, TestGame.PotionRecipe.ID, 1);
        inventory.AddItem(InventoryManager.ItemType.Material, TestGame.Ore.ID, ore);
        var trigger = new GameObject("Alchemist").AddComponent<ActionCraftingTrigger>();
        trigger.m_craftingShopID = TestGame.Alchemist.ID;
        trigger.m_triggerStates.Add(new ActionActivateTrigger.ActionTriggerState());
        trigger.Trigger();
        EngineLoop.Step(10);
        CraftingMenu menu = Object.FindObjectOfType<CraftingMenu>();
        menu.controller.OnPointerEnterElement(0);
        return menu;
    }

    [Fact]
    public void APotionCraftedAtTheCraftingShopUsesUpTheRecipesOre()
    {
        using (var run = new GameRun())
        {
            CraftingMenu menu = NewGameAtTheAlchemist(run, 3);
            menu.controller.OnMouseClick(0);
            EngineLoop.Step(5);

            InventoryManager inventory = GameManager.InventoryManager;
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Material, TestGame.Ore.ID));
            Assert.False(GameManager.CraftingManager.CanCraft(TestGame.PotionRecipe));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void CraftTenCraftsAsManyPotionsAsTheOreMakesWhole()
    {
        using (var run = new GameRun())
        {
            CraftingMenu menu = NewGameAtTheAlchemist(run, 7);
            menu.controller.HandleMenuAction(MenuAction.AltAction);
            EngineLoop.Step(5);

            InventoryManager inventory = GameManager.InventoryManager;
            Assert.Equal(3, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Material, TestGame.Ore.ID));
            Assert.Empty(run.Exceptions);
        }
    }
}
