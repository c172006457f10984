/*
 * Serializable plant asset that groups visuals, growth data, upgrade options and mutation
 * settings, each behind a read-only property. The fruit is not stored directly but looked up by
 * ID.
 */
using UnityEngine;

[System.Serializable]
public class SpudPlant : BaseAsset
{
    [SerializeField]
    private SpudPlantVisuals m_visuals;

    [SerializeField]
    private SpudPlantData m_data;

    [SerializeField]
    private SpudPlantUpgradeInfo m_upgrade;

    [SerializeField]
    private SpudPlantMutation m_mutation;

    /// <summary>
    /// Queries the fruit database on every call using the fruit ID in m_data.
    /// </summary>
    public SpudFruit GetFruit()
    {
        return DatabaseLoader.SpudFruits.GetAsset(m_data.m_spudFruitID);
    }

    public SpudPlantVisuals Visuals
    {
        get
        {
            return m_visuals;
        }
    }

    public SpudPlantData Data
    {
        get
        {
            return m_data;
        }
    }

    public SpudPlantUpgradeInfo Upgrade
    {
        get
        {
            return m_upgrade;
        }
    }

    public SpudPlantMutation Mutation
    {
        get
        {
            return m_mutation;
        }
    }
}
