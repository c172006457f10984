/*
 * Holds one ability entry as an integer database id plus a level. Each property read looks the
 * asset up again through DatabaseLoader, and Upgrade raises the level only up to the asset's level
 * count.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityInfoStat
{
    public const int maxLevel = 99;

    [NonSerialized]
    public bool open;

    [DatabaseAttribute("Abilities/Abilities/")]
    public int ability;
    public bool defaultEquipped = true;
    public int minTurnsBetweenActions;
    public int level = 1;
    public int aiWeight = 100;

    public AbilityInfoStat()
    {

    }
    public AbilityInfoStat(int abilityID)
        :this(abilityID, 1)
    {
        
    }

    public AbilityInfoStat(int abilityID, int abilityLevel)
    {
        ability = abilityID;
        level = abilityLevel;
    }

    public BaseAbility Ability
    {
        get
        {
            return DatabaseLoader.Abilities.GetAsset(ability);
        }
    }

    /// <summary>
    /// Looks the same integer id up in the ActiveStatuses database instead of Abilities, so here
    /// the id is read as a status id.
    /// </summary>
    public ActiveStatus Status
    {
        get
        {
            return DatabaseLoader.ActiveStatuses.GetAsset(ability);
        }
    }

    private BaseAbility BaseAbilityAsset
    {
        get
        {
            return DatabaseLoader.Abilities.GetAsset(ability);
        }
    }

    /// <summary>
    /// The level only moves upward. With level 3 and 5 levels available, Upgrade(4) sets 4, while
    /// Upgrade(2) or Upgrade(6) leaves it at 3.
    /// </summary>
    public void Upgrade(int upgradeLevel)
    {
        if (upgradeLevel > level && upgradeLevel <= BaseAbilityAsset.GetLevels())
        {
            level = upgradeLevel;
        }
    }
}
