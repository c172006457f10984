using UnityEngine;
using Xunit;

// The debug buttons. With the build config's debug input on, the debug manager reads its own
// buttons each frame while the debug modifier (action 55) is held: God (63) toggles god mode, the
// one the battle manager reads, and Achievements (65) opens the achievements debug menu, which
// its GUI draws with the debug menus on.
public class DebugModeTests
{
    [Fact]
    public void HoldingTheDebugButtonsTogglesGodModeAndOpensTheAchievementsMenu()
    {
        using (new DebugBuild("m_debugInput", "m_debugGod", "m_achievements", "m_debugMenus"))
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.False(GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode));

            Rewired.ReInput.SetButton(55, true);
            Press(63);
            Assert.True(GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode));
            Press(63);
            Assert.False(GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode));
            Assert.DoesNotContain("Achievements", GUI.WindowsDrawn);
            Press(65);
            Rewired.ReInput.SetButton(55, false);
            EngineLoop.Step();
            Assert.Contains("Achievements", GUI.WindowsDrawn);
            Assert.Empty(run.Exceptions);
        }
    }

    static void Press(int action)
    {
        Rewired.ReInput.SetButton(action, true);
        EngineLoop.Step(2);
        Rewired.ReInput.SetButton(action, false);
        EngineLoop.Step();
    }
}
