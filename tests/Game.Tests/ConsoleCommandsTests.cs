using QuavoMex.MinibufferConsole;
using UnityEngine;
using Xunit;

// J34: the developer console. Nothing in the program puts CustomConsoleCommands into the scene
// (DebugManager.CreateConsole, which loads the console prefab, has no caller), so the test adds it
// as that prefab would; its Start registers the FOM commands, and command lines typed into the
// console change the game.
public class ConsoleCommandsTests
{
    [Fact]
    public void CommandLinesTypedIntoTheConsoleAddMoneyAndAnItem()
    {
        var pebbles = TestGame.Asset<AmmoItem>("Database/Items/Ammo/Pebbles", 901);
        pebbles.Name = "Pebbles";
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            new GameObject("MinibufferConsole").AddComponent<CustomConsoleCommands>();
            EngineLoop.Step();
            int money = GameManager.InventoryManager.GetMoney();

            Assert.Null(Minibuffer.Run("AddMoney 250"));
            Assert.Null(Minibuffer.Run("AddItem \"pebbles\""));

            Assert.Equal(money + 250, GameManager.InventoryManager.GetMoney());
            Assert.Equal(1, GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Ammo, pebbles.ID));
            Assert.Empty(run.Exceptions);
        }
    }
}
