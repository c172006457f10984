using TMPro;
using UnityEngine;
using Xunit;

// J26: the player's language choice switches the game's text, and the shown texts follow.
public class LocalizationTests
{
    [Fact]
    public void SetLanguageSwitchesTheLookupsAndTheShownTextsToTheOtherLanguage()
    {
        TestGame.AddFrench();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            LocalizationManager localization = GameManager.Localization;
            Assert.Equal(FoMLanguage.English, localization.CurrentLanguage);

            var label = new GameObject("Label");
            TMP_Text text = label.AddComponent<TextMeshProUGUI>();
            TextLocalizer localizer = label.AddComponent<TextLocalizer>();
            localizer.type = LocalizationManager.UtilityType.GUI;
            localizer.id = 1;
            localizer.info = UtilityLocalizationData.BaseLocalization.Info.Text;
            EngineLoop.Step();
            Assert.Equal("Press any button", text.text);

            Assert.True(localization.SetLanguage(FoMLanguage.French));
            Assert.Equal(FoMLanguage.French, localization.CurrentLanguage);
            Assert.Equal("Appuyez sur un bouton", LocalizationManager.GetLocalization(1, LocalizationManager.UtilityType.GUI, UtilityLocalizationData.BaseLocalization.Info.Text));
            Assert.Equal("Appuyez sur un bouton", text.text);
            Assert.Empty(run.Exceptions);
        }
    }
}
