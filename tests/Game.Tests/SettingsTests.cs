using UnityEngine;
using Xunit;

// Vsync turned on in the party menu's graphics page takes effect when applied, and leaving
// the menu saves it to the settings file, which the next boot reads back.
public class SettingsTests
{
    [Fact]
    public void VSyncChosenInTheGraphicsPageIsInEffectAndReadBackAfterAReboot()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.False(GameManager.SettingsManager.VSyncOn);
            GameScene.Press(InputManager.ButtonType.Menu);
            PartyMenu menu = GameManager.GUIManager.GetPartyMenu();
            GameScene.Choose(menu.topMenu, (int)MenuMode.Settings);
            GameScene.Choose(menu.currentMenu, menu.currentMenu.CurrentButtonList.FindIndex(b => b.name == "Graphics"));
            GameScene.Choose(menu.currentMenu, menu.currentMenu.CurrentButtonList.FindIndex(b => b.name == "VSync"));
            GameScene.Choose(menu.currentMenu, menu.currentMenu.CurrentButtonList.FindIndex(b => b.name == "Apply"));
            Assert.True(GameManager.SettingsManager.VSyncOn);
            Assert.Equal(1, QualitySettings.vSyncCount);
            for (int press = 0; press < 3; press++) GameScene.Press(InputManager.ButtonType.Cancel);
            Assert.False(menu.IsOpen);

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameManager.SettingsManager.VSyncOn);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.Empty(run.Exceptions);
        }
    }
}
