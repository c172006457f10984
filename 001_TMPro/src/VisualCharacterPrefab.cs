/*
 * Resource path reference that loads a VisualCharacter prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class VisualCharacterPrefab : ResourcePrefab<VisualCharacter>
{

}
