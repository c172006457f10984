/*
 * Serializable spawn group data. It holds which critters to spawn, a level range, behaviour types,
 * a requirement and a 0–100 weight. GetGroup makes a weighted random choice among the usable
 * groups, and SetSpawned retires one-shot groups after use.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CritterGroup
{
    [SerializeField] ActionRequirement m_requirement;
    [SerializeField] CritterGroupSetting[] m_critterSettings;
    [SerializeField] bool m_oneShot;
    [SerializeField] bool m_orientToSpawner;

    [SerializeField, Range(0, 100)]
    private int m_spawnWeight = 100;

    public ActionRequirement Requirement
    {
        get { return m_requirement; }
    }

    public CritterGroupSetting[] CritterSettings
    {
        get { return m_critterSettings; }
    }

    public int SpawnWeight
    {
        get { return m_spawnWeight; }
    }

    [SerializeField, MinMaxRange( 1, 20 )]
    private MinMaxRange m_levelRange = new MinMaxRange( 5, 15 );

    /// <summary>
    /// Not serialized, so every group starts active again when loaded.
    /// </summary>
    private bool m_active = true;

    public int RandomLevel
    {
        get { return m_levelRange.RandomIntValue; }
    }

    public MinMaxRange LevelRange
    {
        get { return m_levelRange; }
    }

    public bool OneShot
    {
        get { return m_oneShot; }
    }

    public bool Active
    {
        get { return m_active; }
        set { m_active = value; }
    }

    public bool OrientToSpawner
    {
        get { return m_orientToSpawner; }
    }

    public RewardAction m_rewardOnDespawn;

    /// <summary>
    /// Usable only while active, with at least one critter setting and with its requirement met.
    /// </summary>
    public bool IsValid
    {
        get { return m_active && m_critterSettings.Length > 0 && m_requirement.IsRequirementMet(); }
    }

    /// <summary>
    /// Only one-shot groups are retired. Others stay valid for later spawns.
    /// </summary>
    public void SetSpawned()
    {
        if( m_oneShot )
        {
            m_active = false;
        }
    }

    public PatrolSettings m_patrolSettings;
    public CritterBehaviourType m_behaviourType = CritterBehaviourType.Wander;
    public CritterBehaviourType m_leaderBehaviourType = CritterBehaviourType.Wander;


    /// <summary>
    /// With several groups, it picks among valid ones by cumulative weight. Example: weights 30 and
    /// 70 give randomInt in 0–99. Values 0–30 pick the first because of &gt;=, and 31–99 pick the
    /// second. With no valid groups it returns null. If all valid weights are 0, it returns the
    /// first valid group.
    /// </summary>
    public static CritterGroup GetGroup( CritterGroup[] groups )
    {
        if( groups.Length > 1 )
        {
            List<CritterGroup> theValidGroups = new List<CritterGroup>();

            for( int critterIndex = 0; critterIndex < groups.Length; critterIndex++ )
            {
                if( groups[critterIndex].IsValid )
                {
                    theValidGroups.Add( groups[critterIndex] );
                }
            }

            int weightTotal = 0;

            for( int critterIndex = 0; critterIndex < theValidGroups.Count; critterIndex++ )
            {
                weightTotal += theValidGroups[critterIndex].SpawnWeight;
            }

            int randomInt = Random.Range( 0, weightTotal );
            int currentTotal = 0;

            for( int critterIndex = 0; critterIndex < theValidGroups.Count; critterIndex++ )
            {
                currentTotal += theValidGroups[critterIndex].SpawnWeight;

                if( currentTotal >= randomInt )
                {
                    return theValidGroups[critterIndex];
                }
            }

            if( theValidGroups.Count > 0 )
            {
                return theValidGroups[0];
            }
        }
        else if( groups.Length == 1 )
        {
            CritterGroup group = groups[0];

            // A single group with weight 0 always passes the roll. Otherwise the roll is 0–99, so
            // weight 100 always passes and weight 50 passes 51 times in 100. Validity is checked
            // after the roll.
            if( group.m_spawnWeight == 0 || Random.Range( 0, 100 ) <= group.m_spawnWeight )
            {
                if( group.IsValid )
                {
                    return group;
                }
            }
        }

        // Also reached with an empty array.
        return null;
    }
}

[System.Serializable]
public class CritterGroupSetting
{
    /// <summary>
    /// Id of the critter to spawn, picked from the "AI/Critters/" database list.
    /// </summary>
    [SerializeField, Database( "AI/Critters/" )]
    private int m_critterID;

    public int CritterID
    {
        get { return m_critterID; }
    }
}
