/*
 * Resource path reference that loads a CrystalActivator prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class CrystalPrefab : ResourcePrefab<CrystalActivator>
{

}
