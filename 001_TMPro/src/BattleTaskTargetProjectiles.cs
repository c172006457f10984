/*
 * Dispatches an ability's projectiles. For Individual hits it queues one character projectile per
 * target, each with a longer flight by its index. For Global hits it fires a single projectile at
 * the averaged target slot position, and when it lands raises one shared hit for all targets. Any
 * other hit type queues nothing. The task completes right after dispatch.
 */
using UnityEngine;

public class BattleTaskTargetProjectiles : BaseBattleTask
{
    BattleCharacter character;
    BaseAbility ability;
    BattleTaskTargetAbility.TargetResults targetResults;

    public BattleTaskTargetProjectiles(BaseAbility ability, BattleCharacter character, BattleTaskTargetAbility.TargetResults targetResults)
    {
        this.character = character;
        this.ability = ability;
        this.targetResults = targetResults;
    }

    protected override void ExecuteTask()
    {
        DatabaseProjectile projectileAsset = DatabaseLoader.Projectiles.GetAsset(ability.m_projectile.m_projectileID);

        if (ability.effectHitType == BaseAbility.EffectHitType.Individual)
        {
            for (int r = 0; r < targetResults.Count; r++)
            {
                // With an effectHitDelayTime of 0.25, the third target (r = 2) gets 0.5 seconds
                // added to its flight, so hits land one after another.
                BattleTaskCharacterProjectile projectile = new BattleTaskCharacterProjectile(ability.m_projectile, character, targetResults[r], (ability.effectHitDelayTime * r));
                NewSubTask(projectile);
            }
        }
        else if (ability.effectHitType == BaseAbility.EffectHitType.Global)
        {
            Vector3 rockTarget = GetGlobalTargetPosition();

            // The Global shot uses the asset's own timing and no hit socket, landing at the
            // average slot position.
            BattleTaskProjectile projectile = new BattleTaskProjectile(projectileAsset.resourcePrefab.Prefab, character.view.GetWeaponProjectileSocket().position, rockTarget, projectileAsset.height, projectileAsset.time, projectileAsset.orientToPath, projectileAsset.m_easeType);
            projectile.RegisterCompleteHandler(ProjectileHit);
            NewSubTask(projectile);
        }

        TaskComplete();
    }

    private void ProjectileHit(BaseBattleTask task)
    {
        NewSubTask(new BattleTaskTargetsAbilityHit(character, targetResults));
    }

    private Vector3 GetGlobalTargetPosition()
    {
        Vector3 target = Vector3.zero;

        for (int r = 0; r < targetResults.Count; r++)
        {
            target += targetResults[r].target.currentSlot.transform.position;
        }

        // Divides by the target count, so it expects at least one target.
        target /= targetResults.Count;

        return target;
    }
}
