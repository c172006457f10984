using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Saving in a started game through a save point's menu, and loading a save from the title menu's
// Load page on the next boot.
public class SaveLoadTests
{
    const InputManager.ButtonType Action = InputManager.ButtonType.Action, Down = InputManager.ButtonType.Down;

    // At a save point in the level the player opens its menu with Action. On its slots page the
    // first item makes a new save; later, with more money, a second one. Continue saves over the
    // current file, and a file's item on the slots page over that file, once the prompt is
    // confirmed; Quit goes back to the title.
    [Fact]
    public void TheSaveMenuWritesNewSavesSavesOverFilesAndQuitsToTheTitle()
    {
        TestGame.SecondLevel(level => TestGame.SavePoint(level, new LevelConnection(TestGame.SecondLevelID, TestGame.SecondLevelPort)));
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.WalkToSecondLevel();
            ActionActivateTrigger savePoint = UnityEngine.Object.FindObjectOfType<ActionActivateTrigger>();
            GameManager.InventoryManager.AddMoney(100);
            AtSavePoint(savePoint, Action, Action, Action);
            string first = Assert.Single(Directory.GetFiles(run.Folder, "*.efom"));
            Assert.Matches(@"_Save_\d{14}\.efom$", first);

            // Continue is shown now, above Slots.
            NextSecond();
            GameManager.InventoryManager.AddMoney(50);
            AtSavePoint(savePoint, Action, Down, Action, Action);
            string[] files = Directory.GetFiles(run.Folder, "*.efom").OrderBy(f => f).ToArray();
            Assert.Equal(2, files.Length);
            Assert.Equal(first, files[0]);
            Assert.Contains("\"m_money\":100,", Decoded(files[0]));
            Assert.Contains("\"m_money\":150,", Decoded(files[1]));

            GameManager.InventoryManager.AddMoney(50);
            AtSavePoint(savePoint, Action, Action);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<BasicConfirmPrompt>());
            TestGame.PressAndWait(Action);
            Assert.Contains("\"m_money\":200,", Decoded(files[1]));
            GameManager.InventoryManager.AddMoney(50);
            AtSavePoint(savePoint, Action, Down, Action, Down, Action, Action);
            Assert.Contains("\"m_money\":250,", Decoded(files[0]));
            Assert.Equal(files, Directory.GetFiles(run.Folder, "*.efom").OrderBy(f => f));

            AtSavePoint(savePoint, Action, Down, Down, Down, Action);
            for (int frame = 0; frame < 600 && !GameScene.TitleMenuOpen(); frame++) EngineLoop.Step();
            Assert.True(GameScene.TitleMenuOpen());
            Assert.Empty(run.Exceptions);
        }
    }

    // Waits for the next second: a save file is named after the second it is made in.
    static void NextSecond()
    {
        for (int second = DateTime.Now.Second; second == DateTime.Now.Second; ) Thread.Sleep(20);
    }

    // The player walks up to the save point and presses the buttons given.
    static void AtSavePoint(ActionActivateTrigger savePoint, params InputManager.ButtonType[] buttons)
    {
        TestGame.WalkUpTo(savePoint);
        foreach (InputManager.ButtonType button in buttons) TestGame.PressAndWait(button);
    }

    // A level's save action with no save file yet makes a new one, as a new save does.
    [Fact]
    public void ALevelsSaveActionWithNoSaveFileYetMakesOne()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.Save();

            Decoded(Assert.Single(Directory.GetFiles(run.Folder, "*.efom")));
            Assert.Same(GameManager.SaveGame.CurrentSaveFile, Assert.Single(GameManager.SaveGame.GetSaveList()));
            Assert.Empty(run.Exceptions);
        }
    }

    // A save file's content and metadata, its encoding undone.
    static string Decoded(string file)
    {
        string text = Encoding.ASCII.GetString(EncryptorDecryptor.EncryptDecrypt(File.ReadAllBytes(file)));
        Assert.Contains("#MetaSeparator#", text);
        return text;
    }

    // Two saves made at a save point, then on the next boot the player opens the title's Load
    // page and chooses the older one.
    [Fact]
    public void TheLoadPageListsTheSavesAndLoadsTheOneChosen()
    {
        TestGame.SecondLevel(level => TestGame.SavePoint(level, new LevelConnection(TestGame.SecondLevelID, TestGame.SecondLevelPort)));
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TestGame.WalkToSecondLevel();
            ActionActivateTrigger savePoint = UnityEngine.Object.FindObjectOfType<ActionActivateTrigger>();
            GameManager.InventoryManager.AddMoney(500);
            AtSavePoint(savePoint, Action, Action, Action);
            string older = GameManager.SaveGame.CurrentSaveFile.m_name;
            NextSecond();
            GameManager.InventoryManager.AddMoney(300);
            AtSavePoint(savePoint, Action, Down, Action, Action);

            Assert.True(GameScene.Boot(run.Folder, s => { }));
            Assert.True(GameScene.ClickTitleButton("Load"));
            GUIMenuController load = LoadPage();
            Assert.Equal(2, load.CurrentButtonList.Count);
            GameScene.Choose(load, GameManager.SaveGame.GetSaveList().FindIndex(save => save.m_name == older));
            Assert.True(GameScene.PlayUntilInLevel(s => { }));

            Assert.Equal(TestGame.SecondLevelID, GameManager.LevelManager.CurrentLevelID);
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
