/*
 * Keeps the lists of unlocked tutorial entries and completed interactive tutorials, restores them
 * from the save, and runs one interactive tutorial at a time. Entries are looked up by ID in
 * DatabaseLoader.Tutorials. Unlocking also marks an entry as new through NewEntryManager, while
 * loading from a save does not. An interactive tutorial lives in a nested ActiveTutorial that
 * shows one event window at a time. Callers step it with UpdateInteractiveTutorial and ask
 * AllowInput whether the current step lets the player act. A separate tutorial window is tracked
 * in currentTutorial and currentTutorialWindow and closed by Hide or EndBattle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InteractiveTutorialEvents;
using UnityEngine;

public class TutorialRenderer : BaseGameManager
{
	public TutorialEvent currentTutorial;

	public GUIWindow currentTutorialWindow;

	public GUIWindow m_interactiveTutorialPrefab;

	public InteractiveTutorial m_runesTutorial;

	public bool m_AllowInputToMenu;

	/// <summary>
	/// Null whenever no interactive tutorial is running; IsActive, AllowInput and
	/// UpdateInteractiveTutorial all branch on this.
	/// </summary>
	private TutorialRenderer.ActiveTutorial m_activeTutorial;

	/// <summary>
	/// Restores unlocked topics from the current save; nothing is read when the save manager or
	/// the current save is missing.
	/// </summary>
	public override void InitLoad()
	{
		base.InitLoad();
		if (!(GameManager.SaveGame == null) && GameManager.SaveGame.CurrentSave != null)
		{
			Load(GameManager.SaveGame.CurrentSave.Tutorials);
		}
	}

	private void Start()
	{
		// Turns off per-frame Update calls for this component; all work here is driven by explicit
		// calls.
		base.enabled = false;
	}

	/// <summary>
	/// Merges into the existing list rather than replacing it. IDs with no matching asset are
	/// skipped, as are entries already present, so loading the same save twice adds nothing.
	/// </summary>
	public void Load(TutorialSave save)
	{
		if (save.HasContent && save.CompletedTutorialIDs != null)
		{
			for (int i = 0; i < save.CompletedTutorialIDs.Length; i++)
			{
				TutorialEvent asset = DatabaseLoader.Tutorials.GetAsset(save.CompletedTutorialIDs[i]);
				if (asset != null && !this.m_completedTutorials.Contains(asset))
				{
					this.m_completedTutorials.Add(asset);
				}
			}
		}
	}

	public TutorialSave Save()
	{
		return new TutorialSave(this);
	}

	public void Unlock(int id)
	{
		TutorialEvent asset = DatabaseLoader.Tutorials.GetAsset(id);
		if (asset != null)
		{
			this.Unlock(asset);
		}
	}

	public void Remove(int id)
	{
		TutorialEvent asset = DatabaseLoader.Tutorials.GetAsset(id);
		if (asset != null)
		{
			this.Remove(asset);
		}
	}

	/// <summary>
	/// Only a new, non-null entry is added and flagged as new, so repeated unlocks do not flag the
	/// entry again.
	/// </summary>
	private void Unlock(TutorialEvent te)
	{
		if (te != null && !this.m_completedTutorials.Contains(te))
		{
			this.m_completedTutorials.Add(te);
			GameManager.NewEntryManager.SetTutorialNew(te.ID);
		}
	}

	/// <summary>
	/// Mirrors Unlock, also clearing the entry's new flag in NewEntryManager.
	/// </summary>
	private void Remove(TutorialEvent te)
	{
		if (te != null && this.m_completedTutorials.Contains(te))
		{
			this.m_completedTutorials.Remove(te);
			GameManager.NewEntryManager.UnSetTutorial(te.ID);
		}
	}

	/// <summary>
	/// Goes through the private Unlock, so entries that are already unlocked keep their current new
	/// state.
	/// </summary>
	public void UnlockAll()
	{
		for (int i = 0; i < DatabaseLoader.Tutorials.Count; i++)
		{
			this.Unlock(DatabaseLoader.Tutorials[i]);
		}
	}

	/// <summary>
	/// With no active tutorial, input is always allowed. Otherwise the current step's m_allowInput
	/// decides.
	/// </summary>
	public bool AllowInput()
	{
		return this.m_activeTutorial == null || this.m_activeTutorial.AllowControl();
	}

	public void StartTutorial(InteractiveTutorial tutorial)
	{
		// A second tutorial requested while one is running is ignored, not queued.
		if (!this.IsActive())
		{
			base.StartCoroutine(this.DoStartTutorial(tutorial));
		}
	}

	/// <summary>
	/// The tutorial is stored and its first window rendered before the first yield. Because
	/// StartCoroutine runs up to that yield at once, IsActive is already true when StartTutorial
	/// returns.
	/// </summary>
	private IEnumerator DoStartTutorial(InteractiveTutorial tutorial)
	{
		this.m_activeTutorial = new TutorialRenderer.ActiveTutorial(tutorial);
		this.m_activeTutorial.Render(this.m_interactiveTutorialPrefab);
		yield return new WaitForSeconds(0.1f);
		yield break;
	}

	public bool IsActive()
	{
		return this.m_activeTutorial != null;
	}

	/// <summary>
	/// Returns true when there is nothing left to show, meaning no tutorial was active or the last
	/// step was just passed. Returns false when a further step is now on screen. Example with three
	/// events: the first two calls show steps 1 and 2 and return false; the third call runs past
	/// the end, records completion and returns true.
	/// </summary>
	public bool UpdateInteractiveTutorial()
	{
		if (this.m_activeTutorial != null)
		{
			if (!this.m_activeTutorial.TryAdvanceTutorial(this.m_interactiveTutorialPrefab))
			{
				this.Completed();
				return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Records the tutorial once in m_completedInteractiveTutorials, then clears the active slot so
	/// StartTutorial can run again.
	/// </summary>
	private void Completed()
	{
		if (this.m_activeTutorial != null)
		{
			if (!this.m_completedInteractiveTutorials.Contains(this.m_activeTutorial.m_tutorial))
			{
				this.m_completedInteractiveTutorials.Add(this.m_activeTutorial.m_tutorial);
			}
			this.m_activeTutorial = null;
		}
	}

	public bool IsCompleted(InteractiveTutorial tutorial)
	{
		return this.m_completedInteractiveTutorials.Contains(tutorial);
	}

	/// <summary>
	/// Its signature matches the turn manager's ready-for-turn event, and it unsubscribes itself,
	/// so it runs once per subscription. It calls Hide(null), which adds a null entry to the list
	/// as well.
	/// </summary>
	public void FinishOnTurnEnd(BattleCharacter readyCharacter)
	{
		this.m_completedTutorials.Add(this.currentTutorial);
		GameManager.BattleManager.turnManager.OnReadyForTurnEvent -= this.FinishOnTurnEnd;
		this.Hide(null);
	}

	public void Hide(TutorialEvent te)
	{
		// Appends without a duplicate check and may append null; GetMenuTutorials filters out the
		// nulls.
		this.m_completedTutorials.Add(te);
		if (this.currentTutorialWindow != null)
		{
			this.currentTutorialWindow.gameObject.SendMessage("Close");
			this.currentTutorialWindow = null;
		}
		this.currentTutorial = null;
	}

	/// <summary>
	/// Hide already closes the window when a tutorial is current, so the second block only acts
	/// when a window is open with no currentTutorial set.
	/// </summary>
	public void EndBattle()
	{
		if (this.currentTutorial != null)
		{
			this.Hide(this.currentTutorial);
		}
		if (this.currentTutorialWindow != null)
		{
			this.currentTutorialWindow.gameObject.SendMessage("Close");
			this.currentTutorialWindow = null;
		}
	}

	public List<TutorialEvent> m_completedTutorials = new List<TutorialEvent>();

	public List<InteractiveTutorial> m_completedInteractiveTutorials = new List<InteractiveTutorial>();

	public List<TutorialEvent> GetMenuTutorials()
	{
		// Null entries that Hide or FinishOnTurnEnd may add are dropped here. Duplicates are kept.
		return this.m_completedTutorials.FindAll((TutorialEvent x) => x != null);
	}

	public bool TutorialsEnabled()
	{
		return this.GetMenuTutorials().Count > 0;
	}

	/// <summary>
	/// Clears both lists and currentTutorial. The active interactive tutorial and the open window
	/// are left as they are.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		this.m_completedTutorials.Clear();
		this.m_completedInteractiveTutorials.Clear();
		this.currentTutorial = null;
	}

	/// <summary>
	/// Tracks progress through one InteractiveTutorial's m_events list and the window for the
	/// current event.
	/// </summary>
	private class ActiveTutorial
	{
		public ActiveTutorial(InteractiveTutorial tutorial)
		{
			this.m_tutorial = tutorial;
			this.m_eventIndex = 0;
		}

		public bool IsStarted()
		{
			return this.m_eventIndex >= 0;
		}

		public bool AllowControl()
		{
			// False before the tutorial starts, after it has run past its last event, and for an
			// empty event list. In all other cases the current event's m_allowInput decides.
			return this.m_eventIndex >= 0 && this.m_eventIndex < this.m_tutorial.m_events.Count && this.m_tutorial.m_events.Count > 0 && this.m_tutorial.m_events[this.m_eventIndex].m_allowInput;
		}

		public void Render(GUIWindow prefab)
		{
			InteractiveTutorialEvent interactiveTutorialEvent = this.m_tutorial.m_events[this.m_eventIndex];
			interactiveTutorialEvent.TryMove();
			GUIWindow window = UnityEngine.Object.Instantiate<GUIWindow>(prefab, Vector3.zero, Quaternion.identity);
			window.Open();
			GUITemplate component = window.GetComponent<GUITemplate>();
			if (component != null)
			{
				component.OnUpdateGUI(GUIStrings.Text, interactiveTutorialEvent.GetLocalizedText());
			}
			this.m_currentWindow = window;
		}

		/// <summary>
		/// Closes the current window, plays the confirm sound and moves to the next event. Returns
		/// false only when the index has just moved past the last event. If the index was already
		/// out of range, nothing happens and it returns true.
		/// </summary>
		public bool TryAdvanceTutorial(GUIWindow prefab)
		{
			if (this.m_eventIndex >= 0 && this.m_eventIndex < this.m_tutorial.m_events.Count)
			{
				if (this.m_currentWindow != null)
				{
					this.m_currentWindow.Close();
				}
				this.m_eventIndex++;
				GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
				if (this.m_eventIndex < this.m_tutorial.m_events.Count)
				{
					this.Render(prefab);
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		public InteractiveTutorial m_tutorial;

		private GUIWindow m_currentWindow;

		/// <summary>
		/// Starts at -1, but the constructor sets it to 0, so IsStarted is true from construction
		/// onward.
		/// </summary>
		private int m_eventIndex = -1;
	}
}
