using System;
using System.IO;
using System.Threading;
using System.Text;
using UnityEngine;
using Xunit;

// Saving in a started game as a save point's menu does, and loading a save from the title menu's
// Load page on the next boot.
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

    // J4: two saves, then on the next boot the player opens the title's Load page and chooses the
    // older one.
    [Fact]
    public void TheLoadPageListsTheSavesAndLoadsTheOneChosen()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            GameManager.InventoryManager.AddMoney(500);
            GameManager.SaveGame.NewSave();
            string older = GameManager.SaveGame.CurrentSaveFile.m_name;
            // A save is named after the second it was made in.
            for (int second = DateTime.Now.Second; second == DateTime.Now.Second; ) Thread.Sleep(20);
            GameManager.InventoryManager.AddMoney(300);
            GameManager.SaveGame.NewSave();

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Load"));
            GUIMenuController load = LoadPage();
            Assert.Equal(2, load.CurrentButtonList.Count);
            GameScene.Choose(load, GameManager.SaveGame.GetSaveList().FindIndex(save => save.m_name == older));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            Assert.Equal(BuildConfig.StartLevel.level, GameManager.LevelManager.CurrentLevelID);
            Assert.Equal(500, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // An empty save file fails to load and is marked corrupted; chosen again it is refused and the
    // Load page stays open.
    [Fact]
    public void AnEmptySaveChosenOnTheLoadPageIsMarkedCorruptedAndThenRefused()
    {
        using (var run = new GameRun())
        {
            File.WriteAllBytes(Path.Combine(run.Folder, "Test_Save_20000101000000.efom"), new byte[0]);
            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Load"));
            GameScene.Choose(LoadPage(), 0);
            EngineLoop.Step(300);
            Assert.Equal(GameManager.GameState.TitleMenu, GameManager.CurrentGameState);
            Assert.True(Assert.Single(GameManager.SaveGame.GetSaveList()).Corrupted);
            Assert.False(GameManager.SaveGame.CanContinue());

            Assert.True(GameScene.ClickTitleButton("Load"));
            GameScene.Choose(LoadPage(), 0);
            EngineLoop.Step(60);
            Assert.Equal(GameManager.GameState.TitleMenu, GameManager.CurrentGameState);
            Assert.True(LoadPage().IsFocused);
            Assert.Empty(run.Exceptions);
        }
    }

    static GUIMenuController LoadPage()
    {
        return UnityEngine.Object.FindObjectOfType<TitleMenu>().transform.Find("LoadMenu").GetComponent<GUIMenuController>();
    }
}
