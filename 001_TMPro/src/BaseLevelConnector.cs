/*
 * Chooses where a connector leads and starts the switch. The first BlockState whose requirement is
 * met wins and runs its action activators instead of loading. Otherwise an advanced connector
 * takes the first valid entry in its list, and every connector falls back to its plain connection,
 * then to m_mainConnection. The chosen connection goes to GameManager.TriggerLevel along with a
 * local connection built from the current level's ID and this connector's port. LevelConnection
 * pairs a level ID with a destination port, and LevelSwitchInfo carries a from and to pair.
 */
using UnityEngine;
using System.Collections.Generic;

// Level connector. A class containing pointer to the next level
public class BaseLevelConnector : ActionBaseObject
{
	[System.Serializable]
	public class ConnectionRequirement
	{
		public LevelConnection connection = new LevelConnection();
		public ActionRequirement requirement = new ActionRequirement();

		/// <summary>
		/// Valid only when the target is an existing Level-type entry and the requirement is met.
		/// </summary>
		public bool IsValid()
		{
			return connection.IsValidID() && requirement.IsRequirementMet();
		}
	}

	// information about switching level to next. If simple level switching.
	[SerializeField]
	public LevelConnection connection;
	public List<ConnectionRequirement> connections = new List<ConnectionRequirement>();
	public ConnectionRequirement m_mainConnection;
	public int connectionPort = -1;
	public string portName = string.Empty;
	
	public bool advancedConnector = false;

	
	// Camera information. Only need to be filled in if advancedConnector is false
	// and using spawnNode to spawn the player.
	public LevelConnectorSpawnNode spawnNode = null;
	public BaseCamera areaCamera = null;
	public CameraSelection m_cameraSelection = new CameraSelection();

	bool m_manuallyActivated = false;

	public List<BlockState> m_blockStates = new List<BlockState>();

	[System.Serializable]
	public class BlockState
	{
		public bool m_doTeleport = false;
		public ActionRequirement m_requirement = new ActionRequirement();
		public List<int> m_actionsActivate = new List<int>();

		public void Activate()
		{
			GameManager.ActionManager.ActivateActivators(m_actionsActivate, null);
		}
	}

	protected override void AwakeChild()
	{
		base.AwakeChild();

		// Connectors that carry ActivateCurrentTrigger, except save points, are activated by hand,
		// so TriggerLoad ignores them and loading comes through ActivateChild instead.
		m_manuallyActivated = (GetComponent<ActivateCurrentTrigger>() != null) && !(this is SavePointLevelConnector);
		
		if (!spawnNode)
		{
			spawnNode = GetComponentInChildren<LevelConnectorSpawnNode>();
		}
	}

	/// <summary>
	/// A blank port name becomes a default, e.g. port 3 gives "Port 3" and renames the object
	/// "LevelConnector: Port 3"; an existing name is kept.
	/// </summary>
	public void SetPort(int port)
	{
		if (string.IsNullOrEmpty(portName))
		{
			portName = "Port "+port;
			UpdateName();
		}

		connectionPort = port;
	}

	public void UpdateName()
	{
		name = "LevelConnector: " + portName;
	}

	// used to tell the level how it was spawned in
	public virtual void SpawnedAt()
	{
	}

	protected override void ActivateChild()
	{
		TriggerConnection();
	}

	/// <summary>
	/// Any met block state makes this false even when a connection exists, which matches
	/// TriggerConnection running the block actions in that case.
	/// </summary>
	public override bool CanActivate()
	{
		BlockState blockState = GetBlockState();
		if (blockState == null)
		{
			if (GetLevelConnection() != null)
				return true;
		}

		return false;
	}

	public void TriggerLoad()
	{
		if (!m_manuallyActivated)
		{
			TriggerConnection();
		}
	}

	public void TriggerConnection()
	{
		BlockState blockState = GetBlockState();
		if (blockState != null)
		{
			blockState.Activate();
		}
		else
		{
			LevelConnection levelConnection = GetLevelConnection();
			if (levelConnection != null)
			{
				TriggerLoadChild(levelConnection);
			}
		}
	}

