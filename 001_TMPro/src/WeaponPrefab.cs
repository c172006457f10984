/*
 * Resource path reference that loads a WeaponView prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class WeaponPrefab : ResourcePrefab<WeaponView>
{

}
