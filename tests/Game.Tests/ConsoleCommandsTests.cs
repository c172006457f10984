using QuavoMex.MinibufferConsole;
using UnityEngine;
using Xunit;

// The developer console. With the build config's console on, the debug manager creates the
// console from the game's content at the start; its commands register there, and command lines
// typed into it change the game.
public class ConsoleCommandsTests
{
    [Fact]
    public void CommandLinesTypedIntoTheConsoleTheGameCreatedChangeTheGame()
    {
        var pebbles = TestGame.Asset<AmmoItem>("Database/Items/Ammo/Pebbles", 901);
        pebbles.Name = "Pebbles";
        TestGame.PartyAssets();
        using (new DebugBuild("m_debugConsoleOn"))
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.NotNull(GameManager.DebugManager.GetComponentInChildren<CustomConsoleCommands>());
            GameManager.PartyManager.AddPartyMember(2, 0);
            GameCharacter friend = GameManager.PartyManager.GetCharacter(2);
            friend.character.Name = "Gnart";
            int money = GameManager.InventoryManager.GetMoney();

            Assert.Null(Minibuffer.Run("AddMoney 100"));
            Assert.Null(Minibuffer.Run("AddItem \"pebbles\""));
            Assert.Null(Minibuffer.Run("SetLevel gnart 3"));
            Assert.Equal("Cannot read \"lots\" as Int32 for amount of AddMoney.", Minibuffer.Run("AddMoney lots"));

            Assert.Equal(money + 100, GameManager.InventoryManager.GetMoney());
            Assert.Equal(1, GameManager.InventoryManager.GetItemQuantity(InventoryManager.ItemType.Ammo, pebbles.ID));
            Assert.Equal(3, friend.GetLevel());
            Assert.Empty(run.Exceptions);
        }
    }
}
