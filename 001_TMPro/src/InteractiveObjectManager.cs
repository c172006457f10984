/*
 * Stores the saved state of interactive objects, keyed by level ID and then object ID. InitLoad
 * rebuilds the table from the current save, and RegisterStateChange updates or adds entries at
 * runtime. The Request overloads read entries for the current or a given level, and Save flattens
 * every level back into one array. Missing entries read as -1 or null, so callers can tell an
 * object with no saved state from one with a stored value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InteractiveObjectManager : BaseGameManager
{
    public Dictionary<int, Dictionary<int, ObjectStateInfo>> interactiveObjectsDictionary = new Dictionary<int, Dictionary<int, ObjectStateInfo>>();

    public void RegisterStateChange(ObjectStateInfo newState)
    {
        // An existing entry is updated field by field, so the stored object stays the same
        // instance and earlier references see the new values. m_states and m_hashTable are
        // assigned as references.
        ObjectStateInfo currentState = GetStateInfo(newState.m_levelID, newState.m_objectID);
        if (currentState != null)
        {
            currentState.m_state = newState.m_state;
            currentState.m_states = newState.m_states;
            currentState.m_enabled = newState.m_enabled;
            currentState.m_hashTable = newState.m_hashTable;
        }
        else
        {
            AddStateInfo(newState);
        }
    }


    public ObjectStatesSave Save()
    {
        List<ObjectStateSave> objectStates = new List<ObjectStateSave>();
        foreach(KeyValuePair<int, Dictionary<int, ObjectStateInfo>> levelObjectsStates in interactiveObjectsDictionary)
        {
            foreach (KeyValuePair<int, ObjectStateInfo> states in levelObjectsStates.Value)
            {
                // Order follows dictionary enumeration, so the saved array has no defined level or
                // object order.
                objectStates.Add(new ObjectStateSave(states.Value));
            }
        }

        ObjectStatesSave save = new ObjectStatesSave(objectStates.ToArray());

        return save;
    }

    public override void InitLoad ()
    {
        base.InitLoad ();
        Init(GameManager.SaveGame.CurrentSave.ObjectStatesSave);
    }

    void Init(ObjectStatesSave save)
    {
        // A fresh dictionary replaces the old one, so loading discards runtime changes; a null or
        // empty save leaves it empty.
        interactiveObjectsDictionary = new Dictionary<int, Dictionary<int, ObjectStateInfo>>();
        if(save != null && save.HasContent)
        {
            for(int i=0; i<save.ObjectStateSaves.Length; ++i)
            {
                AddStateInfo(new ObjectStateInfo(save.ObjectStateSaves[i]));
            }
        }
    }

    public int RequestObjectState(SaveStateObject saveObject)
    {
        return RequestObjectState(saveObject.ID);
    }

    public int RequestObjectState(int objectID)
    {
       return RequestObjectState(GameManager.LevelManager.CurrentLevelID, objectID);
    }

    public int RequestObjectState(int levelID, int objectID)
    {
        ObjectStateInfo state = GetStateInfo(levelID, objectID);
        if(state != null)
        {
            return state.m_state;
        }

        // -1 marks an object with no stored state.
        return (-1);
    }

    public int[] RequestObjectStates(int objectID)
    {
        return RequestObjectStates(GameManager.LevelManager.CurrentLevelID, objectID);
    }

    public int[] RequestObjectStates(int levelID, int objectID)
    {
        ObjectStateInfo state = GetStateInfo(levelID, objectID);
        if (state != null)
        {
            return state.m_states;
        }

        return null;
    }

    public bool? RequestObjectActivation(SaveStateObject saveObject)
    {
        return RequestObjectActivation(saveObject.ID);
    }

    public bool? RequestObjectActivation(int objectID)
    {
        return RequestObjectActivation(GameManager.LevelManager.CurrentLevelID, objectID);
    }

    public bool? RequestObjectActivation(int levelID, int objectID)
    {
        ObjectStateInfo state = GetStateInfo(levelID, objectID);
        if (state != null)
        {
            // Nullable: null means no entry, which keeps it distinct from a stored false.
            return state.m_enabled;
        }

        return null;
    }

    public Hashtable RequestObjectHash(SaveStateObject saveObject)
    {
        return RequestObjectHash(saveObject.ID);
    }

    public Hashtable RequestObjectHash(int objectID)
    {
        return RequestObjectHash(GameManager.LevelManager.CurrentLevelID, objectID);
    }

    public Hashtable RequestObjectHash(int levelID, int objectID)
    {
        ObjectStateInfo state = GetStateInfo(levelID, objectID);
        if (state != null)
        {
            return state.m_hashTable;
        }

        return null;
    }

    private ObjectStateInfo GetStateInfo(int levelID, int objectID)
    {
        // Returns null when either the level or the object has no entry.
        if (interactiveObjectsDictionary.ContainsKey(levelID))
        {
            Dictionary<int, ObjectStateInfo> levelDictionary = interactiveObjectsDictionary[levelID];
            if(levelDictionary.ContainsKey(objectID))
            {
                return levelDictionary[objectID];
            }
        }

        return null;
    }

    private void AddStateInfo(ObjectStateInfo newState)
    {
        if (!interactiveObjectsDictionary.ContainsKey(newState.m_levelID))
        {
            Dictionary<int, ObjectStateInfo> levelObjectsStates = new Dictionary<int, ObjectStateInfo>();
            interactiveObjectsDictionary.Add(newState.m_levelID, levelObjectsStates);
        }

        // Duplicates are ignored: an object ID already present keeps its first entry, so during
        // Init a later save record for the same IDs is dropped.
        if (!interactiveObjectsDictionary[newState.m_levelID].ContainsKey(newState.m_objectID))
        {
            interactiveObjectsDictionary[newState.m_levelID].Add(newState.m_objectID, newState);
        }
    }

    public override void Reset()
    {
        base.Reset ();
        // Clears the table without reloading; InitLoad is what refills it.
        interactiveObjectsDictionary.Clear();
    }
}
