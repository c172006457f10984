using TMPro;
using UnityEngine;
using Xunit;

// French chosen in the title's settings page switches the game's texts; leaving the page
// saves it, and the next boot's press-start prompt is in French.
public class LocalizationTests
{
    [Fact]
    public void FrenchChosenInTheTitleSettingsSwitchesTheTextsAndIsReadBackAfterAReboot()
    {
        TestGame.AddFrench();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.Equal("Press any button", PressStart());
            Assert.True(GameScene.ClickTitleButton("Settings"));
            Transform page = Object.FindObjectOfType<TitleMenu>().transform.Find("SettingsMenu");
            GameScene.Choose(page.GetComponent<GUIMenuController>(), LocalizationManager.GetAvailableLanguages().FindIndex(l => l.Language == FoMLanguage.French));

            Assert.Equal(FoMLanguage.French, GameManager.Localization.CurrentLanguage);
            Assert.Equal("Français", page.Find("Language/Language").GetComponent<TMP_Text>().text);
            Assert.Equal("Appuyez sur un bouton", LocalizationManager.GetLocalization(1, LocalizationManager.UtilityType.GUI, UtilityLocalizationData.BaseLocalization.Info.Text));
            GameScene.Press(InputManager.ButtonType.Cancel);

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.Equal(FoMLanguage.French, GameManager.Localization.CurrentLanguage);
            Assert.Equal("Appuyez sur un bouton", PressStart());
            Assert.Empty(run.Exceptions);
        }
    }

    // The press-start prompt's text once the player has pressed Start past the start slides.
    static string PressStart()
    {
        GameScene.Press(InputManager.ButtonType.Start);
        return Object.FindObjectOfType<TitleMenu>().transform.Find("PressStart").GetComponent<TMP_Text>().text;
    }
}
