/*
 * Resource path reference that loads a CutsceneActor prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class ActorPrefab : ResourcePrefab<CutsceneActor>
{

}
