/*
 * Saves one object's state within a level: the level and object IDs, an enabled flag, a single
 * state value, an array of states and a Hashtable, all copied from an ObjectStateInfo.
 */
using System.Collections;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[System.Serializable]
[RuntimeSerializable]
public class ObjectStateSave : BaseSaveObject
{
    #region Fields

    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private int m_levelID;
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private int m_objectID; 
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private bool m_enabled;
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private int m_state;
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private int[] m_states;
    [UnityEngine.SerializeField]
    [RuntimeSerializeField]
    private Hashtable m_hashTable;

    #endregion

    #region Constructors

    /// <summary>
    /// Left empty for the serializers. The reference fields stay null until data is read in.
    /// </summary>
    public ObjectStateSave() 
    {
    }

    public ObjectStateSave(ObjectStateInfo objectStateInfo)
        : base(true)
    {
        m_levelID = objectStateInfo.m_levelID;
        m_objectID = objectStateInfo.m_objectID;
        m_enabled = objectStateInfo.m_enabled;
        m_state = objectStateInfo.m_state;
        // m_hashTable and m_states take the references that objectStateInfo holds, not copies. The
        // save and the info therefore share the same Hashtable and array until serialization
        // writes them out.
        m_hashTable = objectStateInfo.m_hashTable;
        m_states = objectStateInfo.m_states;
    }

    #endregion

    #region Properties

    public int LevelID 
    { 
        get { return m_levelID; } 
    }
    public int ObjectID 
    {
        get { return m_objectID; } 
    }
    public bool Enabled 
    { 
        get { return m_enabled; } 
    }
    public int State 
    { 
        get { return m_state; } 
    }
    public int[] States 
    { 
        get { return m_states; } 
    }
    public Hashtable HashTable 
    { 
        get { return m_hashTable; } 
    }

    #endregion
}
