/*
 * Database record for a level scene. Editor-side setters turn scene objects (event triggers, state
 * objects, connectors and ghost spawners) into serializable id and name arrays. Lookups map
 * between those ids, array indices and display names. Port and node name lists are cached lazily
 * in fields that are built on first use. The build index and IsInBuild come from global level
 * settings, and the first override whose requirement is met sends the index to another level.
 */
using UnityEngine;
using System.Collections.Generic;

// Class representing a level to load
// The Level group allows us to load all assets associated with a given level.
[System.Serializable]
public class LevelInfo : DatabaseLevel
{
	/// <summary>
	/// Class containing information about an port on the level.
	/// Name is used in the editor, ID is used in te code.
	/// </summary>
	[System.Serializable]
	public class PortInfo
	{
		public int id;
		public string name;
	
		public PortInfo(int id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}

	/// <summary>
	/// Class containing information about an event trigger in the level.
	/// Name is used in the editor, ID is used in te code.
	/// </summary>
	[System.Serializable]
	public class EventTriggerInfo
	{
		public int id;
		public string name;
	
		public EventTriggerInfo(int id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}

	/// <summary>
	/// Class containing information about an state object in the level.
	/// Name is used in the editor, ID is used in te code.
	/// </summary>
	[System.Serializable]
	public class StateObjectInfo : Info
	{
		public Info[] states = null;
	
		/// <summary>
		/// States are copied in actionStates order, so an index here matches the state's position
		/// on the scene object.
		/// </summary>
		public StateObjectInfo(ActionStateObject stateObject) : 
			base(stateObject.Name, stateObject.objectID)
		{
			states = new Info[stateObject.actionStates.Count];
			for (int i=0; i<stateObject.actionStates.Count; ++i)
			{
				states[i] = new Info(stateObject.actionStates[i].Name, stateObject.actionStates[i].ID);
			}
		}

		/// <summary>
		/// An out-of-range index or a missing states array gives -1.
		/// </summary>
		public int GetStateID(int index)
		{
			if (states != null && index >= 0 && index < states.Length)
				return states[index].id;
			return -1;
		}

		public string[] GetStatesNameList()
		{
			string[] list = new string[states.Length];
			for (int i=0; i<states.Length; ++i)
			{
				list[i] = states[i].name;
			}
			return list;
		}

		/// <summary>
		/// Returns the first position whose id matches, or -1 when none matches or there are no
		/// states.
		/// </summary>
		public int GetStateIndex(int id)
		{
			if (states != null && states.Length > 0)
			{
				for (int i = 0; i < states.Length; ++i)
				{
					if (states[i].id == id)
						return i;
				}
			}
			return -1;
		}
	}

	[System.Serializable]
	public class Info
	{
		public string name;
		public int id;

		public Info(string name, int id)
		{
			this.name = name;
			this.id = id;
		}
	}
	

	/// <summary>
	/// Pairs a requirement with a replacement level ID that GetLevelIndex uses.
	/// </summary>
	[System.Serializable]
	public class LoadOverride
	{
		[SerializeField]
		public ActionRequirement requirement = new ActionRequirement();
		[SerializeField]
		public BaseLevel.LevelID levelOverride = new BaseLevel.LevelID();
	}

	public StateObjectInfo[] stateObjects = null;
	public EventTriggerInfo[] eventTriggers = null;
	public PortInfo[] ports = null;
	public int[] m_ghostSpawners = null;
	
	/// <summary>
	/// Not serialized, so after loading these caches start null and their getters rebuild them.
	/// </summary>
	[System.NonSerialized]
	public string[] stringPortList = null;
	[System.NonSerialized]
	public int[] idPortList = null;
	
	public int defaultMusicID = -1;
	public int defaultAmbientID = -1;
	public int defaultBattleID = -1;
	public bool m_blendBattleMusic = true;
	public int m_zoneID = 0;
	public bool dontSaveCheckPoint = false;

	[SerializeField]
	public int[] nodeList = null;
	public string[] stringNodeList = null;

	public bool m_largeScene = false;

	[SerializeField]
	public ArenaConnection arena = new ArenaConnection(true);

	[SerializeField]
	public List<LoadOverride> levelOverrides = new List<LoadOverride>();

	/// <summary>
	/// Looked up from the zone database on every access.
	/// </summary>
	public DatabaseZone Zone { get { return DatabaseLoader.Zones.GetAsset(m_zoneID); } }

	public void SetEventTriggers(List<ActionEventTrigger> eventTriggersList)
	{
		eventTriggers = new EventTriggerInfo[eventTriggersList.Count];
		
		for (int i=0; i<eventTriggersList.Count; ++i)
		{
			eventTriggers[i] = new EventTriggerInfo(eventTriggersList[i].objectID, eventTriggersList[i].Name);
		}
	}
	
	public void SetStateObjects(List<ActionStateObject> stateObjectsList)
	{
		stateObjects = new StateObjectInfo[stateObjectsList.Count];
		
		for (int i=0; i<stateObjectsList.Count; ++i)
		{
			stateObjects[i] = new StateObjectInfo(stateObjectsList[i]);
		}
	}
	
	/// <summary>
	/// Copies connector ports in list order and names blank ones after their port, e.g. port 2 with
	/// no name gives PortInfo(2, "Port 2"). It then rebuilds both caches so they match the new
	/// array.
	/// </summary>
	public void SetPorts(List<BaseLevelConnector> connectors)
	{
		ports = new PortInfo[connectors.Count];
		for (int i = 0; i < connectors.Count; ++i)
		{
			string name = connectors[i].portName;
			if (string.IsNullOrEmpty(name))
				name = "Port " + connectors[i].connectionPort;
			ports[i] = new PortInfo(connectors[i].connectionPort, name);
		}

		UpdateIdPortList();
		UpdateStringPortList();
	}

