using UnityEngine;
using WellFired;
using Xunit;

// A cutscene in the level. Started at its trigger with the player's Action, it puts the game
// into the Cutscene state and plays its timeline; the timeline's events fire as it passes them, and
// when it ends the game plays again and the trigger's action completes.
public class CutsceneTests
{
    [Fact]
    public void ACutscenePlaysItsTimelineInTheCutsceneStateThenTheGamePlaysAgain()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            FoMCutscene cutscene = PayingCutscene(2f, 1f);
            int money = GameManager.InventoryManager.GetMoney();

            ActionActivateTrigger trigger = TestGame.AtTrigger(cutscene);
            Assert.Equal(GameManager.GameState.Cutscene, GameManager.CurrentGameState);
            Assert.Same(cutscene, GameManager.ActorManager.CurrentCutscene);
            Assert.Equal(FoMCutscene.State.Playing, cutscene.CurrentState);
            Assert.Equal(money, GameManager.InventoryManager.GetMoney());

            PlaysToItsEnd(run, trigger, money);
        }
    }

    // A dialog event on the timeline that starts no conversation (its default, the next line)
    // pauses the cutscene only for that moment: the timeline plays on to its end.
    [Fact]
    public void ACutsceneWithADialogEventAtItsDefaultActionPlaysToItsEnd()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            FoMCutscene cutscene = PayingCutscene(2f, 1f);
            var dialog = new GameObject("Dialog").AddComponent<FoMCutsceneDialogEvent>();
            dialog.transform.SetParent(cutscene.sequence.transform);
            dialog.FireTime = 0.5f;
            dialog.cutscene = cutscene;
            int money = GameManager.InventoryManager.GetMoney();

            ActionActivateTrigger trigger = TestGame.AtTrigger(cutscene);
            PlaysToItsEnd(run, trigger, money);
        }
    }

    // A skippable cutscene skipped with the Action button fades out and jumps to its end: the
    // events it passes over do not fire, and the game plays again.
    [Fact]
    public void ASkippedCutsceneEndsWithoutFiringTheEventsItSkips()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            FoMCutscene cutscene = PayingCutscene(10f, 5f);
            cutscene.m_skippable = true;
            int money = GameManager.InventoryManager.GetMoney();

            ActionActivateTrigger trigger = TestGame.AtTrigger(cutscene);
            GameScene.Press(InputManager.ButtonType.Action);
            // Two seconds of frames, well short of the timeline's ten.
            for (int frame = 0; frame < 120 && trigger.IsActivated; frame++) EngineLoop.Step();

            Assert.False(trigger.IsActivated);
            Assert.Equal(money, GameManager.InventoryManager.GetMoney());
            Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentGameState);
            Assert.Empty(run.Exceptions);
        }
    }

    // Runs the frames until the trigger's cutscene ends: its 100 paid once, the game playing again
    // with no cutscene current.
    static void PlaysToItsEnd(GameRun run, ActionActivateTrigger trigger, int money)
    {
        for (int frame = 0; frame < 600 && trigger.IsActivated; frame++) EngineLoop.Step();

        Assert.False(trigger.IsActivated);
        Assert.Equal(money + 100, GameManager.InventoryManager.GetMoney());
        Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentGameState);
        Assert.Null(GameManager.ActorManager.CurrentCutscene);
        Assert.Empty(run.Exceptions);
    }

    // A cutscene in the level whose timeline, of the given length, has one event: an Add Money
    // action (100) at payTime.
    static FoMCutscene PayingCutscene(float duration, float payTime)
    {
        var cutscene = new GameObject("Cutscene").AddComponent<FoMCutscene>();
        cutscene.sequence = new GameObject("Sequence").AddComponent<USSequencer>();
        cutscene.sequence.transform.SetParent(cutscene.transform);
        cutscene.sequence.Duration = duration;
        var pay = new GameObject("Pay").AddComponent<FoMCutsceneActionEvent>();
        pay.transform.SetParent(cutscene.sequence.transform);
        pay.FireTime = payTime;
        var addMoney = ScriptableObject.CreateInstance<ActionAddMoney>();
        addMoney.m_Money = 100;
        pay.action = addMoney;
        return cutscene;
    }
}
