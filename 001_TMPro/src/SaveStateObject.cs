/*
 * Base for scene objects whose state persists through GameManager.InteractiveObjectManager. Awake,
 * Start and OnDestroy forward to virtual Child hooks, so subclasses extend them by overriding.
 * SaveState collects the overridable getters into an ObjectStateInfo tagged with the current level
 * and the object's ID, then registers it. The GetSaved helpers read values back by that same ID.
 * ObjectStateInfo can also be rebuilt from an ObjectStateSave.
 */
using UnityEngine;
using System.Collections;

public abstract class SaveStateObject : IDObject 
{
	public bool saveState = true;
	
	private void Awake()
	{
		AwakeChild();
	}
	
	protected virtual void AwakeChild()
	{	
	}
	
	private void Start()
	{
		StartChild();
	}
	
	protected virtual void StartChild()
	{	
	}
	
	private void OnDestroy()
	{
		OnDestroyChild();
	}
	
	protected virtual void OnDestroyChild()
	{	
	}

	public virtual void LoadState()
	{
	}
	
	protected int GetSavedState()
	{
		return GameManager.InteractiveObjectManager.RequestObjectState( ID );
	}
	
	protected bool? GetSavedActivation()
	{
		return GameManager.InteractiveObjectManager.RequestObjectActivation( ID );
	}
	
	protected Hashtable GetSavedHash()
	{
		return GameManager.InteractiveObjectManager.RequestObjectHash( ID );
	}
	
	protected int[] GetSavedStates()
	{
		return GameManager.InteractiveObjectManager.RequestObjectStates( ID );
	}
	
	/// <summary>
	/// When saveState is off, nothing is registered and the method returns false. Unless a subclass
	/// overrides them, the getters record state -1, enabled true, and a null hash and state array.
	/// </summary>
	protected virtual bool SaveState()
	{
		if( saveState )
		{
			ObjectStateInfo stateInfo = new ObjectStateInfo();
			stateInfo.m_levelID = GameManager.LevelManager.CurrentLevelID;
			stateInfo.m_objectID = ID;
			stateInfo.m_state = GetState();
			stateInfo.m_enabled = GetEnabled();
			stateInfo.m_hashTable = GetHash();
			stateInfo.m_states = GetStates();
			GameManager.InteractiveObjectManager.RegisterStateChange( stateInfo );
			return true;
		}
		return false;
	}
	
	protected virtual int GetState()
	{
		return -1;
	}
	
	protected virtual bool GetEnabled()
	{
		return true;
	}
	
	protected virtual Hashtable GetHash()
	{
		return null;
	}
	
	protected virtual int[] GetStates()
	{
		return null;
	}
}

/// <summary>
/// Plain record of one object's saved state, keyed by level ID and object ID.
/// </summary>
public class ObjectStateInfo
{
	public int m_levelID = 0;
	public int m_objectID = 0;
	public int m_state = 0;
	public int[] m_states = null;
	public bool m_enabled = false;
	public Hashtable m_hashTable = null;
	
	public ObjectStateInfo()
	{
	}
	
	/// <summary>
	/// For loading game object state
	/// </summary>
	public ObjectStateInfo( ObjectStateSave newState )
	{
		m_levelID = newState.LevelID;
		m_objectID = newState.ObjectID;
		m_enabled = newState.Enabled;
		m_state = newState.State;
		m_states = newState.States;
		m_hashTable = newState.HashTable;
	}
}
