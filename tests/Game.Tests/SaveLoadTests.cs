using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// Saving in a started game as a save point's menu does, and continuing it from the title menu of
// the next boot.
public class SaveLoadTests
{
    [Fact]
    public void ANewSaveWritesAnEncodedSaveFileIntoTheProfile()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.Empty(GameManager.SaveGame.GetSaveList());
            GameManager.SaveGame.NewSave();
            EngineLoop.Step(10);

            string file = Assert.Single(Directory.GetFiles(run.Folder, "*.efom"));
            Assert.Matches(@"_Save_\d{14}\.efom$", file);
            Assert.Contains("#MetaSeparator#", Encoding.ASCII.GetString(EncryptorDecryptor.EncryptDecrypt(File.ReadAllBytes(file))));
            Assert.Same(GameManager.SaveGame.CurrentSaveFile, Assert.Single(GameManager.SaveGame.GetSaveList()));
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ContinueOnTheNextBootLoadsTheSavedGame()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameManager.InventoryManager.AddMoney(500);
            GameManager.SaveGame.NewSave();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameManager.SaveGame.IsProfileLoaded);
            Assert.True(GameManager.SaveGame.CanContinue());
            Assert.True(GameScene.ClickTitleButton("Continue"));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            Assert.Equal(BuildConfig.StartLevel.level, GameManager.LevelManager.CurrentLevelID);
            Assert.Equal(GameScene.StartCharacterID, Assert.Single(GameManager.PartyManager.GetMainParty()).character.ID);
            Assert.Equal(500, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void AnEmptySaveFileIsNotContinuedAndIsMarkedCorrupted()
    {
        using (var run = new GameRun())
        {
            File.WriteAllBytes(Path.Combine(run.Folder, "Test_Save_20000101000000.efom"), new byte[0]);
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameManager.SaveGame.CanContinue());
            Assert.True(GameScene.ClickTitleButton("Continue"));
            EngineLoop.Step(300);

            Assert.Equal(GameManager.GameState.TitleMenu, GameManager.CurrentGameState);
            Assert.True(Assert.Single(GameManager.SaveGame.GetSaveList()).Corrupted);
            Assert.False(GameManager.SaveGame.CanContinue());
            Assert.Empty(run.Exceptions);
        }
    }
}
