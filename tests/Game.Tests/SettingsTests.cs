using UnityEngine;
using Xunit;

// J27: the settings the player changes are saved to the settings file and restored on the next
// boot, on a platform that shows the graphics and language options.
public class SettingsTests
{
    static void Options(FoMPlatformSettings.PlatformSettings platform)
    {
        platform.m_graphicOptionEnabled = true;
        platform.m_languageOptionEnabled = true;
    }

    [Fact]
    public void TheVSyncAndLanguageChosenAreRestoredOnTheNextBoot()
    {
        TestGame.AddFrench();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }, platform: Options));
            Assert.False(GameManager.SettingsManager.VSyncOn);
            // As the graphics and language menus apply a choice.
            GameManager.SettingsManager.SetVSync(true);
            Assert.True(GameManager.Localization.SetLanguage(FoMLanguage.French));
            GameManager.SettingsManager.SettingsEdited();
            GameManager.SettingsManager.SaveSettings();

            Assert.True(GameScene.Boot(run.Folder, s => { }, platform: Options));
            Assert.True(GameManager.SettingsManager.VSyncOn);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.Equal(FoMLanguage.French, GameManager.Localization.CurrentLanguage);
            Assert.Empty(run.Exceptions);
        }
    }
}
