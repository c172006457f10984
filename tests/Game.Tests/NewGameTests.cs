using Xunit;

// A new game from the booted title menu: the player clicks New Game, and the game starts in its
// start level with the start party, a fresh save and a checkpoint.
public class NewGameTests
{
    [Fact]
    public void NewGameOnTheTitleMenuStartsTheStartLevelWithTheStartParty()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.Null(GameManager.SaveGame.CurrentSave);
            Assert.True(GameScene.ClickTitleButton("NewGame"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentGameState);
            Assert.NotNull(GameManager.SaveGame.CurrentSave);
            Assert.Equal(BuildConfig.StartLevel.level, GameManager.LevelManager.CurrentLevelID);
            Assert.Equal(GameScene.StartCharacterID, Assert.Single(GameManager.PartyManager.GetMainParty()).character.ID);
            Assert.NotNull(GameManager.SaveGame.CurrentCheckPoint);
            Assert.Empty(run.Exceptions);
        }
    }
}
