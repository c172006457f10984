/*
 * Tracks what is flagged as new for the menus: items, map points, bond perks, tutorials, journal
 * states, enemies and quests. Set methods add an entry only when it is absent, UnSet methods
 * remove the first match, and Is methods test membership. IsMenuEntryNew reports whether a whole
 * menu category has any entry. The lists are filled from the save in InitLoad, serialized through
 * NewEntriesSave(this) and emptied by Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewEntryManager : BaseGameManager {

	/// <summary>
	/// Holds two IDs: a bond and a perk for bond perks, or a state chain and a state for journals.
	/// </summary>
	public class NewEntryPair
	{
		private int m_mainID;
		private int m_subID;

		public NewEntryPair(int mainID, int subID)
		{
			m_mainID = mainID;
			m_subID = subID;
		}

		public NewEntryPair(NewEntryPairSave save)
		{
			m_mainID = save.MainID;
			m_subID = save.SubID;
		}

		public int MainID 
		{
			get { return m_mainID; }
		}

		public int SubID
		{
			get { return m_subID; }
		}
	}

	/// <summary>
	/// The properties below return these lists directly, so callers can change them.
	/// </summary>
	List<GameItem> m_items = new List<GameItem>();
	List<int> m_mapPoints = new List<int>();
	List<NewEntryPair> m_bondPerks = new List<NewEntryPair>();
	List<int> m_tutorials = new List<int>();
	List<NewEntryPair> m_journals = new List<NewEntryPair>();
	List<int> m_enemies = new List<int>();
	List<int> m_quests = new List<int>();
	
	public List<GameItem> Items
	{
		get { return m_items; }
	}

	public List<int> MapPoints
	{
		get { return m_mapPoints; }
	}

	public List<NewEntryPair> BondPerks
	{
		get { return m_bondPerks; }
	}

	public List<int> Tutorials
	{
		get { return m_tutorials; }
	}

	public List<NewEntryPair> Journals
	{
		get { return m_journals; }
	}

	public List<int> Enemies
	{
		get { return m_enemies; }
	}

	public List<int> Quests
	{
		get { return m_quests; }
	}

	public override void InitLoad()
	{
		InitLoad(GameManager.SaveGame.CurrentSave.NewEntriesSave);
	}

	/// <summary>
	/// Saved entries are appended to the current lists in saved order.
	/// </summary>
	void InitLoad(NewEntriesSave save)
	{
		if (save != null && save.HasContent)
		{
			for (int i = 0; i < save.Items.Length; i++)
			{
				m_items.Add(new GameItem(save.Items[i]));
			}

			for (int i = 0; i < save.MapPoints.Length; i++)
			{
				m_mapPoints.Add(save.MapPoints[i]);
			}

			for (int i = 0; i < save.BondPerks.Length; i++)
			{
				m_bondPerks.Add(new NewEntryPair(save.BondPerks[i]));
			}

			for (int i = 0; i < save.Tutorials.Length; i++)
			{
				m_tutorials.Add(save.Tutorials[i]);
			}

			for (int i = 0; i < save.Journals.Length; i++)
			{
				m_journals.Add(new NewEntryPair(save.Journals[i]));
			}

			// Enemies and Quests are null-checked, while the other saved arrays are read directly.
			if (save.Enemies != null)
			{
				for (int i = 0; i < save.Enemies.Length; i++)
				{
					m_enemies.Add(save.Enemies[i]);
				}
			}

			if (save.Quests != null)
			{
				for (int i = 0; i < save.Quests.Length; i++)
				{
					m_quests.Add(save.Quests[i]);
				}
			}
		}
	}

	public NewEntriesSave Save()
	{
		return new NewEntriesSave(this);
	}

	/// <summary>
	/// Menu modes not listed here always report false.
	/// </summary>
	public bool IsMenuEntryNew(MenuMode mode)
	{
		switch (mode)
		{
			case MenuMode.Items:
				return m_items.Count > 0;

			case MenuMode.Friendships:
				return m_bondPerks.Count > 0;
				
			case MenuMode.Tutorials:
				return m_tutorials.Count > 0;

			case MenuMode.Map:
				return m_mapPoints.Count > 0;

			case MenuMode.QuestLog:
				return m_quests.Count > 0;

			case MenuMode.GnartsJournal:
				return m_journals.Count > 0;

			case MenuMode.Bestiary:
				return m_enemies.Count > 0;
		}

		return false;
	}

	public bool IsItemTypeNew(InventoryManager.ItemType type)
	{
		for (int i = 0; i < m_items.Count; i++)
		{
			if (m_items[i].type == type)
			{
				return true;
			}
		}
		
		return false;
	}

	public bool IsItemNew(InventoryManager.ItemType type, int id)
	{
		for (int i = 0; i < m_items.Count; i++)
		{
			// The type must match exactly, while the ID is compared with FoMGUID.IsID.
			if (m_items[i].type == type && FoMGUID.IsID(m_items[i].id, id))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// True when any perk of this bond is flagged, whatever the perk ID.
	/// </summary>
	public bool IsBondNew(int bondID)
	{
		for (int i = 0; i < m_bondPerks.Count; i++)
		{
			if (m_bondPerks[i].MainID == bondID)
			{
				return true;
			}
		}

		return false;
	}

	public bool IsPerkNew(int bondID, int perkID)
	{
		for (int i = 0; i < m_bondPerks.Count; i++)
		{
			if (m_bondPerks[i].MainID == bondID && m_bondPerks[i].SubID == perkID)
			{
				return true;
			}
		}
		
		return false;
	}

	public bool IsTutorialNew(int id)
	{
		return m_tutorials.Contains(id);
	}

	public bool IsMapPointNew(int id)
	{
		return m_mapPoints.Contains(id);
	}

	public bool IsJournalNew(int stateChainID, int stateID)
	{
		for (int i = 0; i < m_journals.Count; i++)
		{
			if (m_journals[i].MainID == stateChainID && m_journals[i].SubID == stateID)
			{
				return true;
			}
		}

		return false;
	}

	public bool IsEnemyNew(int id)
	{
		return m_enemies.Contains(id);
	}

	/// <summary>
	/// Checks the current main quest first, then each completed main quest, against the flagged
	/// quest IDs.
	/// </summary>
	public bool IsMainQuestsNew()
	{
		if (GameManager.QuestManager.MainQuest != null && m_quests.Contains(GameManager.QuestManager.MainQuest.ID))
		{
			return true;
		}

		for (int i = 0; i < GameManager.QuestManager.CompletedMainQuests.Count; i++)
		{
			if (m_quests.Contains(GameManager.QuestManager.CompletedMainQuests[i].ID))
			{
				return true;
			}
		}

		return false;
	}

	public bool IsSideQuestsNew()
	{
		for (int i = 0; i < GameManager.QuestManager.ActiveSideQuests.Count; i++)
		{
			if (m_quests.Contains(GameManager.QuestManager.ActiveSideQuests[i].ID))
			{
				return true;
			}
		}

		for (int i = 0; i < GameManager.QuestManager.CompletedSideQuests.Count; i++)
		{
			if (m_quests.Contains(GameManager.QuestManager.CompletedSideQuests[i].ID))
			{
				return true;
			}
		}

		return false;
	}

	public bool IsQuestNew(int id)
	{
		return m_quests.Contains(id);
	}

	public void SetItemNew(InventoryManager.ItemType type, int id)
	{
		// A one-count GameItem is built for the lookup, so the duplicate check depends on
		// GameItem's equality as used by List.Contains.
		GameItem item = new GameItem(type, id, 1);
		
		if (!m_items.Contains(item))
		{
			m_items.Add(item);
		}
	}

	public void SetPerkNew(int bondID, int perkID)
	{
		// A linear scan prevents duplicate pairs, which IsPerkNew and UnSetPerk rely on to match
		// one entry.
		for (int i = 0; i < m_bondPerks.Count; i++)
		{
			if (m_bondPerks[i].MainID == bondID && m_bondPerks[i].SubID == perkID)
			{
				return;
			}
		}

		m_bondPerks.Add(new NewEntryPair(bondID, perkID));
	}

	public void SetTutorialNew(int tutorial)
	{
		if (!m_tutorials.Contains(tutorial))
		{
			m_tutorials.Add(tutorial);
		}
	}

	public void SetMapPointNew(int mapPoint)
	{
		if (!m_mapPoints.Contains(mapPoint))
		{
			m_mapPoints.Add(mapPoint);
		}
	}

	public void SetJournalNew(int stateChainID, int stateID)
	{
		for (int i = 0; i < m_journals.Count; i++)
		{
			if (m_journals[i].MainID == stateChainID && m_journals[i].SubID == stateID)
			{
				return;
			}
		}

		m_journals.Add(new NewEntryPair(stateChainID, stateID));
	}

	public void SetEnemyNew(int id)
	{
		if (!m_enemies.Contains(id))
		{
			m_enemies.Add(id);
		}
	}

	public void SetQuestNew(int id)
	{
		if (!m_quests.Contains(id))
		{
			m_quests.Add(id);
		}
	}

	/// <summary>
	/// Removes only the first entry matching both the type and the ID, then stops.
	/// </summary>
	public void UnSetItem(InventoryManager.ItemType type, int id)
	{
		for (int i = 0; i < m_items.Count; i++)
		{
			if (m_items[i].type == type && FoMGUID.IsID(m_items[i].id, id))
			{
				m_items.RemoveAt(i);
				break;
			}
		}
	}

	public void UnSetPerk(int bondID, int perkID)
	{
		for (int i = 0; i < m_bondPerks.Count; i++)
		{
			if (m_bondPerks[i].MainID == bondID && m_bondPerks[i].SubID == perkID)
			{
				m_bondPerks.RemoveAt(i);
				break;
			}
		}
	}

	public void UnSetTutorial(int id)
	{
		// List.Remove does nothing when the ID is absent.
		m_tutorials.Remove(id);
	}

	public void UnSetMapPoint(int id)
	{
		m_mapPoints.Remove(id);
	}

	public void UnSetJournal(int stateChainID, int stateID)
	{
		for (int i = 0; i < m_journals.Count; i++)
		{
			// Both IDs must match, so other states of the same chain stay flagged.
			if (m_journals[i].MainID == stateChainID && m_journals[i].SubID == stateID)
			{
				m_journals.RemoveAt(i);
				break;
			}
		}
	}

	public void UnSetQuestLog(int questID)
	{
		m_quests.Remove(questID);
	}

	public void UnSetEnemy(int id)
	{
		m_enemies.Remove(id);
	}
	
	/// <summary>
	/// Empties all seven lists, so IsMenuEntryNew reports false for every mode afterwards.
	/// </summary>
	public void ClearEntries()
	{
		m_items.Clear();
		m_bondPerks.Clear();
		m_tutorials.Clear();
		m_mapPoints.Clear();
		m_journals.Clear();
		m_enemies.Clear();
		m_quests.Clear();
	}

	public void ClearItemEntries()
	{
		m_items.Clear();
	}

	/// <summary>
	/// Reset only empties the lists.
	/// </summary>
	public override void Reset()
	{
		ClearEntries();
	}

}