	protected virtual void TriggerLoadChild(LevelConnection connection)
	{
		GameManager.Instance.TriggerLevel(connection, GetLocalConnection(), false, true);
	}

	/// <summary>
	/// Block states are checked in list order, and the first with a met requirement is returned.
	/// </summary>
	BlockState GetBlockState()
	{
		for (int i=0; i<m_blockStates.Count; ++i)
		{
			if (m_blockStates[i].m_requirement.IsRequirementMet())
				return m_blockStates[i];
		}
		return null;
	}

	public void DoWarp(WarpPoint warp)
	{
		GameManager.WarpManager.UseWarppoint(warp, GetLocalConnection());
	}

	/// <summary>
	/// Advanced mode scans the list in order; if no entry is valid, or the mode is off, the main
	/// connection is used.
	/// </summary>
	protected virtual LevelConnection GetLevelConnection()
	{
		if (advancedConnector)
		{
			for (int i=0; i<connections.Count; ++i)
			{
				if (connections[i].IsValid())
					return connections[i].connection;
			}
		}

		return GetMainConnection();
	}

	/// <summary>
	/// The plain connection field takes priority; m_mainConnection is used only when that ID is not
	/// a valid level.
	/// </summary>
	protected LevelConnection GetMainConnection()
	{
		if (connection.IsValidID())
			return connection;
		
		if (m_mainConnection.IsValid())
			return m_mainConnection.connection;
		
		return null;
	}

	public bool IsValid()
	{
		return GetLevelConnection() != null;
	}

	/// <summary>
	/// An unset selection adopts areaCamera once, and later calls reuse it; with neither set, the
	/// current level's start camera is returned.
	/// </summary>
	public CameraSelection GetCamera()
	{
		if (!m_cameraSelection.m_camera && areaCamera)
			m_cameraSelection.m_camera = areaCamera;
			
		if (m_cameraSelection.m_camera)
			return m_cameraSelection;

		// default to the current level camera
		return GameManager.LevelManager.GetCurrentLevel().LevelCameras.GetStartCamera();
	}

	/// <summary>
	/// Built fresh on each call from the current level's ID and this connector's port, and passed
	/// on as the origin of a level switch or warp.
	/// </summary>
	protected LevelConnection GetLocalConnection()
	{
		BaseLevel.LevelID id = GameManager.LevelManager.GetCurrentLevel().info;
		return new LevelConnection(id, connectionPort);
	}
}

[System.Serializable]
public class LevelConnection
{
	public BaseLevel.LevelID info = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level);
	
	// The port to use when loading. -1 if we don't need to spawn in at a 
	// specific place
	public int connectToPort = -1;

	public LevelConnection()
	{
	}

	public LevelConnection(int sIndex)
	{
		info.level = sIndex;
	}
	
	/// <summary>
	/// Keeps the given LevelID instance itself, so later edits to that instance show through this
	/// connection.
	/// </summary>
	public LevelConnection(BaseLevel.LevelID levelD)
	{
		this.info = levelD;
	}

	public LevelConnection(BaseLevel.LevelID levelID, int connectionPort) : this(levelID)
    {
        this.connectToPort = connectionPort;
    }

	public LevelConnection(int levelID, int connectionPort) : this(levelID)
	{
		this.connectToPort = connectionPort;
	}

	/// <summary>
	/// Arena IDs never count as valid here, even when the arena exists.
	/// </summary>
	public bool IsValidID()
	{
		return info.type == BaseLevel.LevelID.LevelType.Level && DatabaseLoader.Levels.GetAsset(info.level) != null;
	}
}

// used to communicate level switch and spawn point at new level
public class LevelSwitchInfo
{
	LevelConnection m_from;
	LevelConnection m_to;
	
	public LevelSwitchInfo(LevelConnection from, LevelConnection to)
	{
		m_from = from;
		m_to = to;
	}
	
	public LevelConnection From { get { return m_from; } }
	public LevelConnection To { get { return m_to; } }
}
