using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The party's inventory: items and money found in the level go into it, consumables fill the
// quick slots, and the level's actions take items back from it.
public class InventoryTests
{
    [Fact]
    public void AChestsPotionsAndMoneyFillTheInventoryAndAQuickSlotAndALevelActionTakesOneBack()
    {
        using (var run = new GameRun())
        {
            TestGame.TradeItems();
            ConsumableItem potion = TestGame.Potion;
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            InventoryManager inventory = GameManager.InventoryManager;
            var added = new List<int>();
            inventory.m_onItemsAdded += (type, id, quantity) => added.Add(quantity);

            var chest = new GameObject("Chest").AddComponent<ActionChestObject>();
            chest.itemInfo = new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 2);
            chest.m_currency = 50;
            Assert.True(TestGame.Run(chest));

            Assert.Equal(2, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, potion.ID));
            Assert.Equal(new[] { 2 }, added);
            Assert.Equal(50, inventory.GetMoney());
            Assert.Equal(potion.ID, Assert.Single(inventory.MainInventory.Equipped).id);

            var take = ScriptableObject.CreateInstance<ActionAddItem>();
            take.type = ActionAddItem.Type.Remove;
            take.itemInfo = new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 1);
            Assert.True(TestGame.Run(take));
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, potion.ID));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ALevelActionEquipsAWeaponOnAPartyCharacter()
    {
        using (var run = new GameRun())
        {
            TestGame.TradeItems();
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID);
            Assert.NotSame(TestGame.Sword, hero.Stance.weapon.m_weapon);

            var equip = ScriptableObject.CreateInstance<ActionEquipment>();
            equip.m_item = new GameItem(InventoryManager.ItemType.Weapon, TestGame.Sword.ID, 1);
            equip.m_characterID = hero.character.ID;
            Assert.True(TestGame.Run(equip));

            Assert.Same(TestGame.Sword, hero.Stance.weapon.m_weapon);
            Assert.Empty(run.Exceptions);
        }
    }

    // The player opens the items page (on the consumables panel), uses a potion on the hero with
    // the AltAction button (refused while the hero is unhurt, then healing 20, then, 10 short of
    // full Health, healing it only up to full), and on the equipment page, which lists the hero's
    // staff and the sword, equips the sword with Down and Action; Cancel goes back and closes the
    // menu.
    [Fact]
    public void TheItemsPageUsesAPotionOnTheHeroAndTheEquipmentPageEquipsASword()
    {
        using (var run = new GameRun())
        {
            TestGame.TradeItems();
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            InventoryManager inventory = GameManager.InventoryManager;
            inventory.AddItem(InventoryManager.ItemType.Consumable, TestGame.Potion.ID, 2);
            inventory.AddItem(InventoryManager.ItemType.Weapon, TestGame.Sword.ID, 1);
            GameCharacter hero = GameManager.PartyManager.GetCharacter(GameScene.StartCharacterID);

            PartyMenu menu = TestGame.OpenPage(MenuMode.Items);
            Assert.Same(menu.m_consumablesMenu, menu.currentMenu);
            GameScene.Press(InputManager.ButtonType.AltAction);
            Assert.Equal(2, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            hero.ModifyStat(Stats.Main.Health, -30, Stats.Range.Current);
            GameScene.Press(InputManager.ButtonType.AltAction);
            Assert.Equal(1, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(90, hero.GetHealth());
            GameScene.Press(InputManager.ButtonType.AltAction);
            Assert.Equal(0, inventory.GetItemQuantity(InventoryManager.ItemType.Consumable, TestGame.Potion.ID));
            Assert.Equal(100, hero.GetHealth());

            GameScene.Press(InputManager.ButtonType.Cancel);
            TestGame.OpenPage(MenuMode.Equipment);
            Assert.Equal(2, TestGame.Listed(menu, MenuMode.Equipment, "ItemList").Length);
            GameScene.Press(InputManager.ButtonType.Down);
            GameScene.Press(InputManager.ButtonType.Action);
            GameScene.Press(InputManager.ButtonType.Cancel);
            GameScene.Press(InputManager.ButtonType.Cancel);
            Assert.False(menu.IsOpen);
            Assert.Same(TestGame.Sword, hero.Stance.weapon.m_weapon);
            Assert.Empty(run.Exceptions);
        }
    }
}
