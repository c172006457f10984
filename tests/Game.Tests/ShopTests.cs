using System.Linq;
using UnityEngine;
using Xunit;

// J13: a shop opened by the level: the player buys from its stock with money from the inventory,
// and the shop closes back to the level.
public class ShopTests
{
    [Fact]
    public void APotionBoughtInTheShopCostsItsPriceAndLeavesTheStock()
    {
        using (var run = new GameRun())
        {
            TestGame.TradeItems();
            ShopInfo info = TestGame.Asset<ShopInfo>("Database/Utility/Shops/Shop_1", 1);
            info.itemsForSale.Add(new GameItem(InventoryManager.ItemType.Consumable, TestGame.Potion.ID, 3));
            info.itemsForPurchase.Add(new GameItem(InventoryManager.ItemType.Consumable, TestGame.Potion.ID, 1));
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            InventoryManager inventory = GameManager.InventoryManager;
            inventory.AddMoney(25);

            var open = ScriptableObject.CreateInstance<ActionOpenShop>();
            open.m_shopID = info.ID;
            bool ended = false;
            GameManager.ActionManager.ActivateAction(open, () => ended = true);
            EngineLoop.Step(5);
            ShopMenu menu = Object.FindObjectOfType<ShopMenu>();
            GUIMenuController controller = menu.GetComponentInChildren<GUIMenuController>();
            controller.OnPointerEnterElement(0);
            controller.OnMouseClick(0);
            EngineLoop.Step(5);

            Assert.Equal(15, inventory.GetMoney());
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(2, GameManager.ShopManager.CurrentShop.GetBuyItems().Single().Quantity);

            controller.HandleMenuAction(MenuAction.Cancel);
            EngineLoop.Step(5);
            Assert.True(ended);
            Assert.False(menu.gameObject.activeInHierarchy);
            Assert.Empty(run.Exceptions);
        }
    }
}
