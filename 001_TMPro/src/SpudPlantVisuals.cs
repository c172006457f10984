/*
 * Serializable plant visuals: the prefab, a uniform scale limited to 0.1 to 100, a start size of 0
 * to 100 and a grow animation percentage of 1 to 100. Each is exposed through a read-only
 * property.
 */
using UnityEngine;

[System.Serializable]
public class SpudPlantVisuals
{
    [SerializeField]
    public SpudPlantPrefab m_prefab = new SpudPlantPrefab();

    [SerializeField]
    [Range(0.1f, 100.0f)]
    public float m_scale = 1.0f;

    [SerializeField]
    [Range(0, 100)]
    public int m_startSize = 100;

    [SerializeField]
    [Range(1, 100)]
    public int m_growAnimationPercentage = 100;

    public SpudPlantPrefab Prefab
    {
        get
        {
            return m_prefab;
        }
    }

    public float Scale
    {
        get
        {
            return m_scale;
        }
    }

    public int StartSize
    {
        get
        {
            return m_startSize;
        }
    }

    public int GrowAnimationPercentage
    {
        get
        {
            return m_growAnimationPercentage;
        }
    }
}
