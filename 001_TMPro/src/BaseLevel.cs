/*
 * Base for level roots. In Awake it finds the camera and light managers and every BaseLevelManager
 * among its children, then passes each lifecycle call to that manager array in array order. Init
 * must follow Awake, because the array is filled there, and it loads every manager before
 * initializing any. Nested LevelID names a level or arena by type and index, compares by value
 * through == and !=, and resolves its database entry and build index.
 */
using UnityEngine;

// Base level to add settings common to all levels.
// Such as music, ambient, etc
public abstract class BaseLevel : MonoBehaviour 
{
	[System.Serializable]
	public class LevelID
	{
		public enum LevelType
		{
			Level = 0,
			Arena,
		}

		public LevelType type = LevelType.Level;
		public int level = 0;

		public LevelID() 
		{
		}

		public LevelID(LevelType type)
		{
			this.type = type;
		}

		public LevelID(LevelType type, int level)
		{
			this.type = type;
			this.level = level;
		}

		/// <summary>
		/// A saved game always maps to a regular Level, never an Arena; only the level number comes
		/// from the save.
		/// </summary>
		public LevelID(LevelSave levelSave)
		{
			type = LevelType.Level;
			level = levelSave.Level;
		}
	
		public LevelInfo DatabaseLevel
		{
			get { return DatabaseLoader.Levels.GetAsset(level); }
		}

		public ArenaInfo DatabaseArena
		{
			get { return DatabaseLoader.Arenas.GetAsset(level); }
		}

		/// <summary>
		/// The reference check covers two nulls or the same instance, and the object casts below
		/// test for null without calling this operator again. Otherwise two IDs match when both
		/// type and level match, e.g. (Level, 3) equals a separate (Level, 3).
		/// </summary>
		public static bool operator ==(LevelID p1, LevelID p2)
		{
			if (System.Object.ReferenceEquals(p1, p2))
				return true;
			
			if ((object)p1 == null || (object)p2 == null)
				return false;
			
			return p1.level == p2.level && p1.type == p2.type;
		}
		
		public static bool operator !=(LevelID p1, LevelID p2)
		{
			if (System.Object.ReferenceEquals(p1, p2))
				return false;
			
			if ((object)p1 == null || (object)p2 == null)
				return true;
			
			return p1.level != p2.level || p1.type != p2.type;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Resolves the database entry for the ID's type and asks it for its index; -1 means the
		/// entry reports it is not in the build, e.g. an Arena whose IsInBuild is false.
		/// </summary>
		public int GetBuildIndex()
		{
			if (type == LevelType.Level && DatabaseLevel.IsInBuild)
				return DatabaseLevel.GetLevelIndex();
			else if (type == LevelType.Arena && DatabaseArena.IsInBuild)
				return DatabaseArena.GetArenaIndex();

			return -1;
		}
	}

	// Fields to set in the editor
	[SerializeField]
	public LevelID info;

	LevelCameraManager m_cameraManager = null;
	LevelLightManager m_levelLights = null;
	BaseLevelManager[] m_levelManagers = null;
	
	bool m_initialized = false;

	public LevelCameraManager LevelCameras { get { return m_cameraManager; } }
	public LevelLightManager LevelLights { get { return m_levelLights; } }
	public bool Initialized { get { return m_initialized; } }


	protected virtual void Awake()
	{
		m_cameraManager = GetComponentInChildren<LevelCameraManager>();
		m_levelLights = GetComponentInChildren<LevelLightManager>();

		m_levelManagers = GetComponentsInChildren<BaseLevelManager>();
	}

	protected virtual void Start()
	{

	}

	/// <summary>
	/// Two passes, so every manager's Load has run before any manager's Init; Initialized turns
	/// true only after both passes.
	/// </summary>
	public virtual void Init()
	{
		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].Load();

		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].Init();

		m_initialized = true;
	}

	public virtual void Activate()
	{
		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].Activate();
	}

	public virtual void Deactivate()
	{
		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].Deactivate();
	}

	public virtual void Pause(PauseManager.PauseLevel level)
	{
		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].Pause(level);
	}

	public void DebugPauseGUI()
	{
		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].DebugPauseGUI();
	}

	public virtual void DeInit()
	{
		for (int i = 0; i < m_levelManagers.Length; ++i)
			m_levelManagers[i].DeInit();
	}

	[ContextMenu("Remove Component")]
	void Remove()
	{
	}
}
