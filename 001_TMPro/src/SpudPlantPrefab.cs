/*
 * Resource path reference that loads a SpudPlantGrower prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class SpudPlantPrefab : ResourcePrefab<SpudPlantGrower>
{

}
