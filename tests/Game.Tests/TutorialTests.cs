using UnityEngine;
using Xunit;

// J28: tutorials. A level's activator runs Unlock Tutorial: the topic joins the party menu's
// tutorial list, marked new.
public class TutorialTests
{
    [Fact]
    public void AnActivatorsUnlockTutorialActionAddsTheTopicToTheMenuTutorials()
    {
        var topic = TestGame.Asset<TutorialEvent>("Database/Utility/Tutorial/Runes", 701);
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            Assert.False(GameManager.TutorialRenderer.TutorialsEnabled());

            var unlock = ScriptableObject.CreateInstance<ActionUnlockTutorial>();
            unlock.m_tutorialID = topic.ID;
            var activator = new GameObject("Activator").AddComponent<ActionActivateMultipleActions>();
            activator.actions.Add(unlock);
            bool done = false;
            GameManager.ActionManager.ActivateAction(activator, () => done = true);
            EngineLoop.Step(5);

            Assert.True(done);
            Assert.Equal(topic, Assert.Single(GameManager.TutorialRenderer.GetMenuTutorials()));
            Assert.True(GameManager.NewEntryManager.IsTutorialNew(topic.ID));
            Assert.Empty(run.Exceptions);
        }
    }
}
