using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// A new game from the booted title menu: the player clicks New Game, and the game starts in its
// start level with the start party, a fresh save and a checkpoint.
public class NewGameTests
{
    [Fact]
    public void NewGameOnTheTitleMenuStartsTheStartLevelWithTheStartParty()
    {
        string folder = Path.Combine(Path.GetTempPath(), "newgame-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        var exceptions = new List<string>();
        Action<string, string, LogType> logged = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
        Debug.logged += logged;
        try
        {
            Assert.True(GameScene.Boot(folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("NewGame"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentGameState);
            Assert.NotNull(GameManager.SaveGame.CurrentSave);
            Assert.Equal(BuildConfig.StartLevel.level, GameManager.LevelManager.CurrentLevelID);
            Assert.Equal(GameScene.StartCharacterID, Assert.Single(GameManager.PartyManager.GetMainParty()).character.ID);
            Assert.NotNull(GameManager.SaveGame.CurrentCheckPoint);
            Assert.Empty(exceptions);
        }
        finally
        {
            Debug.logged -= logged;
            Directory.Delete(folder, true);
        }
    }
}
