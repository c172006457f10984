/*
 * Stages how an ability reaches its targets. It optionally queues a weapon-fire task, then either
 * hands every target to projectile dispatch or, for melee, queues the hit tasks itself. Melee hits
 * are either one per-target hit task per result, which receives the first-hit and has-hit flags,
 * or one shared hit task for all targets, which does not.
 */
using UnityEngine;

public class BattleTaskAbilityAnimation : BaseBattleTask
{
    BattleCharacter character;
    BaseAbility ability;
    BattleTaskTargetAbility.TargetResults targetResults;
    bool m_firstHit;
    bool m_hasHit;

    public BattleTaskAbilityAnimation(BattleCharacter character, BaseAbility ability, BattleTaskTargetAbility.TargetResults targetResults, bool firstHit, bool hasHit)
	{
        this.character = character;
        this.ability = ability;
        this.targetResults = targetResults;
        m_firstHit = firstHit;
        m_hasHit = hasHit;
	}

    protected override void ExecuteTask()
	{
        // Weapon firing is queued alongside the projectile or melee branch rather than instead of
        // it, and it is not what ends this task. Both branches call TaskComplete.
        if (ability.m_useWeapon)
        {
            FireWeapon();
        }

        if (ability.m_projectile.m_useProjectile)
        {
            ShootProjectiles();
        }
        else
        {
            ActivateMeleeHitEffect();
        }
	}

    //FireAnimation
    private void FireWeapon()
    {
        NewSubTask(new BattleTaskFireWeapon(character, 0));
    }

    private void ShootProjectiles()
    {
        NewSubTask(new BattleTaskTargetProjectiles(ability, character, targetResults));
        // This task completes as soon as projectile dispatch is queued; the hits come later from
        // the projectile tasks.
        TaskComplete();
    }

    private void ActivateMeleeHitEffect()
    {
        ActivateAbilityHitEffect();
    }

    private void ActivateAbilityHitEffect()
    {
        // Individual gives each result its own hit task. Every other hit type falls through to a
        // single task that resolves all targets together.
        if (ability.effectHitType == BaseAbility.EffectHitType.Individual)
        {
            for (int r = 0; r < targetResults.Count; r++)
            {
                NewSubTask(new BattleTaskCharacterAbilityHit(character, targetResults[r], m_firstHit, m_hasHit));
            }
        }
        else
        {
            NewSubTask(new BattleTaskTargetsAbilityHit(character, targetResults));
        }

        TaskComplete();
    }
}
