/*
 * Resource path reference that loads an ActionFlowerObject prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class FlowerPrefab : ResourcePrefab<ActionFlowerObject>
{

}
