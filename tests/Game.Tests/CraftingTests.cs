using UnityEngine;
using Xunit;

// A crafting shop the player opens with the Action button at its trigger in the level: Action
// crafts the recipe chosen (one the player holds) from the materials in the inventory, AltAction
// crafts up to ten, and Cancel closes the menu back to the level.
public class CraftingTests
{
    // A new game in which the player, holding the potion recipe and the ore given, opens the
    // alchemist's menu at its trigger.
    static void NewGameAtTheAlchemist(GameRun run, int ore)
    {
        TestGame.TradeItems();
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        InventoryManager inventory = GameManager.InventoryManager;
        inventory.AddItem(InventoryManager.ItemType.Recipe, TestGame.PotionRecipe.ID, 1);
        inventory.AddItem(InventoryManager.ItemType.Material, TestGame.Ore.ID, ore);
        var trigger = new GameObject("Alchemist").AddComponent<ActionCraftingTrigger>();
        trigger.m_craftingShopID = TestGame.Alchemist.ID;
        trigger.m_triggerStates.Add(new ActionActivateTrigger.ActionTriggerState());
        TestGame.WalkUpTo(trigger);
        GameScene.Press(InputManager.ButtonType.Action);
        EngineLoop.Step(10);
        Assert.NotNull(Object.FindObjectOfType<CraftingMenu>());
    }

    // With three ores the first potion uses two; the second is refused for want of ore; Cancel
    // closes the menu and the game goes on unpaused.
    [Fact]
    public void APotionCraftedAtTheAlchemistUsesUpTheRecipesOreAndASecondLacksIt()
    {
        using (var run = new GameRun())
        {
            NewGameAtTheAlchemist(run, 3);
            GameScene.Press(InputManager.ButtonType.Action);
            GameScene.Press(InputManager.ButtonType.Action);

            InventoryManager inventory = GameManager.InventoryManager;
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Material, TestGame.Ore.ID));
            GameScene.Press(InputManager.ButtonType.Cancel);
            EngineLoop.Step(10);
            Assert.Null(Object.FindObjectOfType<CraftingMenu>());
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void CraftTenCraftsAsManyPotionsAsTheOreMakesWhole()
    {
        using (var run = new GameRun())
        {
            NewGameAtTheAlchemist(run, 7);
            GameScene.Press(InputManager.ButtonType.AltAction);

            InventoryManager inventory = GameManager.InventoryManager;
            Assert.Equal(3, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Material, TestGame.Ore.ID));
            Assert.Empty(run.Exceptions);
        }
    }
}
