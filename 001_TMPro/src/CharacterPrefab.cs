/*
 * Resource path reference that loads a BattleCharacterVisual prefab on demand.
 */
using UnityEngine;

[System.Serializable]
public class CharacterPrefab : ResourcePrefab<BattleCharacterVisual>
{

}
