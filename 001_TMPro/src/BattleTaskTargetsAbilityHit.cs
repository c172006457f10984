/*
 * Resolves an ability hit against all targets at once. With visuals, it plays one particle effect
 * at the averaged position and rotation of the targets' slots. Each simple-hit callback raises
 * results for the targets that hit, and the climax finishes the task. A full hit, or any hit when
 * there are no visuals, queues a result for every target and sets the battle manager's learn-text
 * flags: m_canDisplayLearnedNewAbilityText is set when some target could teach a rune the source
 * lacks. Both learn-text flags are cleared after the results are queued.
 */
using UnityEngine;

public class BattleTaskTargetsAbilityHit : BaseBattleTask
{
    AbilityComponent ability;
    BattleCharacter character;
    BattleTaskTargetAbility.TargetResults targetResults;

    public BattleTaskTargetsAbilityHit(BattleCharacter character, BattleTaskTargetAbility.TargetResults targetResults)
    {
        m_mustContinue = true;
        // Reads the first result, so at least one target is required. That result's ability
        // component governs visuals for all targets.
        ability = targetResults[0].result.abilityComponent;
        this.character = character;
        this.targetResults = targetResults;
    }

    protected override void ExecuteTask()
    {
        if (ability.m_visuals.m_useVisuals)
        {
            BattleTaskEffect battleTaskEffect = new BattleTaskEffect(ability.m_visuals.m_particleEffectID, this.GetGlobalTargetPosition(), GetGlobalTargetRotation());
            battleTaskEffect.RegisterSimpleHitHandler(SimpleHit);

            if(targetResults.m_visualsOnly)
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
            // Without visuals this runs the full hit even for visuals-only results.
            DoHit();
        }
    }

    private void SimpleHit()
    {
        for (int r = 0; r < targetResults.Count; r++)
        {
            // Simple hits skip missed targets, unlike DoHit, which reports every target.
            if(targetResults[r].result.DoesHit())
            {
                NewSubTask(new BattleTaskResult(character, targetResults[r].target, targetResults[r].result, true, false));   
            }
        }
    }

    private void LastSimpleHit(BaseBattleTask task)
    {
        SimpleHit();
        TaskComplete();
    }

    private void Hit(BaseBattleTask task)
    {
        DoHit();
    }

    /// <summary>
    /// True when the target's character ID matches a learn-list entry whose rune the source does
    /// not yet have. For example, with an entry of character A and rune X, target A and a source
    /// lacking X, it returns true. A null source or target returns false.
    /// </summary>
    bool CanLearn(LearnInfo learnInfo, BattleCharacter source, BattleCharacter target)
    {
        if (source != null && target != null)
        {
            for (int r = 0; r < learnInfo.m_learnList.Count; r++)
            {   
                if (FoMGUID.IsID(target.gameCharacter.character.ID, learnInfo.m_learnList[r].m_characterID))
                {
                    if (!source.gameCharacter.HasRune(learnInfo.m_learnList[r].m_runeID))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void DoHit()
    {
        // With no ability component there is nothing to resolve, so the task completes without
        // queuing results.
        if(ability == null)
        {
            TaskComplete();
            return;
        }

        
        // Learn info is read from the first result's ability and applied to every target; any
        // single qualifying target sets the flag.
        if(targetResults.Count > 0 && targetResults[0].result.m_ability.m_utility.m_learnInfo.m_learn)
        {
            for (int r = 0; r < targetResults.Count; r++)
            {
                if (this.CanLearn(targetResults[0].result.m_ability.m_utility.m_learnInfo, character, targetResults[r].target))
                {
                    GameManager.BattleManager.m_canDisplayLearnedNewAbilityText = true;
                }
                
            }
        }

        for (int r = 0; r < targetResults.Count; r++)
        {
            // Every target gets a result whether it hit or missed.
            NewSubTask(new BattleTaskResult(character, targetResults[r].target, targetResults[r].result, true, true));
        }

        // reset bool to make it so that I can use the learn new ability or learn nothing text to be displayed correctly
        GameManager.BattleManager.m_hasDisplayedLearnedNothingTextThisTurn = false;
        GameManager.BattleManager.m_canDisplayLearnedNewAbilityText = false;

        TaskComplete();
    }

    private Vector3 GetGlobalTargetPosition()
    {
        Vector3 target = Vector3.zero;

        for (int r = 0; r < targetResults.Count; r++)
        {
            target += targetResults[r].target.currentSlot.transform.position;
        }

        target /= targetResults.Count;

        return target;
    }

    private Quaternion GetGlobalTargetRotation()
    {
        Vector3 eulers = Vector3.zero;

        // Euler angles are averaged component by component, so slots at 350 and 10 degrees average
        // to 180, not 0.
        for (int r = 0; r < targetResults.Count; r++)
        {
            eulers += targetResults[r].target.currentSlot.transform.eulerAngles;
        }

        eulers /= targetResults.Count;

        return Quaternion.Euler(eulers);
    }
}
