using System.Linq;
using UnityEngine;
using Xunit;

// J13: a shop opened by the level: the player buys from its stock with money from the inventory,
// and the shop closes back to the level.
public class ShopTests
{
    // Starts a new game with the money given, opens the shop through a level's action and clicks
    // its first item for sale.
    static GUIMenuController NewGameBuyingAPotion(GameRun run, int money, System.Action ended)
    {
        TestGame.TradeItems();
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        GameManager.InventoryManager.AddMoney(money);
        var open = ScriptableObject.CreateInstance<ActionOpenShop>();
        open.m_shopID = TestGame.PotionShop.ID;
        GameManager.ActionManager.ActivateAction(open, () => ended());
        EngineLoop.Step(5);
        GUIMenuController controller = Object.FindObjectOfType<ShopMenu>().GetComponentInChildren<GUIMenuController>();
        controller.OnPointerEnterElement(0);
        controller.OnMouseClick(0);
        EngineLoop.Step(5);
        return controller;
    }

    [Fact]
    public void APotionBoughtInTheShopCostsItsPriceAndLeavesTheStock()
    {
        using (var run = new GameRun())
        {
            bool ended = false;
            GUIMenuController controller = NewGameBuyingAPotion(run, 25, () => ended = true);
            InventoryManager inventory = GameManager.InventoryManager;

            Assert.Equal(15, inventory.GetMoney());
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(2, GameManager.ShopManager.CurrentShop.GetBuyItems().Single().Quantity);

            controller.HandleMenuAction(MenuAction.Cancel);
            EngineLoop.Step(5);
            Assert.True(ended);
            Assert.False(controller);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void APotionThePlayerCannotAffordIsNotSold()
    {
        using (var run = new GameRun())
        {
            NewGameBuyingAPotion(run, 9, () => { });
            InventoryManager inventory = GameManager.InventoryManager;

            Assert.Equal(9, inventory.GetMoney());
            Assert.Equal(0, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(3, GameManager.ShopManager.CurrentShop.GetBuyItems().Single().Quantity);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ABoughtPotionInItsQuickSlotAndTheShopsStockComeBackWithTheContinuedSave()
    {
        using (var run = new GameRun())
        {
            NewGameBuyingAPotion(run, 25, () => { }).HandleMenuAction(MenuAction.Cancel);
            EngineLoop.Step(5);
            GameManager.SaveGame.NewSave();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Continue"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            InventoryManager inventory = GameManager.InventoryManager;
            Assert.Equal(15, inventory.GetMoney());
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(TestGame.Potion.ID, Assert.Single(inventory.MainInventory.Equipped).id);
            Assert.Equal(2, Assert.Single(GameManager.ShopManager.shops).GetBuyItems().Single().Quantity);
            Assert.Empty(run.Exceptions);
        }
    }
}
