/*
 * Resource path reference that loads a BaseCritter prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class CritterPrefab : ResourcePrefab<BaseCritter>
{

}
