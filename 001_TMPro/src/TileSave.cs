/*
 * Snapshots one SpudTile for saving. The water level is always stored; when a plant is present, so
 * are the plant's ID, harvest counts, growth state, grow timers, rotation and mutation flag. The
 * constructor reads everything once from the tile and its SpudPlantGrower, and the properties
 * return those stored values unchanged.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable]
[RuntimeSerializable]
public class TileSave : BaseSaveObject
{
    #region Fields

    /// <summary>
    /// Records the save's wall-clock time as DateTime ticks of 100 nanoseconds each, so one second
    /// is 10,000,000 ticks. It is set only when the tile has a plant.
    /// </summary>
    [SerializeField]
    [RuntimeSerializeField]
    private long m_currentTime;

    [SerializeField]
    [RuntimeSerializeField]
    private float m_currentPlantGrowTime;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_currentFruitGrowTime;

    [SerializeField]
    [RuntimeSerializeField]
    private float m_targetPlantTime;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_targetFruitTime;

    [SerializeField]
    [RuntimeSerializeField]
    private bool m_hasPlant;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_plantID;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_harvests;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_maxHarvests;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_accumulatedHarvests;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_rotation;
    [SerializeField]
    [RuntimeSerializeField]
    private SpudPlantGrower.PlantState m_state;
    [SerializeField]
    [RuntimeSerializeField]
    private bool m_hasMutated;

    [SerializeField]
    [RuntimeSerializeField]
    private float m_waterLevel;

    #endregion

    #region Constructors

    public TileSave() { }

    public TileSave(SpudTile tile)
        : base(true)
    {
        m_hasPlant = tile.HasPlant();

        // Without a plant, every plant field keeps its default: 0 for numbers, false for
        // HasMutated, the default PlantState, and a Time of 0.
        if (m_hasPlant)
        {
            // The grower is fetched only inside this branch, so tiles without a plant never call
            // GetGrower.
            SpudPlantGrower plant = tile.GetGrower();

            m_plantID = plant.GetPlant().ID;
            m_harvests = plant.GetHarvests();
            m_maxHarvests = plant.GetMaxHarvests();
            m_accumulatedHarvests = plant.GetAccumulatedHarvests();
            m_state = plant.GetState();

            // DateTime.Now is local time, so the stored ticks follow the machine's clock and time
            // zone rather than UTC.
            m_currentTime = DateTime.Now.Ticks;
            m_currentPlantGrowTime = plant.GetPlantGrowTime();
            m_currentFruitGrowTime = plant.GetFruitGrowTime();
            m_targetPlantTime = plant.GetTargetPlantTime();
            m_targetFruitTime = plant.GetTargetFruitTime();

            m_rotation = plant.GetRotation();

            m_hasMutated = plant.HasMutated();
        }

        // This sits outside the plant branch, so an empty tile still saves its water level.
        m_waterLevel = tile.GetWaterLevel();
    }

    #endregion

    #region Accessors

    /// <summary>
    /// Returns the raw tick count taken from DateTime.Now.Ticks. It is 0 for tiles saved without a
    /// plant.
    /// </summary>
    public long Time
    {
        get { return m_currentTime; }
    }

    public float CurrentPlantGrowTime
    {
        get { return m_currentPlantGrowTime; }
    }

    public float CurrentFruitGrowTime
    {
        get { return m_currentFruitGrowTime; }
    }

    public float TargetPlantTime
    {
        get { return m_targetPlantTime; }
    }

    public float TargetFruitTime
    {
        get { return m_targetFruitTime; }
    }

    public bool HasPlant
    {
        get { return m_hasPlant; }
    }

    public int PlantID
    {
        get { return m_plantID; }
    }

    public int Harvests
    {
        get { return m_harvests; }
    }

    public int MaxHarvests
    {
        get { return m_maxHarvests; }
    }

    public int AccumulatedHarvests
    {
        get { return m_accumulatedHarvests; }
    }

    public float Rotation
    {
        get { return m_rotation; }
    }

    public SpudPlantGrower.PlantState State
    {
        get { return m_state; }
    }

    public bool HasMutated
    {
        get { return m_hasMutated; }
    }

    public float WaterLevel
    {
        get { return m_waterLevel; }
    }

    #endregion
}
