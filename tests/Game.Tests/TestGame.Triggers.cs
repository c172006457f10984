using UnityEngine;
using Xunit;

// A level's triggers as the player reaches them.
static partial class TestGame
{
    // Puts the trigger a step ahead of the player; the player's body leaves the trigger it was at
    // and enters this one's sphere, as the physics engine reports it, and this one comes in view
    // (the one the Action button uses).
    public static T Approach<T>(T trigger) where T : ActivateBaseTrigger
    {
        Transform player = GameManager.PlayerManager.GetTarget();
        trigger.transform.position = GameManager.PlayerManager.GetHeadInteractPosition() + player.forward * 0.25f;
        CapsuleCollider body = player.GetComponent<CapsuleCollider>() ?? player.gameObject.AddComponent<CapsuleCollider>();
        var left = GameManager.ActionObjectManager.ActiveTrigger as ActivateBaseTrigger;
        if (left != null) left.OnTriggerExit(body);
        trigger.OnTriggerEnter(body);
        EngineLoop.Step(2);
        Assert.Same(trigger, GameManager.ActionObjectManager.ActiveTrigger);
        return trigger;
    }
}
