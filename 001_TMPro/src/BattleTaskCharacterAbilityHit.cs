/*
 * Resolves one target's share of an ability hit. When the ability component has visuals and the
 * result hits, it plays a particle effect at the target's hit socket or at a supplied position.
 * Result tasks are then raised from that effect's simple-hit and climax callbacks, and the climax
 * also completes the task. When the result misses, or when there are no visuals, it resolves
 * immediately. Visuals-only results go through the simple-hit path. Full results go through DoHit,
 * which can still report a miss when no earlier hit has happened in the action.
 */
using UnityEngine;

public class BattleTaskCharacterAbilityHit : BaseBattleTask
{
    BattleCharacter source;
    BattleTaskTargetAbility.TargetResult targetResult;

    Vector3 m_position;
    bool m_useCustomPosition;

    bool m_firstHit;
    bool m_hasHit;

    public BattleTaskCharacterAbilityHit(BattleCharacter source, BattleTaskTargetAbility.TargetResult targetResult, bool firstHit, bool hasHit)
    {
        // Set in this constructor, so the custom-position constructor gets it too through the
        // chained call.
        m_mustContinue = true;

        this.source = source;
        this.targetResult = targetResult;
        m_firstHit = firstHit;
        m_hasHit = hasHit;
    }
    
    /// <summary>
    /// A supplied position replaces the socket lookup; missed projectiles use it to place the
    /// effect at their overshoot point.
    /// </summary>
    public BattleTaskCharacterAbilityHit(BattleCharacter source, BattleTaskTargetAbility.TargetResult targetResult, bool firstHit, bool hasHit, Vector3 customPosition)
        : this(source, targetResult, firstHit, hasHit)
    {
        m_useCustomPosition = true;
        m_position = customPosition;
    }

    protected override void ExecuteTask()
    {
        if (targetResult.result.abilityComponent.m_visuals.m_useVisuals)
        {
            if (!m_useCustomPosition)
            {
                m_position = targetResult.target.view.GetHitPosition(targetResult.result.abilityComponent.m_visuals.m_targetHitSocket);
            }

            // Rotation is taken from the target's arena slot, not from its view.
            Quaternion hitRotation = targetResult.target.currentSlot.transform.rotation;

            // Only hits play the effect. A miss skips it and resolves at once, so a missed target
            // shows no particle.
            if (targetResult.result.DoesHit())
            {
                BattleTaskEffect battleTaskEffect = new BattleTaskEffect(targetResult.result.abilityComponent.m_visuals.m_particleEffectID, m_position, hitRotation);
                battleTaskEffect.RegisterSimpleHitHandler(SimpleHit);

                // Visuals-only ends on the climax through LastSimpleHit. A full hit ends through
                // Hit, which may raise the real result.
                if(targetResult.m_visualsOnly)
                {
                    battleTaskEffect.RegisterClimaxHandler(LastSimpleHit);
                }
                else
                {
                    battleTaskEffect.RegisterClimaxHandler(Hit);
                }

                NewSubTask(battleTaskEffect);
            }
            else
            {
                if (targetResult.m_visualsOnly)
                {
                    DoSimpleHit();
                }
                else
                {
                    DoHit();
                }   
            }
        }
        else
        {
            DoHit();
        }
    }

    private void SimpleHit()
    {
        if (targetResult.result.DoesHit())
        {
            NewSubTask(new BattleTaskResult(source, targetResult.target, targetResult.result, true, false));
        }
        else
        {
            // A miss during a simple hit is reported only on the action's first hit, so repeated
            // simple hits don't repeat the miss.
            if (m_firstHit)
            {
                NewSubTask(new BattleTaskResult(source, targetResult.target, targetResult.result, true, true));
            }
        }
    }

    private void LastSimpleHit(BaseBattleTask task)
    {
        DoSimpleHit();
    }

    private void DoSimpleHit()
    {
        SimpleHit();
        TaskComplete();
    }

    private void Hit(BaseBattleTask task)
    {
        DoHit();
    }

    private void DoHit()
    {
        // A miss still raises a result when nothing has hit yet in this action, for example a
        // first swing that misses. Later misses stay silent.
        if (targetResult.result.DoesHit() || !m_hasHit)
        {
            NewSubTask(new BattleTaskResult(source, targetResult.target, targetResult.result, true, !targetResult.m_visualsOnly));
        }

        // Completes whether or not a result was queued.
        TaskComplete();
    }
}
