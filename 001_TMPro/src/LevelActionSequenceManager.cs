/*
 * Per-level registry of action objects, base actions and auto triggers, plus an editor-facing list
 * of action sequences. Init must run before Activate, which initialises the action objects Init
 * collected and scans the scene for the auto triggers and base actions that later ID lookups
 * search. Sequences live in actionSequences with a parallel names array that UpdateNames rebuilds
 * after each add or removal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class LevelActionSequenceManager : BaseLevelManager
{
    public override void Init()
    {
        actionObjects = GetActionObjects<ActionBaseObject>();
    }

    public override void Activate()
    {
        // DoAutoTriggers and the lookups by ID read these arrays, so they need Activate to have
        // run first.
        autoTriggers = FindObjectsOfType<ActionAutoTrigger>();

        levelActions = FindObjectsOfType<BaseAction>();

        for( var i = 0; i < actionObjects.Length; i++ )
        {
            actionObjects[i].Init();
        }
    }

    /// <summary>
    /// Every auto trigger is tried even after one has fired; the result is true if any fired.
    /// </summary>
    public bool DoAutoTriggers()
    {        
        bool hasTriggered = false;

        for( var i = 0; i < autoTriggers.Length; i++ )
        {
            if( autoTriggers[i].Trigger() )
            {
                hasTriggered = true;
            }
        }

        return hasTriggered;
    }

    public override void Deactivate()
    {
        for( var i = 0; i < actionObjects.Length; i++ )
        {
            actionObjects[i].Deactivate();
        }
    }
    /// <summary>
    /// Returns the first non-null entry whose ID matches by FoMGUID.IsID, or null.
    /// </summary>
    private T GetObject<T>( int id, T[] list ) where T: IDObject
    {
        for( var i = 0; i < list.Length; i++ )
        {
            if( list[i] != null && FoMGUID.IsID( list[i].ID, id ) )
            {
                return list[i];
            }
        }
        return null;
    }

    public T[] GetActionObjects<T>() where T : ActionBaseObject
    {
        return FindObjectsOfType<T>();
    }

    /// <summary>
    /// Compares IDs with plain equality, unlike GetObject, and also requires the type to match.
    /// </summary>
    public T GetActionObject<T>( int id ) where T : ActionBaseObject
    {
        for( var i = 0; i < actionObjects.Length; i++ )
        {
            if( actionObjects[i] is T && actionObjects[i].ID == id )
            {
                return actionObjects[i] as T;
            }
        }
        return null;
    }

    public List<T> GetActionObjectsOfType<T>() where T : ActionBaseObject
    {
        List<T> objects = new List<T>();

        for( var i = 0; i < actionObjects.Length; i++ )
        {
            if( actionObjects[i] is T )
            {
                objects.Add( actionObjects[i] as T );
            }
        }

        return objects;
    }

    public ActionEventTrigger GetEventTrigger( int id )
    {
        return eventTriggers.Find( x => FoMGUID.IsID( id, x.ID ) );
    }

    public BaseAction GetBaseAction( int id )
    {
        return GetObject( id, levelActions );
    }

    public ActionSavepointObject GetSavePoint( int savepointID )
    {
        return GetActionObject<ActionSavepointObject>( savepointID );
    }

    /// <summary>
    /// Returns the last index of actionSequences after registration and refreshes the names array.
    /// </summary>
    public int AddNewSequence()
    {
        ActionSequence sequence = ScriptableObject.CreateInstance<ActionSequence>();
        sequence.name = "NewActionSequence";

        FoMUtility.RegisterIDObject( sequence, actionSequences, true, true );
        UpdateNames();

        return actionSequences.Count-1;
    }
    
    public void RemoveActionSequence( int index )
    {
        if( index < 0 || index >= actionSequences.Count )
        {
            return;
        }

        actionSequences.RemoveAt( index );
        UpdateNames();
    }

    public void UpdateNames()
    {
        actionSequenceNames = new string[actionSequences.Count];

        for( var i = 0; i < actionSequences.Count; i++ )
        {
            actionSequenceNames[i] = actionSequences[i].name;
        }
    }

    /// <summary>
    /// The argument is compared with each sequence's id field rather than used as a list index;
    /// nothing happens when no sequence matches.
    /// </summary>
    public void ActivateActionSequence( int index )
    {
        ActionSequence sequence = actionSequences.Find( x => x.id == index );

        if( sequence )
        {
            GameManager.ActionManager.ActivateActionSequence( sequence );
        }
    }

    /// <summary>
    /// True if any one listed action can activate; an empty list gives false.
    /// </summary>
    public bool CanActivateActions( List<int> actions )
    {
        for( var i = 0; i < actions.Count; i++ )
        {
            if( CanActivateAction( actions[i] ) )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// IDs with no matching action count as not activatable.
    /// </summary>
    public bool CanActivateAction( int id )
    {
        BaseAction activator = GetObject( id, levelActions );
        return activator && activator.CanActivate();
    }

    public BaseAction GetActivator( int activatorID )
    {
        return GetObject( activatorID, levelActions );
    }

    /// <summary>
    /// Unresolved IDs are skipped, so the result can be shorter than the input.
    /// </summary>
    public List<BaseAction> GetActivators( List<int> actions )
    {
        List<BaseAction> activators = new List<BaseAction>();

        for( var i = 0; i < actions.Count; i++ )
        {
            BaseAction action = GetActivator( actions[i] );
            if( action )
            {
                activators.Add( action );
            }
        }

        return activators;
    }

    public void StateUpdate()
    {
    }

    public List<ActionSequence> actionSequences = new List<ActionSequence>();
    public string[] actionSequenceNames = new string[0];
    public List<ActionEventTrigger> eventTriggers = new List<ActionEventTrigger>();

    private ActionBaseObject[] actionObjects;
    private BaseAction[] levelActions;
    private ActionAutoTrigger[] autoTriggers;
}
