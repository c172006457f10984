using UnityEngine;
using Xunit;

// J5: exploring a level: the player walks up to an interaction trigger and presses the Action
// button; the trigger runs its action.
public class ExploreTests
{
    // The Rewired action the overworld's Action button reads, as the game's input settings map it.
    const int ActionButton = 5;

    [Fact]
    public void TheActionButtonAtATriggerRunsItsAction()
    {
        TestGame.HostAssets();
        InputManager.InputAction action = Resources.Load<GlobalInputSettings>("Database/Utility/Settings/InputSettings").m_inputModes[InputManager.Mode.Overworld].m_buttonActions[InputManager.ButtonType.Action];
        action.m_active = true;
        action.m_id = ActionButton;
        using (var run = new GameRun())
        {
            Assert.True(GameScene.NewGame(run.Folder, s => { }));
            int money = GameManager.InventoryManager.GetMoney();

            // A trigger a step ahead of the player, with an action that pays 25.
            var addMoney = ScriptableObject.CreateInstance<ActionAddMoney>();
            addMoney.m_Money = 25;
            var trigger = new GameObject("Trigger").AddComponent<ActionActivateTrigger>();
            trigger.singleAction = addMoney;
            Transform player = GameManager.PlayerManager.GetTarget();
            trigger.transform.position = GameManager.PlayerManager.GetHeadInteractPosition() + player.forward * 0.25f;
            // The player's body enters the trigger's sphere, as the physics engine reports it.
            trigger.OnTriggerEnter(player.gameObject.AddComponent<CapsuleCollider>());
            EngineLoop.Step(2);
            Assert.Same(trigger, GameManager.ActionObjectManager.ActiveTrigger);

            Rewired.ReInput.SetButton(ActionButton, true);
            EngineLoop.Step(5);
            Rewired.ReInput.SetButton(ActionButton, false);

            Assert.Equal(money + 25, GameManager.InventoryManager.GetMoney());
            Assert.Empty(run.Exceptions);
        }
    }
}
