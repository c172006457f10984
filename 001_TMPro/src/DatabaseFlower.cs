/*
 * Serializable asset data for a flower: its prefab, drop list and boost settings. It also holds
 * two integer IDs for pick-up effects, one for the character and one for the flower.
 */
using UnityEngine;

[System.Serializable]
public class DatabaseFlower : BaseAsset
{
    [SerializeField]
	public FlowerPrefab m_flowerPrefab;

    [SerializeField]
    public DropList m_drops;

    [SerializeField]
    private BoostManager.BoostSettings m_boost;
    public BoostManager.BoostSettings Boost
    {
        get { return m_boost; }
    }

    /// <summary>
    /// Each pick-up effect is stored as an integer ID that the DatabaseList attribute ties to
    /// entries under the ability-effects path.
    /// </summary>
    [SerializeField]
    [DatabaseList("Abilities/Effects/AbilityEffects/", false, false)]
    private int m_pickUpEffect_Character;
    public int PickUpEffectCharacter
    {
        get { return m_pickUpEffect_Character; }
    }

    [SerializeField]
    [DatabaseList("Abilities/Effects/AbilityEffects/", false, false)]
    private int m_pickUpEffect_Flower;
    public int PickUpEffectFlower
    {
        get { return m_pickUpEffect_Flower; }
    }
}
