using UnityEngine;
using Xunit;

// An enemy defeated in a game fills its bestiary entry; the party menu's bestiary page,
// opened by an action, shows the entry's main character as new until the player has seen it, and
// an entry no one has defeated stays empty.
public class BestiaryTests
{
    // The bestiary's entries in the host's achievement settings: the beast in both its forms, then
    // the bird. Once per process.
    internal static void BestiaryData()
    {
        TestGame.HostAssets();
        var settings = Resources.Load<AchievementSettings>("Database/Utility/Settings/AchievementSettings");
        if (settings.m_enemies.m_entries.Count > 0) return;
        var beast = new AchievementSettings.BestiaryEntry();
        beast.m_characters.AddRange(new[] { TestGame.Beast, TestGame.BeastAlt });
        var bird = new AchievementSettings.BestiaryEntry();
        bird.m_characters.Add(TestGame.Bird);
        settings.m_enemies.m_entries.AddRange(new[] { beast, bird });
    }

    [Fact]
    public void AnEnemyDefeatedFillsItsEntryInTheBestiaryGrid()
    {
        BestiaryData();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameManager.StatisticsManager.EnemyDeath(DatabaseLoader.PlayerCharacters.GetAsset(TestGame.BeastAlt));
            Assert.Contains(TestGame.BeastAlt, GameManager.StatisticsManager.GameProgress.EnemiesDefeated);

            var open = ScriptableObject.CreateInstance<ActionOpenPartyMenu>();
            open.ModeID = MenuMode.Bestiary;
            Assert.True(TestGame.Run(open));
            BestiaryVisualManager bestiary = GameManager.BestiaryManager;
            Assert.Equal(TestGame.Beast, bestiary.GetSelectedCharacter().ID);
            Assert.True(GameManager.NewEntryManager.IsMenuEntryNew(MenuMode.Bestiary));

            // The player presses Right, which the party menu hands to the grid: the bird was never
            // defeated, and the beast, seen now, is no longer new.
            TestGame.PressAndWait(InputManager.ButtonType.Right);
            Assert.Null(bestiary.GetSelectedCharacter());
            Assert.False(GameManager.NewEntryManager.IsMenuEntryNew(MenuMode.Bestiary));
            Assert.Empty(run.Exceptions);
        }
    }
}
