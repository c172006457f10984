using UnityEngine;
using Xunit;

// What the player does in a game is counted in the statistics, and the counts reach the
// achievements they make progress on.
public class StatisticsTests
{
    [Fact]
    public void AChestOpenedInTheLevelIsCountedAndAdvancesTheChestAchievement()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            StatisticsManager statistics = GameManager.StatisticsManager;
            Assert.Equal(0, statistics.GlobalStats.TotalChestsOpened);

            var chest = new GameObject("Chest").AddComponent<ActionChestObject>();
            Assert.True(TestGame.Run(chest));
            Assert.Equal(1, statistics.GlobalStats.TotalChestsOpened);
            Assert.Equal(1, statistics.AreaStats.TotalChestsOpened);
            Assert.Equal(1f / 50f, GameManager.AchievementsManager.ProgressAchievements[AchievementsManager.ProgressAchievement.Achievement_13]);
            Assert.Empty(run.Exceptions);
        }
    }

    // The items the player has picked up (a chest's two potions) are counted, and the count is
    // saved: the game continued from the save has it again.
    [Fact]
    public void TheItemsPickedUpAreSavedAndCountedAgainWhenTheGameIsContinued()
    {
        TestGame.TradeItems();
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            int items = GameManager.StatisticsManager.GlobalStats.TotalItems;
            var chest = new GameObject("Chest").AddComponent<ActionChestObject>();
            chest.itemInfo = new GameItem(InventoryManager.ItemType.Consumable, TestGame.Potion.ID, 2);
            Assert.True(TestGame.Run(chest));
            Assert.Equal(items + 2, GameManager.StatisticsManager.GlobalStats.TotalItems);
            TestGame.Save();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Continue"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));
            Assert.Equal(items + 2, GameManager.StatisticsManager.GlobalStats.TotalItems);
            Assert.Empty(run.Exceptions);
        }
    }
}
