using Xunit;

// J23: a game state that carries achievements unlocks them in the achievements manager, which
// reports them on to the platform's messenger (Steam, not initialised here: nothing is sent).
public class AchievementsTests
{
    [Fact]
    public void SettingAStateUnlocksItsStoryAchievementAndItsProgress()
    {
        TestGame.StateChains();

        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            AchievementsManager achievements = GameManager.AchievementsManager;
            Assert.False(achievements.StoryAchievements[AchievementsManager.StoryAchievement.DEBUG]);

            GameManager.StateManager.SetState(7001, 7002);
            Assert.True(achievements.StoryAchievements[AchievementsManager.StoryAchievement.DEBUG]);
            Assert.Equal(1f, achievements.ProgressAchievements[AchievementsManager.ProgressAchievement.Achievement_20]);
            Assert.Empty(run.Exceptions);
        }
    }
}
