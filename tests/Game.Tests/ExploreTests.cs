using UnityEngine;
using Xunit;

// J5: exploring a level: the player walks up to an interaction trigger and presses the Action
// button; the trigger runs its action, or its deactive action while its requirement is unmet.
public class ExploreTests
{
    // The Rewired action the overworld's Action button reads, as the game's input settings map it.
    const int ActionButton = 5;

    [Fact]
    public void TheActionButtonAtATriggerRunsItsAction()
    {
        using (var run = new GameRun())
        {
            Assert.True(StartWithActionButton(run));
            int money = GameManager.InventoryManager.GetMoney();
            ActionActivateTrigger trigger = TriggerAhead(25);

            TestGame.Press(ActionButton);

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
            Assert.True(StartWithActionButton(run));
            // Only another character may use the trigger; for the player it pays 5 instead.
            ActionActivateTrigger trigger = TriggerAhead(25);
            int money = GameManager.InventoryManager.GetMoney();
            trigger.triggerRequirement.playerRequirements.m_containers.Add(new PlayerRequirement { m_playerID = 2 });
            trigger.deactiveAction = AddMoney(5);

            TestGame.Press(ActionButton);

            Assert.Equal(money + 5, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }

    // Maps the overworld's Action button in the input settings, then starts a new game.
    static bool StartWithActionButton(GameRun run)
    {
        TestGame.HostAssets();
        InputManager.InputAction action = Resources.Load<GlobalInputSettings>("Database/Utility/Settings/InputSettings").m_inputModes[InputManager.Mode.Overworld].m_buttonActions[InputManager.ButtonType.Action];
        action.m_active = true;
        action.m_id = ActionButton;
        return GameScene.NewGame(run.Folder, s => { });
    }

    // A trigger a step ahead of the player with an action that pays the money given; the player's
    // body enters its sphere, as the physics engine reports it, and it becomes the one in view.
    static ActionActivateTrigger TriggerAhead(int money)
    {
        var trigger = new GameObject("Trigger").AddComponent<ActionActivateTrigger>();
        trigger.singleAction = AddMoney(money);
        Transform player = GameManager.PlayerManager.GetTarget();
        trigger.transform.position = GameManager.PlayerManager.GetHeadInteractPosition() + player.forward * 0.25f;
        trigger.OnTriggerEnter(player.gameObject.AddComponent<CapsuleCollider>());
        EngineLoop.Step(2);
        Assert.Same(trigger, GameManager.ActionObjectManager.ActiveTrigger);
        return trigger;
    }

    static ActionAddMoney AddMoney(int money)
    {
        var action = ScriptableObject.CreateInstance<ActionAddMoney>();
        action.m_Money = money;
        return action;
    }
}
