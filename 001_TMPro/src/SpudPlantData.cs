/*
 * Serializable growth and harvest settings for a plant: fruit ID and drop lists, grow cycles and
 * grow-time ranges, watering needs, uprooting and level. The fields are public, so the read-only
 * properties only mirror them and do not stop other code from writing. Unity's Range attributes
 * limit values in the inspector only.
 */
using UnityEngine;

[System.Serializable]
public class SpudPlantData
{
    [SerializeField]
    public bool m_infinite;

    [SerializeField]
    [Range(0, 100000)]
    public int m_maxAccumulatedHarvests;

    [SerializeField]
    public int m_spudFruitID;

    [SerializeField]
    public DropList m_fruitDrop;

    [SerializeField]
    public DropList m_uprootDrop;

    [SerializeField]
    public bool m_doesGrowFruits = true;

    [SerializeField]
    public bool m_harvestable = true;

    /// <summary>
    /// Defaults to exactly one cycle, with an inspector lower bound of 1.
    /// </summary>
    [SerializeField]
    [MinMaxRange(1,10000)]
    public MinMaxRange m_growCycles = new MinMaxRange(1, 1);

    /// <summary>
    /// Defaults to a range of 120 to 240, within inspector bounds of 0 to 10000.
    /// </summary>
    [SerializeField]
    [MinMaxRange(0, 10000)]
    public MinMaxRange m_plantGrowTime = new MinMaxRange(120.0f, 240.0f);

    /// <summary>
    /// The lower bound of 0.001 keeps the inspector value above zero.
    /// </summary>
    [SerializeField]
    [Range(0.001f, 100)]
    public float m_fruitScaleTime = 1.0f;

    [SerializeField]
    public bool m_canUproot = true;

    [SerializeField]
    public bool m_needsWater = true;

    /// <summary>
    /// Both ends lie between 0 and 1, defaulting to 0.8 and 0.9.
    /// </summary>
    [SerializeField]
    [MinMaxRange(0, 1)]
    public MinMaxRange m_waterSweetSpot = new MinMaxRange(0.8f, 0.9f);

    [SerializeField]
    public int m_level = 1;

    public bool DoesGrowFruits
    {
        get
        {
            return m_doesGrowFruits;
        }
    }


    public bool Harvestable
    {
        get
        {
            return m_harvestable;
        }
    }

    public bool Infinite
    {
        get
        {
            return m_infinite;
        }
    }

    public MinMaxRange GrowCycles
    {
        get
        {
            return m_growCycles;
        }
    }

    public int MaxAccumulatedHarvests
    {
        get
        {
            return m_maxAccumulatedHarvests;
        }
    }

    public MinMaxRange PlantGrowTime
    {
        get
        {
            return m_plantGrowTime;
        }
    }

    public float FruitScaleTime
    {
        get
        {
            return m_fruitScaleTime;
        }
    }

    public int SpudFruitID
    {
        get
        {
            return m_spudFruitID;
        }
    }

    public DropList FruitDrop
    {
        get
        {
            return m_fruitDrop;
        }
    }

    public DropList UprootDrop
    {
        get
        {
            return m_uprootDrop;
        }
    }

    public bool CanUproot
    {
        get
        {
            return m_canUproot;
        }
    }

    public bool NeedsWater
    {
        get
        {
            return m_needsWater;
        }
    }

    public MinMaxRange WaterSweetSpot
    {
        get
        {
            return m_waterSweetSpot;
        }
    }

    public int Level
    {
        get
        {
            return m_level;
        }
    }
}
