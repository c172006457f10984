using UnityEngine;
using Xunit;

// J28: tutorials. A level's activator runs Unlock Tutorial actions: the topics join the party
// menu's tutorials page, marked new.
public class TutorialTests
{
    [Fact]
    public void AnActivatorsUnlockTutorialActionsListTheTopicsOnTheTutorialsPage()
    {
        var runes = TestGame.Asset<TutorialEvent>("Database/Utility/Tutorial/Runes", 701);
        var map = TestGame.Asset<TutorialEvent>("Database/Utility/Tutorial/Map", 702);
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.False(GameManager.TutorialRenderer.TutorialsEnabled());

            var activator = new GameObject("Activator").AddComponent<ActionActivateMultipleActions>();
            foreach (TutorialEvent topic in new[] { runes, map })
            {
                var unlock = ScriptableObject.CreateInstance<ActionUnlockTutorial>();
                unlock.m_tutorialID = topic.ID;
                activator.actions.Add(unlock);
            }
            bool done = false;
            GameManager.ActionManager.ActivateAction(activator, () => done = true);
            EngineLoop.Step(5);
            Assert.True(done);
            Assert.True(GameManager.NewEntryManager.IsTutorialNew(map.ID));

            PartyMenu menu = TestGame.OpenPage(MenuMode.Tutorials);
            Assert.Equal(2, TestGame.Listed(menu, MenuMode.Tutorials, "ItemList").Length);
            Assert.Empty(run.Exceptions);
        }
    }
}
