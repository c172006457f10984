using UnityEngine;
using WellFired;
using Xunit;

// J29: a cutscene in the level. Activated, it puts the game into the Cutscene state and plays its
// timeline; the timeline's events fire as it passes them, and when it ends the game plays again
// and the cutscene reports completion.
public class CutsceneTests
{
    [Fact]
    public void ACutscenePlaysItsTimelineInTheCutsceneStateThenTheGamePlaysAgain()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            var cutscene = new GameObject("Cutscene").AddComponent<FoMCutscene>();
            cutscene.sequence = new GameObject("Sequence").AddComponent<USSequencer>();
            cutscene.sequence.transform.SetParent(cutscene.transform);
            cutscene.sequence.Duration = 2f;
            var pay = new GameObject("Pay").AddComponent<FoMCutsceneActionEvent>();
            pay.transform.SetParent(cutscene.sequence.transform);
            pay.FireTime = 1f;
            pay.action = ScriptableObject.CreateInstance<ActionAddMoney>();
            ((ActionAddMoney)pay.action).m_Money = 100;
            int money = GameManager.InventoryManager.GetMoney();

            bool completed = false;
            GameManager.ActionManager.ActivateAction(cutscene, () => completed = true);
            EngineLoop.Step(3);
            Assert.Equal(GameManager.GameState.Cutscene, GameManager.CurrentGameState);
            Assert.Same(cutscene, GameManager.ActorManager.CurrentCutscene);
            Assert.Equal(FoMCutscene.State.Playing, cutscene.CurrentState);
            Assert.Equal(money, GameManager.InventoryManager.GetMoney());

            for (int frame = 0; frame < 600 && !completed; frame++) EngineLoop.Step();

            Assert.True(completed);
            Assert.Equal(money + 100, GameManager.InventoryManager.GetMoney());
            Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentGameState);
            Assert.Null(GameManager.ActorManager.CurrentCutscene);
            Assert.Empty(run.Exceptions);
        }
    }
}
