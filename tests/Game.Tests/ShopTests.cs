using System.Linq;
using UnityEngine;
using Xunit;

// A shop the player opens with the Action button at its trigger in the level: Action buys the
// item chosen with money from the inventory, the sell tab (Right) sells the player's items back,
// and Cancel closes the shop back to the level.
public class ShopTests
{
    // Starts a new game with the money given and opens the potion shop at its trigger.
    static void NewGameAtTheShop(GameRun run, int money)
    {
        TestGame.TradeItems();
        Assert.True(GameScene.NewGame(run.Folder, s => { }));
        GameManager.InventoryManager.AddMoney(money);
        var trigger = new GameObject("Shop").AddComponent<ActionShopTrigger>();
        trigger.shopID = TestGame.PotionShop.ID;
        TestGame.WalkUpTo(trigger);
        GameScene.Press(InputManager.ButtonType.Action);
        Assert.NotNull(Object.FindObjectOfType<ShopMenu>());
    }

    // Two potions bought with 25, the third refused (5 left), one sold back on the sell tab for 4;
    // Cancel closes the shop and the game goes on unpaused.
    [Fact]
    public void ThePlayerBuysTwoPotionsCannotAffordAThirdSellsOneBackAndLeaves()
    {
        using (var run = new GameRun())
        {
            NewGameAtTheShop(run, 25);
            InventoryManager inventory = GameManager.InventoryManager;
            for (int i = 0; i < 3; i++) GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(5, inventory.GetMoney());
            Assert.Equal(2, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(1, GameManager.ShopManager.CurrentShop.GetBuyItems().Single().Quantity);

            GameScene.Press(InputManager.ButtonType.Right);
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.Equal(9, inventory.GetMoney());
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));

            GameScene.Press(InputManager.ButtonType.Cancel);
            EngineLoop.Step(10);
            Assert.Null(Object.FindObjectOfType<ShopMenu>());
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ABoughtPotionInItsQuickSlotAndTheShopsStockComeBackWithTheContinuedSave()
    {
        using (var run = new GameRun())
        {
            NewGameAtTheShop(run, 25);
            GameScene.Press(InputManager.ButtonType.Action);
            GameScene.Press(InputManager.ButtonType.Cancel);
            EngineLoop.Step(10);
            TestGame.Save();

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
