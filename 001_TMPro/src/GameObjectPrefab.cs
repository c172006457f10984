/*
 * Resource path reference that loads a plain GameObject prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class GameObjectPrefab : ResourcePrefab<GameObject>
{

}
