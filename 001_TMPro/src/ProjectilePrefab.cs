/*
 * Pooled resource reference for BaseProjectile prefabs, registered with PoolBoss on load.
 */
using UnityEngine;

[System.Serializable]
public class ProjectilePrefab : PoolResourcePrefab<BaseProjectile>
{

}
