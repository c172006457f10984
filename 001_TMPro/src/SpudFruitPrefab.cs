/*
 * Resource path reference that loads a SpudFruitController prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class SpudFruitPrefab : ResourcePrefab<SpudFruitController>
{

}
