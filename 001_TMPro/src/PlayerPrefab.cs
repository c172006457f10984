/*
 * Resource path reference that loads a FoMPlayerController prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class PlayerPrefab : ResourcePrefab<FoMPlayerController>
{

}