	/// <summary>
	/// Stores only each spawner's ID, in array order.
	/// </summary>
	public void SetSpawners(GhostSpawner[] spawners)
	{
		m_ghostSpawners = new int[spawners.Length];
		for (int i = 0; i < spawners.Length; ++i)
			m_ghostSpawners[i] = spawners[i].ID;
	}

	/// <summary>
	/// Built only when null, so SetPorts is what refreshes it after the ports change.
	/// </summary>
	public string[] GetStringPortList()
	{
		if (stringPortList == null)
			UpdateStringPortList();
		return stringPortList;
	}

	public int[] GetIdPortList()
	{
		if (idPortList == null)
			UpdateIdPortList();
		return idPortList;
	}

	/// <summary>
	/// Both cache arrays line up index for index with ports.
	/// </summary>
	private void UpdateIdPortList()
	{
		idPortList = new int[ports.Length];
		for (int i = 0; i < ports.Length; ++i)
			idPortList[i] = ports[i].id;
	}

	private void UpdateStringPortList()
	{
		stringPortList = new string[ports.Length];
		for (int i = 0; i < ports.Length; ++i)
			stringPortList[i] = ports[i].name;
	}

	/// <summary>
	/// These count helpers treat a null array as zero.
	/// </summary>
	public int PortCount
	{
		get { return ports != null ? ports.Length : 0; }
	}

	public int StateObjectsCount
	{
		get { return stateObjects != null ? stateObjects.Length : 0; }
	}

	public int TriggerCount
	{
		get { return eventTriggers != null ? eventTriggers.Length : 0; }
	}

	public string[] GetStateObjectsNameList()
	{
		string[] list = new string[stateObjects.Length];
		for (int i=0; i<stateObjects.Length; ++i)
		{
			list[i] = stateObjects[i].name;
		}
		return list;
	}

	public string[] GetEventTriggersNameList()
	{
		string[] list = new string[eventTriggers.Length];
		for (int i=0; i<eventTriggers.Length; ++i)
		{
			list[i] = eventTriggers[i].name;
		}
		return list;
	}

	public int GetStateObjectIndex(int id)
	{
		if (stateObjects != null)
		{
			for (int i=0; i<stateObjects.Length; ++i)
			{
				if (stateObjects[i].id == id)
					return i;
			}
		}
		return -1;
	}

	public int GetTriggerIndex(int id)
	{
		if (eventTriggers != null)
		{
			for (int i=0; i<eventTriggers.Length; ++i)
			{
				if (eventTriggers[i].id == id)
					return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// An out-of-range index gives 0 here, not the -1 that GetStateID returns.
	/// </summary>
	public int GetTriggerID(int index)
	{
		if (eventTriggers != null && index >= 0 && index < eventTriggers.Length)
		{
			return eventTriggers[index].id;
		}
		return 0;
	}

	public int GetStateObjectID(int index)
	{
		if (stateObjects != null && index >= 0 && index < stateObjects.Length)
		{
			return stateObjects[index].id;
		}
		return 0;
	}

	/// <summary>
	/// Matches through FoMGUID.IsID rather than plain equality, unlike GetStateObjectIndex, and
	/// returns null when nothing matches.
	/// </summary>
	public StateObjectInfo GetStateObject(int id)
	{
		if (stateObjects != null && stateObjects.Length > 0)
		{
			for (int i=0; i<stateObjects.Length; ++i)
			{
				if (FoMGUID.IsID(stateObjects[i].id, id))
					return stateObjects[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Overrides are tried in order. The first met requirement hands off to the override level's
	/// own GetLevelIndex, which applies that level's overrides in turn. When none is met, the index
	/// comes from global settings by this record's ID.
	/// </summary>
	public int GetLevelIndex() 
	{
		if (levelOverrides.Count > 0)
		{
			for (int i = 0; i < levelOverrides.Count; ++i)
			{
				if (levelOverrides[i].requirement.IsRequirementMet())
				{
					LevelInfo level = DatabaseLoader.Levels.GetAsset(levelOverrides[i].levelOverride.level);
					return level.GetLevelIndex();
				}
			}
		}
		return DatabaseLoader.GlobalSettings.LevelSettings.GetLevelIndex(ID);
	}

	public string[] GetStringNodeList()
	{
		if (stringNodeList == null)
			UpdateStringNodeList();
		return stringNodeList;
	}
	
	/// <summary>
	/// Labels each node id, e.g. nodeList {4, 7} gives "Node 4" and "Node 7".
	/// </summary>
	private void UpdateStringNodeList()
	{
		stringNodeList = new string[nodeList.Length];
		for (int i = 0; i < nodeList.Length; ++i)
			stringNodeList[i] = "Node " + nodeList[i];
	}

	/// <summary>
	/// Number of nodes, or zero when the list is null.
	/// </summary>
	public int Node { get { return nodeList != null ? nodeList.Length : 0; } }

	public bool IsInBuild
	{
		get
		{
			return DatabaseLoader.GlobalSettings.LevelSettings.LevelExists(ID);
		}
	}

	/// <summary>
	/// Builds the scene path from the file name, e.g. FileName "Forest" gives
	/// "Assets/Scenes/Levels/Forest.unity".
	/// </summary>
	public override string GetPath()
	{
        return "Assets/Scenes/Levels/" + this.FileName + ".unity";
	}
}
