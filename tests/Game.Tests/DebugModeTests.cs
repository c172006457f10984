using QuavoMex.MinibufferConsole;
using UnityEngine;
using Xunit;

// J33: the debug modes. DebugManager's own hotkeys, legend and debug windows are never driven (it
// has no Update or OnGUI); its game modes are reached through the console: God switches the god
// mode the battle manager reads, each call toggling it whatever its argument says.
public class DebugModeTests
{
    [Fact]
    public void TheConsolesGodCommandTogglesGodMode()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            new GameObject("MinibufferConsole").AddComponent<CustomConsoleCommands>();
            EngineLoop.Step();
            Assert.False(GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode));

            Assert.Null(Minibuffer.Run("God on"));
            Assert.True(GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode));
            Assert.Null(Minibuffer.Run("God on"));
            Assert.False(GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode));
            Assert.Empty(run.Exceptions);
        }
    }
}
