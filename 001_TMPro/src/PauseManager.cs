/*
 * Tracks which objects ask for a pause and at what level, and applies the highest level requested.
 * PreInit builds one source list for each enum value except Non, so it must run before any other
 * call. RegisterPause moves a source into the list for its requested level, and Non removes it
 * from every list. UpdatePauseLevel then applies the highest level that has a source, through
 * SetPauseLevel, which forwards it to GameManager and raises m_onPause. A debug window lists the
 * sources at each level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PauseManager : BaseGameManager
{
	public delegate void PauseEvent(PauseManager.PauseLevel level);

	/// <summary>
	/// Declaration order is the priority: UpdatePauseLevel treats later values as stronger, and
	/// IsPaused counts anything after Non as paused.
	/// </summary>
	public enum PauseLevel
	{
		Non,
		Soft,
		Normal,
		Solid,
		Time,
		Cutscene,
		Never
	}

	private class PauseGroup
	{
		private PauseManager.PauseLevel m_level;

		private List<object> m_source;

		public PauseManager.PauseLevel Level
		{
			get
			{
				return this.m_level;
			}
		}

		public List<object> Sources
		{
			get
			{
				return this.m_source;
			}
		}

		public PauseGroup(PauseManager.PauseLevel level)
		{
			this.m_level = level;
			this.m_source = new List<object>();
		}

		public void AddPause(object source)
		{
			this.m_source.Add(source);
		}
	}

	private List<PauseManager.PauseGroup> m_pauses;

	private PauseManager.PauseLevel[] m_pauseLevels;

	private PauseManager.PauseLevel m_appliedPauseLevel;

	public event PauseManager.PauseEvent m_onPause;

	public PauseManager.PauseLevel CurrentPauseLevel
	{
		get
		{
			return this.m_appliedPauseLevel;
		}
	}

	private Rect debugWindow = new Rect(200f, 0f, 200f, 400f);

	private Vector2 m_scrollWindow;

	public override void PreInit()
	{
		base.PreInit();
		this.m_pauses = new List<PauseManager.PauseGroup>();
		this.m_pauseLevels = (PauseManager.PauseLevel[])Enum.GetValues(typeof(PauseManager.PauseLevel));
		// Starts at 1 to skip Non, which Enum.GetValues returns first as value 0, so Non never
		// gets a list.
		for (int i = 1; i < this.m_pauseLevels.Length; i++)
		{
			this.m_pauses.Add(new PauseManager.PauseGroup(this.m_pauseLevels[i]));
		}
	}

	public void RegisterPause(PauseManager.PauseLevel level, object source)
	{
		// Keeps each source in at most one list. A source in Soft asking for Normal is removed
		// from Soft and added to Normal. Asking for the same level twice adds nothing. Asking for
		// Non only removes.
		for (int i = 1; i < this.m_pauseLevels.Length; i++)
		{
			if (this.GetPauseList(this.m_pauseLevels[i]).Contains(source))
			{
				if (level != this.m_pauseLevels[i])
				{
					this.GetPauseList(this.m_pauseLevels[i]).Remove(source);
				}
			}
			else if (level == this.m_pauseLevels[i])
			{
				this.GetPauseList(level).Add(source);
			}
		}
		this.UpdatePauseLevel();
	}

	public void RegisterUnPause(object source)
	{
		this.RegisterPause(PauseManager.PauseLevel.Non, source);
	}

	private void UpdatePauseLevel()
	{
		// Scans from the strongest level down. With sources in both Soft and Time, Time is found
		// first and applied.
		for (int i = this.m_pauseLevels.Length - 1; i >= 1; i--)
		{
			if (this.GetPauseList(this.m_pauseLevels[i]).Count > 0)
			{
				// Calls SetPauseLevel only on a change, so GameManager and m_onPause hear only
				// about real transitions.
				if (this.m_appliedPauseLevel != this.m_pauseLevels[i])
				{
					this.SetPauseLevel(this.m_pauseLevels[i]);
				}
				return;
			}
		}
		if (this.m_appliedPauseLevel != PauseManager.PauseLevel.Non)
		{
			this.SetPauseLevel(PauseManager.PauseLevel.Non);
		}
	}

	private void SetPauseLevel(PauseManager.PauseLevel level)
	{
		this.m_appliedPauseLevel = level;
		GameManager.Instance.SetPause(level);
		if (this.m_onPause != null)
		{
			this.m_onPause(level);
		}
	}

	private void PauseGame(PauseManager.PauseLevel level)
	{
		GameManager.Instance.SetPause(level);
	}

	public bool IsPaused()
	{
		return this.m_appliedPauseLevel > PauseManager.PauseLevel.Non;
	}

	public override void Reset()
	{
		base.Reset();
		for (int i = 0; i < this.m_pauses.Count; i++)
		{
			this.m_pauses[i].Sources.Clear();
		}
		// Sets the level directly and does not notify GameManager or m_onPause.
		this.m_appliedPauseLevel = PauseManager.PauseLevel.Non;
	}

	private List<object> GetPauseList(PauseManager.PauseLevel pauseLevel)
	{
		for (int i = 0; i < this.m_pauses.Count; i++)
		{
			if (this.m_pauses[i].Level == pauseLevel)
			{
				return this.m_pauses[i].Sources;
			}
		}
		// Returns null only for Non, which has no group. The callers' loops start at index 1, so
		// they never ask for it.
		return null;
	}

	public void OnDebugGUI()
	{
		// Stores the returned rect so that the window stays where it was dragged between frames.
		this.debugWindow = GUI.Window(65536, this.debugWindow, new GUI.WindowFunction(this.OnDebugGUIHandler), "Pause Manager");
	}

	public void OnDebugGUIHandler(int id)
	{
		GUI.DragWindow(new Rect(0f, 0f, 200f, 20f));
		if (GUILayout.Button("X", new GUILayoutOption[]
		{
			GUILayout.Width(25f)
		}))
		{
			GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Pausing);
		}
		this.m_scrollWindow = GUILayout.BeginScrollView(this.m_scrollWindow, new GUILayoutOption[0]);
		GUILayout.Label("Is Paused: " + this.IsPaused(), new GUILayoutOption[0]);
		for (int i = 1; i < this.m_pauseLevels.Length; i++)
		{
			GUILayout.Label("Pause Level: " + this.m_pauseLevels[i], new GUILayoutOption[0]);
			List<object> pauseList = this.GetPauseList(this.m_pauseLevels[i]);
			for (int j = 0; j < pauseList.Count; j++)
			{
				GUILayout.Label(pauseList[j].ToString(), new GUILayoutOption[0]);
			}
			GUILayout.Space(20f);
		}
		GUILayout.Label("Paused Managers", new GUILayoutOption[0]);
		GameManager.Instance.DebugPauseGUI();
		GUILayout.EndScrollView();
	}
}
