/*
 * Asset describing one battle encounter. It holds the teams with their slots, stances, levels and
 * control side, an arena override, camera and music overrides, and flee and victory rules. It can
 * also pick an optional hint conversation according to party level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartySetup : BaseAsset
{
	[System.Serializable]
	public class Team
	{
		public int				setup;
		public SlotManager.Slots slot;
		public int				stance;
		public int				level = 1;
		public BattleSide		m_controlType;
	}
	public bool					m_canApplyFullXp = false;
	public bool					m_endWithoutVictory;
	[SerializeField]
	public ArenaConnection		arenaOverride;
	public bool					m_useHintText;
	public bool					m_forceHintText;
	public int					m_levelThreshold = 0;
	public int					m_lowLevelConversation = 0;
	public int					m_highlevelConversation = 0;
	public List<Team>			teams = new List<Team>();
	public List<Team>			m_playerTeams = new List<Team>();
	public List<int>			introCameras = new List<int>();
	public List<int>			defaultCameras = new List<int>();
	public int					battleMusicOverride = -1;
	public bool					m_canPlayerFlee = true;
	protected override void Init()
	{
		arenaOverride = new ArenaConnection(true);
	}


	void OnEnable()
	{
		// Ensures the team list has at least one default entry whenever the asset is enabled, so a
		// new or emptied setup starts with one team.
		if (teams.Count == 0)
			teams.Add(new Team());
	}

	public Conversation GetHintTextForLevel(int partyLevel)
	{
		// A party level equal to the threshold counts as high. With the default threshold of 0,
		// every non-negative level gets the high-level conversation.
		if (partyLevel >= m_levelThreshold)
			return DatabaseLoader.Conversations.GetAsset(m_highlevelConversation);
		else
			return DatabaseLoader.Conversations.GetAsset(m_lowLevelConversation);

	}
}
