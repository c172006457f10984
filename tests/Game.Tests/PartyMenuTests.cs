using UnityEngine;
using Xunit;

// The party menu worked with the player's buttons: Menu opens it (the game paused) on the top
// menu; Down moves along the top menu and Action opens each page shown (the bestiary's with its
// entries), where Right goes to the next tab; Cancel goes back from a page to the top menu and
// closes the menu from there (the game unpaused).
public class PartyMenuTests
{
    [Fact]
    public void MenuOpensThePartyMenuWhosePagesTheTopMenuSwitchesAndCancelClosesIt()
    {
        BestiaryTests.BestiaryData();
        TestGame.RuneGrid(true);
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameScene.Press(InputManager.ButtonType.Menu);
            EngineLoop.Step(10);
            PartyMenu menu = GameManager.GUIManager.GetPartyMenu();
            Assert.True(menu.IsOpen);
            Assert.True(GameManager.PauseManager.IsPaused());
            Assert.Same(menu.topMenu, menu.currentMenu);

            for (MenuMode mode = MenuMode.Items; mode <= MenuMode.Settings; mode++)
            {
                GameScene.Press(InputManager.ButtonType.Down);
                if (!menu.topMenu.CurrentButton.gameObject.activeSelf) continue;
                GameScene.Press(InputManager.ButtonType.Action);
                Assert.True(menu.modeTemplates[(int)mode].gameObject.activeSelf, mode.ToString());
                Assert.Same(menu.modeTemplates[(int)mode], menu.currentMenu.GetComponentInParent<GUITemplate>());
                GameScene.Press(InputManager.ButtonType.Right);
                GameScene.Press(InputManager.ButtonType.Cancel);
                Assert.Same(menu.topMenu, menu.currentMenu);
            }

            GameScene.Press(InputManager.ButtonType.Cancel);
            EngineLoop.Step(10);
            Assert.False(menu.IsOpen);
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }
}
