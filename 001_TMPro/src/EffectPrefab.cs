/*
 * Pooled resource reference for VisualEffect prefabs, registered with PoolBoss on load.
 */
using UnityEngine;

[System.Serializable]
public class EffectPrefab : PoolResourcePrefab<VisualEffect>
{

}
