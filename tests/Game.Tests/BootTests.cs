/*
 * Both tests boot into a folder made by TestGame.NewFolder and delete it at the end. The first
 * checks the printed game states, the title menu, the loaded profile and the settings file. The
 * second changes the text speed, saves the settings, then boots again into the same folder to read
 * them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The game boots through the host's own scene building, each boot with its own files folder.
public class BootTests
{
    [Fact]
    public void TheBootEndsAtTheTitleMenuWithTheProfileLoadedAndTheSettingsFileWritten()
    {
        string folder = TestGame.NewFolder();
        var printed = new List<string>();

        Assert.True(GameScene.Boot(folder, printed.Add));
        // Boot passes each printed line to printed.Add, so the boot must print exactly these two
        // states, in this order.
        Assert.Equal(new[] { "game state: InitializingGameManager", "game state: TitleMenu" }, printed);
        Assert.Equal(GameManager.GameState.TitleMenu, GameManager.CurrentGameState);
        Assert.True(GameScene.TitleMenuOpen());
        Assert.True(GameManager.SaveGame.IsProfileLoaded);
        Assert.Single(Directory.GetFiles(folder, "*.efomsettings"));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ASecondBootReadsTheSettingsFileTheFirstWrote()
    {
        string folder = TestGame.NewFolder();
        Assert.True(GameScene.Boot(folder, s => { }));
        // The first boot starts at 0.5, so a 0.75 after the second boot can only come from the
        // saved file.
        Assert.Equal(0.5f, GameManager.DialogManager.TextSpeed);
        GameManager.DialogManager.TextSpeed = 0.75f;
        GameManager.SettingsManager.SettingsEdited();
        GameManager.SettingsManager.SaveSettings();

        Assert.True(GameScene.Boot(folder, s => { }));
        Assert.True(GameManager.SaveGame.HasSettingsData);
        Assert.Equal(0.75f, GameManager.DialogManager.TextSpeed);
        // Saving and booting twice still leaves a single settings file in the folder.
        Assert.Single(Directory.GetFiles(folder, "*.efomsettings"));
        Directory.Delete(folder, true);
    }
}
