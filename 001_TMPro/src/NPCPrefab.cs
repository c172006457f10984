/*
 * Resource path reference that loads an NPCEntity prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class NPCPrefab : ResourcePrefab<NPCEntity>
{

}
