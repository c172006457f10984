/*
 * Spawns a projectile instance at the origin and gives it the start and end points, arc height,
 * flight time, orientation and easing. The task completes only when the projectile invokes its
 * Completed callback, so complete handlers registered on this task fire when the projectile lands.
 */
using UnityEngine;

public class BattleTaskProjectile : BaseBattleTask
{
    int projectileID;
    Vector3 origin;
    Vector3 target;
    float m_height;
    float time;
    bool m_miss;
    bool m_orientToPath;
    iTween.EaseType m_easeType;

    BaseProjectile projectile;

    public BattleTaskProjectile(BaseProjectile projectilePrefab, Vector3 origin, Vector3 target, float height, float time, bool orientToPath = true, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        projectile = projectilePrefab;
        this.origin = origin;
        this.target = target;
        m_height = height;
        this.time = time;
        m_orientToPath = orientToPath;
        m_easeType = easeType;
    }

    protected override void ExecuteTask()
    {
        // The field first holds the prefab passed in and is then replaced by the spawned instance.
        projectile = GameObject.Instantiate(projectile, origin, Quaternion.identity);
        projectile.StartProjectile(origin, target, m_height, time, m_orientToPath, m_easeType, new BaseProjectile.Completed(TaskComplete));
    }
}
