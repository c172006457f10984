using Steamworks;
using Xunit;

// A game state that carries achievements, set by a level's action at a trigger, unlocks them
// in the achievements manager, which reports them on to the platform (Steam): the story achievement
// unlocked, the progress as its stat in percent.
public class AchievementsTests
{
    [Fact]
    public void SettingAStateUnlocksItsStoryAchievementAndItsProgressOnThePlatform()
    {
        TestGame.StateChains();

        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            bool unlocked;
            float progress;
            Assert.True(SteamUserStats.GetAchievement("DEBUG", out unlocked));
            Assert.False(unlocked);

            Assert.True(TestGame.ReachState(7001, 7002));
            Assert.True(GameManager.AchievementsManager.StoryAchievements[AchievementsManager.StoryAchievement.DEBUG]);
            SteamUserStats.GetAchievement("DEBUG", out unlocked);
            Assert.True(unlocked);
            Assert.True(SteamUserStats.GetStat("Stat_Achievement_20", out progress));
            Assert.Equal(100f, progress);
            Assert.True(SteamUserStats.GetAchievement("Achievement_20", out unlocked) && unlocked);
            Assert.Empty(run.Exceptions);
        }
    }
}
