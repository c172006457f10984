/*
 * Flies one projectile from the source's weapon socket to one target. Prefab, arc height, flight
 * time, orientation and easing come from the projectile's database asset. When the flight
 * finishes, a completion callback queues a per-target hit task. That task receives the overshoot
 * point for misses, and it is told this is a first hit with no earlier hit, so a miss is still
 * reported.
 */
using UnityEngine;

public class BattleTaskCharacterProjectile : BaseBattleTask
{
    int projectileID;
    BattleCharacter source;
    BattleTaskTargetAbility.TargetResult targetResult;
    float delay;

    CharacterSocketInfo.Socket m_hitSocket;
    Vector3 m_target;

    public BattleTaskCharacterProjectile(AbilityProjectileSettings projectileSettings, BattleCharacter source, BattleTaskTargetAbility.TargetResult targetResult, float delay)
        : this(projectileSettings.m_projectileID, source, targetResult, delay, projectileSettings.m_hitSocket) { }

    public BattleTaskCharacterProjectile(int projectileID, BattleCharacter source, BattleTaskTargetAbility.TargetResult targetResult, float delay, CharacterSocketInfo.Socket hitSocket)
    {
        this.projectileID = projectileID;
        this.source = source;
        this.targetResult = targetResult;
        this.delay = delay;
        m_hitSocket = hitSocket;
    }

    protected override void ExecuteTask()
    {
        DatabaseProjectile projectileAsset = DatabaseLoader.Projectiles.GetAsset(projectileID);

        m_target = targetResult.target.view.GetHitPosition(m_hitSocket);

        // This local shadows the source field, which is why the character is reached through
        // this.source below.
        Vector3 source = this.source.view.GetWeaponProjectileSocket().position;
        float height = projectileAsset.height;

        if (targetResult.result.type == AbilityResult.HitType.Miss)
        {
            Vector3 dir = (m_target - source);
            dir.y = 0f;
            // A miss overshoots by half the horizontal distance and drops to the target slot's
            // height. From (0,1,0) toward (10,1.5,0), dir is (10,0,0) and the landing point
            // becomes (15, slot y, 0).
            m_target += (dir * 0.5f);
            m_target.y = targetResult.target.currentSlot.transform.position.y;
            // The arc is made 1.5 times higher so the overshoot reads clearly as a miss.
            height = projectileAsset.height * 1.5f;
        }

        // The delay lengthens the flight rather than postponing launch, so later projectiles in a
        // volley land later.
        float time = projectileAsset.time + delay;

        BattleTaskProjectile projectileTask = new BattleTaskProjectile(projectileAsset.resourcePrefab.Prefab, this.source.view.GetWeaponProjectileSocket().position, m_target, height, time, projectileAsset.orientToPath, projectileAsset.m_easeType);
        NewSubTask(projectileTask);
        projectileTask.RegisterCompleteHandler(CharacterProjectileHit);

        // Completes right after launching; the hit arrives through CharacterProjectileHit.
        TaskComplete();
    }

    private void CharacterProjectileHit(BaseBattleTask task)
    {
        if (targetResult.result.type == AbilityResult.HitType.Miss)
        {
            NewSubTask(new BattleTaskCharacterAbilityHit(source, targetResult, true, false, m_target));    
        }
        else
        {
            NewSubTask(new BattleTaskCharacterAbilityHit(source, targetResult, true, false));    
        }
    }

    public BattleTaskTargetAbility.TargetResult TargetResult { get { return targetResult; } }
}
