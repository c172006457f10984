/*
 * Holds a plant's upgrade candidates and rolls for one from the harvest count. GetUpgrade gives no
 * chance below UpgradeRange.MinInt and a chance that grows linearly above it. On success,
 * SelectUpgrade makes a weighted pick among upgrades whose requirements are met. SpudPlantUpgrade
 * is a plain entry with target plant ID, effect ID, weight, requirement and drop list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpudPlantUpgradeInfo
{
    public List<SpudPlantUpgrade> m_upgrades = new List<SpudPlantUpgrade>();

    [SerializeField]
    public MinMaxRange m_upgradeRange = new MinMaxRange(10.0f, 100.0f);

    public MinMaxRange UpgradeRange
    {
        get
        {
            return m_upgradeRange;
        }
    }

    /// <summary>
    /// Same test as CanUpgrade.
    /// </summary>
    public bool DoUpgrade()
    {
        return m_upgrades.Count > 0;
    }

    /// <summary>
    /// If MinInt is 10 and Range is 90, then 55 harvests give 45 / 90 = 0.5, compared with
    /// Random.value. Returns null when below the minimum, when the roll fails or when nothing
    /// qualifies.
    /// </summary>
    public SpudPlantUpgrade GetUpgrade(int harvests)
    {
        if (harvests >= UpgradeRange.MinInt)
        {
            int harvestDiff = harvests - UpgradeRange.MinInt;
            float chance = ((float)harvestDiff) / UpgradeRange.Range;
            if (chance >= Random.value)
            {
                return SelectUpgrade();
            }
        }
        return null;
    }

    /// <summary>
    /// Filters by requirement, then walks cumulative weights. With weights 100 and 50, the roll is
    /// 0..149: rolls 0..100 pick the first and 101..149 the second. With no qualifying upgrade, the
    /// loop is empty and null is returned.
    /// </summary>
    private SpudPlantUpgrade SelectUpgrade()
    {
        int totalWeight = 0;
        List<SpudPlantUpgrade> upgrades = new List<SpudPlantUpgrade>();

        for (int i = 0; i < m_upgrades.Count; i++)
        {
            if (m_upgrades[i].Requirement.IsRequirementMet() == true)
            {
                upgrades.Add(m_upgrades[i]);
                totalWeight += m_upgrades[i].Weight;
            }
        }

        int randomCondition = Random.Range(0, totalWeight);

        int prevWeight = 0;
        for (int i = 0; i < upgrades.Count; i++)
        {
            prevWeight += upgrades[i].Weight;
            if (randomCondition <= prevWeight)
            {
                return upgrades[i];
            }
        }

        return null;
    }

    public bool CanUpgrade()
    {
        return m_upgrades.Count > 0;
    }
}

[System.Serializable]
public class SpudPlantUpgrade
{
    [SerializeField]
    [DatabaseList("Harvesting/Plants/", false)]
    public int m_upgradeID;
    [SerializeField]
    [DatabaseList("Abilities/Effects/AbilityEffects/", false)]
    public int m_effectID;
    /// <summary>
    /// Relative share in SelectUpgrade's cumulative draw.
    /// </summary>
    [SerializeField]
    public int m_weight = 100;
    [SerializeField]
    public ActionRequirement m_requirement = new ActionRequirement();
    [SerializeField]
    public DropList m_upgradeDrop = new DropList();

    public int Weight
    {
        get
        {
            return m_weight;
        }
    }

    public ActionRequirement Requirement
    {
        get
        {
            return m_requirement;
        }
    }

    public int UpgradeID
    {
        get
        {
            return m_upgradeID;
        }
    }

    public int EffectID
    {
        get
        {
            return m_effectID;
        }
    }

    public DropList UpgradeDrop
    {
        get
        {
            return m_upgradeDrop;
        }
    }
}
