using UnityEngine;
using Xunit;

// Tutorials. A level's triggers run Unlock Tutorial actions: the topics join the party
// menu's tutorials page, marked new.
public class TutorialTests
{
    [Fact]
    public void UnlockTutorialActionsListTheTopicsOnTheTutorialsPage()
    {
        var runes = TestGame.Asset<TutorialEvent>("Database/Utility/Tutorial/Runes", 701);
        var map = TestGame.Asset<TutorialEvent>("Database/Utility/Tutorial/Map", 702);
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.False(GameManager.TutorialRenderer.TutorialsEnabled());

            foreach (TutorialEvent topic in new[] { runes, map })
            {
                var unlock = ScriptableObject.CreateInstance<ActionUnlockTutorial>();
                unlock.m_tutorialID = topic.ID;
                Assert.True(TestGame.Run(unlock));
            }
            Assert.True(GameManager.NewEntryManager.IsTutorialNew(map.ID));

            PartyMenu menu = TestGame.OpenPage(MenuMode.Tutorials);
            Assert.Equal(2, TestGame.Listed(menu, MenuMode.Tutorials, "ItemList").Length);
            Assert.Empty(run.Exceptions);
        }
    }

    // Activate Rune Tutorial opens the party menu's runes page under the host's runes interactive
    // tutorial, its first step's text shown; Action steps through its two steps to the end, and
    // Cancel then leaves the page and closes the menu, the game unpaused.
    [Fact]
    public void TheRuneTutorialShowsItsStepsOnTheRunesPageUntilActionEndsIt()
    {
        TestGame.RuneGrid(true);
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            TutorialRenderer tutorials = GameManager.TutorialRenderer;

            Assert.True(TestGame.Run(ScriptableObject.CreateInstance<ActionActivateTutorial>()));
            PartyMenu menu = GameManager.GUIManager.GetPartyMenu();
            Assert.True(menu.modeTemplates[(int)MenuMode.Runes].gameObject.activeSelf);
            Assert.True(tutorials.IsActive());
            GUIWindow step = System.Array.Find(Object.FindObjectsOfType<GUIWindow>(), w => w.name.StartsWith("InteractiveTutorial"));
            Assert.Equal("Press any button", step.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

            GameScene.Press(InputManager.ButtonType.Action);
            Assert.False(step.gameObject.activeSelf);
            Assert.True(tutorials.IsActive());
            GameScene.Press(InputManager.ButtonType.Action);
            Assert.False(tutorials.IsActive());
            Assert.True(tutorials.IsCompleted(tutorials.m_runesTutorial));

            GameScene.Press(InputManager.ButtonType.Cancel);
            GameScene.Press(InputManager.ButtonType.Cancel);
            Assert.False(menu.IsOpen);
            Assert.False(GameManager.PauseManager.IsPaused());
            Assert.Empty(run.Exceptions);
        }
    }
}
