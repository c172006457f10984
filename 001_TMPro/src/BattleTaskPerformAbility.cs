/*
 * Runs the whole performance of an ability. It queues the camera start, action emote, optional
 * look-at, action animation, source effect and optional approach move, then completes at once,
 * leaving the animation's callbacks to drive the hits. Each climax or simple climax of the action
 * animation spawns an ability animation. That animation receives a new TargetResults built from
 * the targets, flagged as a full hit or visuals-only, along with the current first-hit and has-hit
 * flags, and the flags are then advanced. When the action animation finishes, it restores the
 * normal emote, ends the look-at and, if configured, moves the character back.
 */
using UnityEngine;

public class BattleTaskPerformAbility : BaseBattleTask
{
    BattleCharacter character;
    BaseAbility ability;
    BattleTaskTargetAbility.TargetResults targetResults;

    BattleTaskLookAtTarget m_looking;

    //The idea is that if there are multiple targets and the ability is marked as multiple hit individual target
    //then multiple abilities will fire off for each target. The first one will not know if it's the first hit because it technically hasn't 
    //hit any targets yet. Secondary abilities should be considered just a hit because the character is still acting
    bool m_firstHit;
    bool m_hasHit;
	
	public BattleTaskPerformAbility(BattleCharacter character, BaseAbility ability, BattleTaskTargetAbility.TargetResults targetResults)
    {
        this.character = character;
        this.ability = ability;
        this.targetResults = targetResults;
    }

    protected override void ExecuteTask()
    {
        // Reset on every execution so the flags describe hits from this performance only.
        m_firstHit = true;
        m_hasHit = false;

        NewSubTask(new BattleTaskAbilityCamera(ability, BattleCameraManager.CameraControlSettings.State.Start));

        NewSubTask(new BattleTaskEmote(character, ability.actionEmote));

        if(ability.m_movement.m_look == AbilityMovement.Look.Do)
        {
            m_looking = new BattleTaskLookAtTarget(character, targetResults.Targets, ability.m_movement);
            NewSubTask(m_looking);            
        }

        BattleTaskActionAnimation actionAnimation = new BattleTaskActionAnimation(character, ability.actionAnimation);
        // Handlers are registered before the animation is queued, so its climax and completion
        // callbacks reach this task.
        actionAnimation.RegisterClimaxHandler(StartHitAbility);
        actionAnimation.RegisterCompleteHandler(ActionAnimationComplete);
        actionAnimation.RegisterSimpleClimaxHandler(SimpleHit); // Simple hit
        NewSubTask(actionAnimation);

        // The casting effect plays at the source socket chosen by the ability.
        NewSubTask(new BattleTaskEffect(ability.actionEffectID, character.view.VisualCharacter.Sockets.GetSocket(ability.sourceEffectSocket)));

        DoAbilityMove();

        // Completes immediately; the registered callbacks still add subtasks after this.
        TaskComplete();
    }

    private void DoAbilityMove()
    {
        AbilityMovement movement = ability.m_movement;

        if (movement.m_movement == AbilityMovement.Movement.Do)
        {
            Vector3 source = GetLookPosition() - (character.GetSlotPosition());
            float targetDistance = source.magnitude - movement.m_targetDistanceOffset;
            // The end point stops short of the look position by the offset. With the slot at
            // (0,0,0), the look position at (0,0,10) and an offset of 2, the character moves to
            // (0,0,8).
            Vector3 end = character.GetSlotPosition() + (source.normalized * targetDistance);

            NewSubTask(new BattleTaskMove(character, end, movement.m_targetDistanceOffset, movement.m_moveForwardDelay, movement.m_movementForwardTime, movement.m_moveForwardEaseType));

            if(!movement.m_moveBackAfterAnim)
            {
                // When not waiting for the animation, the return move is scheduled up front. With
                // a forward delay of 0.1, a forward time of 0.5 and a back delay of 0.2, it starts
                // after 0.8 seconds.
                float theDelay = movement.m_moveForwardDelay + movement.m_movementForwardTime + movement.m_moveBackDelay;
                NewSubTask(new BattleTaskMove(character, character.GetSlotPosition(), 0, theDelay, movement.m_movementBackTime, movement.m_moveBackEaseType));
            }
        }
    }

    private Vector3 GetLookPosition()
    {
        Vector3 target = Vector3.zero;

        // One target uses its view's root position. Several targets use the average of their slot
        // positions. No targets leaves the origin.
        if(targetResults.Count == 1)
        {
            target = targetResults[0].target.view.GetRootPosition();
        }
        else if(targetResults.Count > 1)
        {
            for(int i=0; i<targetResults.Count; i++)
            {
                ArenaSlot slot = targetResults[i].target.currentSlot;
                target += slot.transform.position;
            }

            target /= targetResults.Count;
        }

        // Flattened to the character's slot height so the approach move stays level.
        target.y = character.currentSlot.transform.position.y;

        return target;
    }

    private void StartHitAbility(BaseBattleTask task)
    {
		BattleTaskTargetAbility.TargetResults updatedTargetResults = new BattleTaskTargetAbility.TargetResults(targetResults);
        // The flag is set on the newly built results passed to the animation, not on the
        // targetResults field.
        updatedTargetResults.m_visualsOnly = false;
        NewSubTask(new BattleTaskAbilityAnimation(character, ability, updatedTargetResults, m_firstHit, m_hasHit));

        // Advanced after the spawn so only the first climax is treated as a first hit.
        m_firstHit = false;
        m_hasHit = true;
		
        TaskComplete();
    }

    private void ActionAnimationComplete(BaseBattleTask task)
    {
        NewSubTask(new BattleTaskEmote(character, EmoteSystem.EmoteType.Normal));

        if (ability.m_movement.m_look == AbilityMovement.Look.Do)
        {
            // m_looking exists only when the look setting is Do, which is the same condition
            // checked here.
            m_looking.ActionAnimationComplete();
        }

        // The return move waits for the animation only when moveBackAfterAnim is set; otherwise
        // DoAbilityMove already scheduled it.
        if (ability.m_movement.m_movement == AbilityMovement.Movement.Do && ability.m_movement.m_moveBackAfterAnim)
        {
            AbilityMovement movement = ability.m_movement;
            NewSubTask(new BattleTaskMove(character, character.GetSlotPosition(), 0, movement.m_moveBackDelay, movement.m_movementBackTime, movement.m_moveBackEaseType));
        }
    }

    // Use these to do case for simple hit
    private void SimpleHit(BaseBattleTask task)
    {
        BattleTaskTargetAbility.TargetResults updatedTargetResults = new BattleTaskTargetAbility.TargetResults(targetResults);
        // Visuals-only results make the hit tasks raise only the hit results flagged false, or a
        // first-hit miss, and they skip the learn handling in the shared hit task.
        updatedTargetResults.m_visualsOnly = true;
        NewSubTask(new BattleTaskAbilityAnimation(character, ability, updatedTargetResults, m_firstHit, m_hasHit));

        m_firstHit = false;
        m_hasHit = true;
    }
}
