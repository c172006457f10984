/*
 * Keeps the player's journal as one JournalList per state chain, each holding entries for the
 * journal states reached. SetState passes on only states flagged as journal states in non-Normal
 * chains. The chain's list is found or created at the front, and NewEntryManager is told about the
 * entry only when it was actually added. InitStart must create the list before InitLoad rebuilds
 * it from the save, and Save wraps that same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class JournalManager : BaseGameManager {

	public class JournalList
	{
		public int m_stateChainID;
		public List<JournalEntry> m_entries;

		public JournalList(int stateChainID)
		{
			m_stateChainID = stateChainID;
			m_entries = new List<JournalEntry>();
		}

		/// <summary>
		/// Rebuilds the entries in their saved order by resolving each saved state ID through the
		/// chain.
		/// </summary>
		public JournalList(JournalListSave save)
		{
			m_stateChainID = save.StateChainID;
			m_entries = new List<JournalEntry>();

			for (int i = 0; i < save.JournalEntries.Count; i++)
			{
				StateList.State state = StateChain.GetState(save.JournalEntries[i].StateID);
				m_entries.Add(new JournalEntry(state));
			}
		}

		public StateChain StateChain
		{
			get { return DatabaseLoader.GameStates.GetAsset(m_stateChainID); }
		}

		/// <summary>
		/// Rejects a state ID that is already present and inserts new entries at index 0, so the
		/// list runs newest first. Returns true only when an entry was added.
		/// </summary>
		public bool AddEntry(int stateID)
		{
			if (!m_entries.Exists(x => x.ID == stateID))
			{
				StateList.State state = StateChain.GetState(stateID);

				m_entries.Insert(0, new JournalEntry(state));
				return true;
			}

			return false;
		}
	}

	public class JournalEntry
	{
		StateList.State m_state;

		public JournalEntry(StateList.State state)
		{
			m_state = state;
		}

		public LocalizationInfo Name
		{
			get
			{
				return m_state.LocalizedName;
			}
		}

		public LocalizationInfo Description
		{
			get
			{
				return m_state.LocalizedDescription;
			}
		}
		
		public Sprite Image
		{
			get
			{
				return m_state.m_journalImage;
			}
		}

		public int ID
		{
			get { return m_state.ID; }
		}
	}

	List<JournalList> m_journalEntries;

	public override void InitStart()
	{
		base.InitStart();

		m_journalEntries = new List<JournalList>();
	}

	public override void InitLoad()
	{
		base.InitLoad();

		InitLoad(GameManager.SaveGame.CurrentSave.JournalSave);
	}

	void InitLoad(JournalSave journalSave)
	{
		// Without save content, the list stays empty as InitStart left it.
		if (journalSave.HasContent)
		{
			for (int i = 0; i < journalSave.JournalLists.Count; i++)
			{
				JournalList list = new JournalList(journalSave.JournalLists[i]);
				m_journalEntries.Add(list);
			}
		}
	}

	/// <summary>
	/// Records only journal states of chains whose type is not Normal.
	/// </summary>
	public void SetState(int stateChainID, int stateID)
	{
		StateChain stateChain = DatabaseLoader.GameStates.GetAsset(stateChainID);
		if (stateChain.m_stateChainType != StateChain.StateChainType.Normal)
		{
			StateList.State currentState = stateChain.GetState(stateID);
			if (currentState.m_isJournalState)
			{
				AddEntry(stateChain.ID, currentState.ID);
			}
		}
	}



	void AddEntry(int stateChainID, int stateID)
	{
		JournalList mainEntry = GetMainEntry(stateChainID);
		bool newEntry = mainEntry.AddEntry(stateID);

		if (newEntry)
		{
			GameManager.NewEntryManager.SetJournalNew(stateChainID, stateID);
		}
	}

	/// <summary>
	/// Matches chains with FoMGUID.IsID. When none matches, a new list is created and inserted at
	/// index 0, so the most recently started chain comes first.
	/// </summary>
	JournalList GetMainEntry(int stateChainID)
	{
		for (int i = 0; i < m_journalEntries.Count; i++)
		{
			if (FoMGUID.IsID(m_journalEntries[i].m_stateChainID, stateChainID))
			{
				return m_journalEntries[i];
			}
		}

		JournalList list = new JournalList(stateChainID);
		m_journalEntries.Insert(0, list);

		return list;
	}

	/// <summary>
	/// Returns the live list, so changes made by callers alter the journal itself.
	/// </summary>
	public List<JournalList> GetJournalEntries()
	{
		return m_journalEntries;
	}

	public JournalSave Save()
	{
		return new JournalSave(GetJournalEntries());
	}

	public bool JournalEnabled()
	{
		return DatabaseLoader.GlobalSettings.gui.m_journalRequirement.IsRequirementMet();
	}

	public override void Reset()
	{
		base.Reset();

		m_journalEntries.Clear();
	}

	/// <summary>
	/// Adds every journal state of every chain. Existing entries are skipped by AddEntry, and only
	/// newly added ones are flagged as new.
	/// </summary>
	public void UnlockAll()
	{
		StateChain[] stateChains = DatabaseLoader.GameStates.ToArray();
		for (int i = 0; i < stateChains.Length; i++)
		{
			List<StateList.State> states = stateChains[i].stateList.states;
			for (int j = 0; j < states.Count; j++)
			{
				if (states[j].m_isJournalState)
				{
					AddEntry(stateChains[i].ID, states[j].ID);
				}
			}
		}
	}
	
}
