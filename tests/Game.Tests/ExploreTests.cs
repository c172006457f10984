using UnityEngine;
using Xunit;

// J5: exploring a level: the player walks up to an interaction trigger and presses the Action
// button; the trigger runs its action, or its deactive action while its requirement is unmet.
public class ExploreTests
{
    [Fact]
    public void TheActionButtonAtATriggerRunsItsAction()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            int money = GameManager.InventoryManager.GetMoney();
            ActionActivateTrigger trigger = TriggerAhead(25);

            GameScene.Press(InputManager.ButtonType.Action);

            Assert.Equal(money + 25, GameManager.InventoryManager.GetMoney());
            Assert.False(trigger.IsActivated);
            Assert.Empty(run.Exceptions);
        }
    }

    [Fact]
    public void ATriggerWhoseRequirementIsUnmetRunsItsDeactiveAction()
    {
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            // Only another character may use the trigger; for the player it pays 5 instead.
            ActionActivateTrigger trigger = TriggerAhead(25);
            int money = GameManager.InventoryManager.GetMoney();
            trigger.triggerRequirement.playerRequirements.m_containers.Add(new PlayerRequirement { m_playerID = 2 });
            trigger.deactiveAction = AddMoney(5);

            GameScene.Press(InputManager.ButtonType.Action);

            Assert.Equal(money + 5, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // A trigger a step ahead of the player with an action that pays the money given.
    static ActionActivateTrigger TriggerAhead(int money)
    {
        var trigger = new GameObject("Trigger").AddComponent<ActionActivateTrigger>();
        trigger.singleAction = AddMoney(money);
        return TestGame.Approach(trigger);
    }

    static ActionAddMoney AddMoney(int money)
    {
        var action = ScriptableObject.CreateInstance<ActionAddMoney>();
        action.m_Money = money;
        return action;
    }
}
