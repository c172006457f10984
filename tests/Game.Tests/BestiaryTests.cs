using UnityEngine;
using Xunit;

// J22: an enemy defeated in a game fills its bestiary entry; the bestiary grid, as the party
// menu's bestiary page opens and works it, shows the entry's main character with its new mark,
// and an entry no one has defeated stays empty.
public class BestiaryTests
{
    // The bestiary's entries: the beast in both its forms, then the bird.
    static void BestiaryData()
    {
        if (Resources.Load<AchievementSettings>("Database/Utility/Settings/AchievementSettings") != null) return;
        var settings = TestGame.Asset<AchievementSettings>("Database/Utility/Settings/AchievementSettings");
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

            var newEntries = new GameObject("IsNew").transform;
            BestiaryVisualManager bestiary = GameManager.BestiaryManager;
            bestiary.Init(newEntries);
            EngineLoop.Step();
            Assert.Equal(TestGame.Beast, bestiary.GetSelectedCharacter().ID);
            Assert.Equal(1, newEntries.childCount);

            bestiary.HandleAction(MenuAction.Right);
            Assert.Null(bestiary.GetSelectedCharacter());
            Assert.False(GameManager.NewEntryManager.IsEnemyNew(TestGame.BeastAlt));
            Assert.Empty(run.Exceptions);
        }
    }
}
