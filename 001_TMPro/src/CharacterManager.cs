/*
 * Builds and tracks the characters of one battle. Init spawns the sorted main party, the setup's
 * friendlies and its enemies as BattleCharacters, each with a view and any nested sub-parts. It
 * then fills activeCharacters from players and enemies and collects friendships. InitiateBattle
 * creates the fled and spawning-slot lists, so FleeCharacter, SetSlotBusy, GetAvailableSlots for
 * enemies and Cleanup need it to have run. During battle the lists are kept in step as characters
 * flee, join or spawn; Cleanup ends the battle for each list and Reset destroys views and empties
 * everything.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CharacterManager : MonoBehaviour {
	public BattleManager battleManager;

	/// <summary>
	/// Player-side characters in spawn order: the sorted main party first, then friendlies.
	/// ActivateCharacter can insert at an index and FleeCharacter removes.
	/// </summary>
	[HideInInspector]
	public List<BattleCharacter> players = new List<BattleCharacter>();
	[HideInInspector]
	public List<BattleCharacter> enemies = new List<BattleCharacter>();

	/// <summary>
	/// The combined players and enemies still in the fight. Fleeing removes from it, and
	/// GetCharacter, GetActor and GetAllies search only this list.
	/// </summary>
	[HideInInspector]
	public List<BattleCharacter> activeCharacters = new List<BattleCharacter>();

	private GameParty currentEnemyParty;

	/// <summary>
	/// Filled by Init from the first and third players and extended on demand by
	/// GetBattleFriendship; null until Init runs.
	/// </summary>
	private List<BattleFriendship> m_friendships;

	/// <summary>
	/// Returns a copy, so callers cannot alter the list; before Init it is an empty array.
	/// </summary>
	public BattleFriendship[] Friendships
	{
		get { return m_friendships != null ? m_friendships.ToArray() : new BattleFriendship[0]; }
	}

	/// <summary>
	/// Receives fled players; ActivateCharacter removes one when it is brought back.
	/// </summary>
	[HideInInspector]
	public List<BattleCharacter> inactivePlayers;

	/// <summary>
	/// Created by InitiateBattle; fled characters are kept here until Cleanup or Reset.
	/// </summary>
	private List<BattleCharacter> m_fledPlayers;
	private List<BattleCharacter> m_fledEnemies;
	/// <summary>
	/// Enemy slots reserved by SetSlotBusy for a pending mid-battle spawn. GetAvailableSlots skips
	/// them for the enemy side and SpawnEnemyDuringBattle releases one.
	/// </summary>
	private List<SlotManager.Slots> m_spawningSlots;

	/// <summary>
	/// Replaces the per-battle flee and spawning-slot lists and prepares each current player for
	/// the new fight.
	/// </summary>
	public void InitiateBattle()
	{
		m_fledPlayers = new List<BattleCharacter>();
		m_fledEnemies = new List<BattleCharacter>();
		m_spawningSlots = new List<SlotManager.Slots>();

		for(int i = 0; i < players.Count; i++)
		{
			players[i].InitNewBattle();
		}
	}

	/// <summary>
	/// Looks the id up in DatabaseLoader.PlayerCharacters whatever the side and wraps it at the
	/// given level, stance, slot and side; returns null when no asset is found.
	/// </summary>
	public GameCharacter SpawnGameCharacter(int id, int level, BattleSide side, SlotManager.Slots slot = SlotManager.Slots.Non, int stance = -1)
	{
		BaseCharacter character = DatabaseLoader.PlayerCharacters.GetAsset(id);

		if(character)
		{
			return new GameCharacter(character, level, stance, slot, side);
		}

		return null;
	}

	/// <summary>
	/// Players are spawned before friendships are collected, since that reads players[0] and
	/// players[2]. activeCharacters is rebuilt, so it holds exactly the spawned players followed by
	/// enemies.
	/// </summary>
	public void Init(EngageManager.EngageSetup engageSetup)
	{
		SpawnPlayers(engageSetup);
		SpawnEnemies(engageSetup);

		activeCharacters = new List<BattleCharacter>();
		activeCharacters.AddRange(players);
		activeCharacters.AddRange(enemies);

		m_friendships = new List<BattleFriendship>();
		// Only the first and third players' friendships are taken; with one or two players only
		// the first is checked, and null friendships are skipped.
		if(players.Count >= 1)
		{
			GameFriendship friendship = players[0].GetFriendship();
			if(friendship != null)
				m_friendships.Add(new BattleFriendship(friendship));
		}

		if(players.Count >= 3)
		{
			GameFriendship friendship = players[2].GetFriendship();
			if(friendship != null)
				m_friendships.Add(new BattleFriendship(friendship));
		}
	}

	private enum SpawnType
	{
		Enemy,
		Player
	}

	/// <summary>
	/// Both lists are replaced rather than cleared, so references held from an earlier battle keep
	/// their old contents.
	/// </summary>
	private void SpawnPlayers(EngageManager.EngageSetup setup)
	{
		players = new List<BattleCharacter>();
		inactivePlayers = new List<BattleCharacter>();

		List<GameCharacter> charactersToSpawn = GameManager.PartyManager.GetMainParty();

		// Sorting first fixes the order of players, which the index-based friendship picks in Init
		// depend on.
		charactersToSpawn = BattlePopulationManager.Sort(charactersToSpawn);
		for(int i = 0; i < charactersToSpawn.Count; i++)
		{
			if(charactersToSpawn != null)
			{
				// As with friendlies below, a null result from SpawnCharacter is not added, so
				// players holds no null entries.
				BattleCharacter spawnedChar = SpawnCharacter(charactersToSpawn[i], BattleSide.Player);
				if(spawnedChar != null)
				{
					players.Add(spawnedChar);
				}
			}
		}

		// Friendlies from the engage setup join the player side after the party, with null entries
		// skipped.
		for(int i = 0; i < setup.friendlies.Count; i++)
		{
			if(setup.friendlies[i] != null)
			{
				BattleCharacter spawnedChar = SpawnCharacter(setup.friendlies[i], BattleSide.Player);

				if(spawnedChar != null)
				{
					players.Add(spawnedChar);
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the game character is not valid for battle, and callers then leave it out.
	/// The start position is set before the view spawns, and sub-parts are spawned before HasParts
	/// is checked and the root part info is built.
	/// </summary>
	private BattleCharacter SpawnCharacter(GameCharacter info, BattleSide side)
	{
		if(info.IsValidForBattle())
		{
			BattleCharacter character = new BattleCharacter(info);
			character.SetStartPosition(info.slot, side);
			GameManager.BattleManager.visualManager.SpawnCharacterView(character);
			SpawnCharacterParts(character);
			if(character.HasParts())
			{
				character.SetSubPart(new BattlePartInfo(character, null, character.gameCharacter.character.m_partsInfo));
			}

			// With mouse targeting on, a selector is added to the view's Hit socket object and
			// bound to this character.
			if(GameManager.BattleManager.CanTargetWithMouse)
			{
				CharacterMouseSelector mouseSelector = character.VisualManager.VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Hit).gameObject.AddComponent<CharacterMouseSelector>();
				mouseSelector.Init(character);
			}

			return character;
		}
			
		return null;
	}

	/// <summary>
	/// Spawns each sub-part id in the character's parts data; with SpawnCharacterPart this recurses
	/// down nested parts. Parts are attached to their parent, not added to players or enemies.
	/// </summary>
	private void SpawnCharacterParts(BattleCharacter character)
	{
		CharacterPart part = character.gameCharacter.character.m_partsInfo;
		for(int i = 0; i < part.m_subParts.Count; i++)
		{
			SpawnCharacterPart(character, part.m_subParts[i]);
		}
	}

	/// <summary>
	/// The part inherits the parent's level, side, slot and stance, and takes the parent's slot as
	/// its start position.
	/// </summary>
	private BattleCharacter SpawnCharacterPart(BattleCharacter parent, int characterID)
	{
		GameCharacter gameCharacterPart = SpawnGameCharacter(characterID, parent.CurrentLevel, parent.Side, parent.currentSlot.slot, parent.Stance);

		CharacterPart info = gameCharacterPart.character.m_partsInfo;

		BattleCharacter partCharacter = new BattleCharacter(gameCharacterPart);
		partCharacter.SetStartPosition(parent.currentSlot);

		// Separate visuals get their own view. If the part is attached to its parent, the view is
		// parented to the parent's socket with zero local offset and rotation, so it moves with
		// the parent.
		if(info.m_separateVisuals)
		{
			GameManager.BattleManager.visualManager.SpawnCharacterView(partCharacter);
			if(info.m_attachedToParent)
			{
				Transform partSocket = parent.view.VisualCharacter.Sockets.GetSocket(info.m_socket);
				partCharacter.view.transform.parent = partSocket;
				partCharacter.view.transform.localPosition = Vector3.zero;
				partCharacter.view.transform.localEulerAngles = Vector3.zero;
			}
		}
		else
		{
			// Without separate visuals the part uses the parent's socket object as its visual. It
			// reuses a VisualCharacter already there or adds one, initialised from the parent's
			// character.
			Transform partSocket = parent.view.VisualCharacter.Sockets.GetSocket(info.m_socket);
			BattleCharacterVisual battleCharacterVisual = partSocket.gameObject.AddComponent<BattleCharacterVisual>();
			VisualCharacter visualsCharacter = partSocket.GetComponent<VisualCharacter>();
			if(!visualsCharacter)
			{
				visualsCharacter = partSocket.gameObject.AddComponent<VisualCharacter>();
			}
			visualsCharacter.InitCreation(parent.VisualManager.VisualCharacter.Character, true);
			visualsCharacter.Init();
			battleCharacterVisual.InitVisual(visualsCharacter);
			partCharacter.RegisterView(battleCharacterVisual);
			GameManager.BattleManager.visualManager.SpawnWeapons(partCharacter, Vector3.one);
		}

		// The part is linked to its parent first, then its own sub-parts are spawned under it.
		BattlePartInfo partInfo = new BattlePartInfo(partCharacter, parent, info);
		parent.AttachBattlePart(partInfo);
		SpawnCharacterParts(partCharacter);
		return partCharacter;
	}

	/// <summary>
	/// Only enemies that actually spawn are recorded in MemoryManager and added; designation
	/// letters are assigned once the whole list is built.
	/// </summary>
	private void SpawnEnemies(EngageManager.EngageSetup setup)
	{
		enemies = new List<BattleCharacter>();

		for(int i = 0; i < setup.characters.Count; i++)
		{
			if(setup.characters[i] != null)
			{
				BattleCharacter spawnedChar = SpawnEnemy(setup.characters[i]);

				if(spawnedChar != null)
				{
					GameManager.MemoryManager.RecordObject(setup.characters[i].character);
					enemies.Add(spawnedChar);
				}
			}
		}

		CharactersToIndices();
	}

	private BattleCharacter SpawnEnemy(GameCharacter gameCharacter)
	{
		return SpawnCharacter(gameCharacter, BattleSide.Enemy);
	}

	/// <summary>
	/// Returns the first slot, from Front_Far_Left up to Back_Right, that no undestroyed character
	/// of that side occupies, or Non if all are taken. Unlike GetAvailableSlots it ignores slots
	/// reserved by SetSlotBusy.
	/// </summary>
	public SlotManager.Slots GetAvailableSlot(BattleSide side)
	{
		SlotManager.Slots testSlot = SlotManager.Slots.Front_Far_Left;

		while(testSlot <= SlotManager.Slots.Back_Right)
		{
			if(side == BattleSide.Enemy)
			{
				if(!enemies.Exists(x => x.currentSlot.slot == testSlot && !x.destroyed))
				{
					return testSlot;
				}
			}
			else if(side == BattleSide.Player)
			{
				if(!players.Exists(x => x.currentSlot.slot == testSlot && !x.destroyed))
				{
					return testSlot;
				}
			}

			// Stepping the enum by one tests each integer value in the range as a slot.
			testSlot = testSlot + 1;
		}

		return SlotManager.Slots.Non;
	}

	/// <summary>
	/// Collects each free slot in the same order. On the enemy side, slots reserved for a pending
	/// spawn are left out; on the player side they are not.
	/// </summary>
	public List<SlotManager.Slots> GetAvailableSlots(BattleSide side)
	{
		List<SlotManager.Slots> availableSlots = new List<SlotManager.Slots>();

		SlotManager.Slots testSlot = SlotManager.Slots.Front_Far_Left;
		while(testSlot <= SlotManager.Slots.Back_Right)
		{
			if(side == BattleSide.Enemy)
			{
				if(!enemies.Exists(x => x.currentSlot.slot == testSlot && !x.destroyed))
				{
					if(!m_spawningSlots.Contains(testSlot))
					{
						availableSlots.Add(testSlot);
					}
				}
			}
			else if(side == BattleSide.Player)
			{
				if(!players.Exists(x => x.currentSlot.slot == testSlot && !x.destroyed))
				{
					availableSlots.Add(testSlot);
				}
			}

			testSlot = testSlot + 1;
		}

		return availableSlots;
	}

	/// <summary>
	/// Keeps the slot out of GetAvailableSlots(Enemy) until SpawnEnemyDuringBattle releases it. A
	/// slot reserved twice is stored twice, and one spawn removes only one entry.
	/// </summary>
	public void SetSlotBusy(SlotManager.Slots slot)
	{
		m_spawningSlots.Add(slot);
	}

	/// <summary>
	/// The enemy is added to enemies before DesignateEnemy, so the letter search sees it too. It
	/// starts with queue time zero and scales up from zero over one second before its spawn
	/// animation and status GUI start.
	/// </summary>
	public void SpawnEnemyDuringBattle(int enemyID, SlotManager.Slots slot, int level)
	{
		m_spawningSlots.Remove(slot);
		GameCharacter gameCharacter = SpawnGameCharacter(enemyID, level, BattleSide.Enemy, slot);
		BattleCharacter spawnedEnemy = SpawnEnemy(gameCharacter);

		activeCharacters.Add(spawnedEnemy);
		enemies.Add(spawnedEnemy);

		DesignateEnemy(spawnedEnemy);

		spawnedEnemy.SetInitialQueueTime(0f);
		iTween.ScaleFrom(spawnedEnemy.view.transform.gameObject, Vector3.zero, 1f);

		spawnedEnemy.RequestSpawnAnimation();
		spawnedEnemy.InitStatusGUI();
	}

	/// <summary>
	/// Picks the first letter from 'A' not already used by an undestroyed enemy with a matching
	/// character ID. Example: same-type enemies hold A and C, so A is skipped, B is free and is
	/// assigned. With no same-type enemies it keeps 'A'.
	/// </summary>
	private void DesignateEnemy(BattleCharacter spawnedEnemy)
	{
		List<BattleCharacter> sameTypeBattleCharacters = new List<BattleCharacter>();
		for(int i = 0; i < enemies.Count; i++)
		{
			if(!enemies[i].destroyed)
			{
				if(FoMGUID.IsID(enemies[i].gameCharacter.character.ID, spawnedEnemy.gameCharacter.character.ID))
				{
					sameTypeBattleCharacters.Add(enemies[i]);
				}
			}
		}

		char designation = 'A';

		if(sameTypeBattleCharacters.Count > 0)
		{
			for(; designation < 'Z'; designation++)
			{
				bool found = true;
				for(int i = 0; i < sameTypeBattleCharacters.Count; i++)
				{
					if(sameTypeBattleCharacters[i].Designation == designation)
						found = false;
				}
				if(found)
					break;
			}
		}

		spawnedEnemy.SetNameDesignation(designation);
	}

	/// <summary>
	/// Groups undestroyed enemies by character ID and gives the members of each group of two or
	/// more letters in list order; lone enemies get none. Example: two of one type and three of
	/// another become A, B and A, B, C, since designation is never advanced between groups.
	/// </summary>
	private void CharactersToIndices()
	{
		Dictionary<int, List<BattleCharacter>> enemyTypes = new Dictionary<int, List<BattleCharacter>>();

		for(int i = 0; i < enemies.Count; i++)
		{
			if(!enemies[i].destroyed)
			{
				int localizationID = enemies[i].gameCharacter.character.ID;
				if(!enemyTypes.ContainsKey(localizationID))
				{
					enemyTypes.Add(localizationID, new List<BattleCharacter>());
				}

				enemyTypes[localizationID].Add(enemies[i]);
			}
		}

		List<List<BattleCharacter>> checkingList = (from x in enemyTypes.Values where x.Count > 1 select x).ToList();

		char designation = 'A';
		foreach(List<BattleCharacter> sameTypeEnemies in checkingList)
		{
			for(int i = 0; i < sameTypeEnemies.Count; i++)
			{
				sameTypeEnemies[i].SetNameDesignation((char)(designation + i));
			}
		}
	}

	/// <summary>
	/// Puts a benched character back into players at insertIndex and into activeCharacters, taking
	/// over oldChar's slot; oldChar is not removed from any list here. The view snaps to the slot,
	/// then iTween animates it in from 15 units back along world Z over 2 seconds.
	/// </summary>
	public void ActivateCharacter(BattleCharacter character, int insertIndex, BattleCharacter oldChar)
	{
		players.Insert(insertIndex, character);
		activeCharacters.Add(character);
		inactivePlayers.Remove(character);

		character.currentSlot = oldChar.currentSlot;
		character.view.gameObject.SetActive(true);

		ArenaSlot slot = character.currentSlot;

		character.view.transform.position = slot.transform.position;
		character.view.transform.rotation = slot.transform.rotation;

		iTween.MoveFrom(character.view.gameObject, character.view.transform.position + Vector3.forward * -15f, 2f);
	}

	/// <summary>
	/// Returns the cached wrapper whose friendship matches by reference, or creates and caches one,
	/// so repeated calls share state. Requires Init to have created the list.
	/// </summary>
	public BattleFriendship GetBattleFriendship(GameFriendship friendship)
	{
		for(int i = 0; i < m_friendships.Count; i++)
		{
			if(friendship == m_friendships[i].m_friendship)
			{
				return m_friendships[i];
			}
		}

		BattleFriendship newBattleFriendship = new BattleFriendship(friendship);
		m_friendships.Add(newBattleFriendship);
		return newBattleFriendship;
	}

	/// <summary>
	/// Only a player-side character makes the party flee; for any other side an empty list is
	/// returned.
	/// </summary>
	public List<BattleCharacter> FleeParty(BattleCharacter character)
	{
		List<BattleCharacter> fledParty = new List<BattleCharacter>();
		if(character.Side == BattleSide.Player)
		{
			// i is decremented and incremented each pass, so it stays 0. FleeCharacter removes
			// players[0] each time, draining the list until Count reaches 0.
			for(int i = 0; i < players.Count; i--, i++)
			{
				fledParty.Add(players[i]);
				FleeCharacter(players[i]);
			}
		}

		return fledParty;
	}

	/// <summary>
	/// Always drops the character from activeCharacters. A player moves to inactivePlayers and the
	/// fled list; an enemy moves to the fled-enemy list read by GetFledEnemies.
	/// </summary>
	public void FleeCharacter(BattleCharacter character)
	{
		activeCharacters.Remove(character);

		if(players.Contains(character))
		{
			players.Remove(character);
			inactivePlayers.Add(character);
			m_fledPlayers.Add(character);
		}
		else if(enemies.Contains(character))
		{
			enemies.Remove(character);
			m_fledEnemies.Add(character);
		}
	}

	/// <summary>
	/// Any side other than Enemy goes to players.
	/// </summary>
	public void AddCharacter(BattleCharacter character)
	{
		activeCharacters.Add(character);
		if(character.Side == BattleSide.Enemy)
		{
			enemies.Add(character);
		}
		else
		{
			players.Add(character);
		}
	}

	/// <summary>
	/// Includes the character itself, since it shares its own side.
	/// </summary>
	public List<BattleCharacter> GetAllies(BattleCharacter character)
	{
		List<BattleCharacter> allies = new List<BattleCharacter>();

		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].Side == character.Side)
			{
				allies.Add(activeCharacters[i]);
			}
		}

		return allies;
	}

	public List<BattleCharacter> GetEnemies(BattleCharacter character)
	{
		List<BattleCharacter> enemies = new List<BattleCharacter>();

		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].Side != character.Side)
			{
				enemies.Add(activeCharacters[i]);
			}
		}

		return enemies;
	}

	/// <summary>
	/// Death is cured on remaining and fled players, and friendships leave their special state and
	/// update their characters. Then each list's characters get EndBattle. Fled players are ended
	/// through inactivePlayers, which FleeCharacter also fills; m_fledPlayers itself is left as is.
	/// </summary>
	public void Cleanup()
	{
		for(int i = 0; i < players.Count; i++)
		{
			players[i].gameCharacter.statuses.CureDeath();
		}

		for(int i = 0; i < m_fledPlayers.Count; i++)
		{
			m_fledPlayers[i].gameCharacter.statuses.CureDeath();
		}

		for(int i = 0; i < m_friendships.Count; i++)
		{
			m_friendships[i].ExitSpecial();
			m_friendships[i].m_friendship.UpdateCharacters();
		}

		Cleanup(players);
		Cleanup(enemies);
		Cleanup(inactivePlayers);
		Cleanup(m_fledEnemies);

		activeCharacters.Clear();
	}

	/// <summary>
	/// Ends the battle for each character, then empties the given list in place, so other
	/// references to it see it empty.
	/// </summary>
	private void Cleanup(List<BattleCharacter> characters)
	{
		for(int i = 0; i < characters.Count; i++)
		{
			characters[i].EndBattle();
		}

		characters.Clear();
	}

	public List<BattleCharacter> GetTargetCharacters(BattleSide targetSide)
	{
		List<BattleCharacter> targetCharacters = new List<BattleCharacter>();

		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].Side == targetSide)
			{
				targetCharacters.Add(activeCharacters[i]);
			}
		}

		return targetCharacters;
	}

	/// <summary>
	/// position chooses whether players or enemies is searched, and targetSide then filters by each
	/// character's Side. Unlike the one-argument overload, this does not read activeCharacters.
	/// </summary>
	public List<BattleCharacter> GetTargetCharacters(BattleSide targetSide, BattleSide position)
	{
		List<BattleCharacter> targetCharacters = new List<BattleCharacter>();

		if(position == BattleSide.Player)
		{
			for(int i = 0; i < players.Count; i++)
			{
				if(players[i].Side == targetSide)
				{
					targetCharacters.Add(players[i]);
				}
			}
		}
		else
		{
			for(int i = 0; i < enemies.Count; i++)
			{
				if(enemies[i].Side == targetSide)
				{
					targetCharacters.Add(enemies[i]);
				}
			}
		}

		return targetCharacters;
	}

	/// <summary>
	/// Returns the live list, not a copy, so a caller that modifies it changes the manager's state.
	/// </summary>
	public List<BattleCharacter> GetCharacters(BattleSide positionSide)
	{
		if(positionSide == BattleSide.Player)
		{
			return players;
		}
		else
		{
			return enemies;
		}
	}

	/// <summary>
	/// Matches by reference and only among active characters, so a fled character yields null.
	/// </summary>
	public BattleCharacter GetCharacter(GameCharacter character)
	{
		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].gameCharacter == character)
			{
				return activeCharacters[i];
			}
		}

		return null;
	}

	/// <summary>
	/// True once at least half the players, rounded up, are dead. Example: 3 players need ceil(1.5)
	/// = 2 deaths and 4 players need 2. With no players the loop never runs and the result is
	/// false.
	/// </summary>
	public bool CanPartyFleeFromBattle()
	{
		int minDeaths = Mathf.CeilToInt(players.Count / 2f);

		int currentDeaths = 0;
		for(int i = 0; i < players.Count; i++)
		{
			if(players[i].IsDead)
				currentDeaths++;

			if(currentDeaths >= minDeaths)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Fails first if the battle manager disallows fleeing. For Flee, each player must be able to
	/// flee; for Feign_Death, dead players are exempt; any other type is refused.
	/// </summary>
	public bool CanPartyFlee(AbilityFlee.FleeType fleeType)
	{
		if(!GameManager.BattleManager.CanFleeFromBattle())
			return false;

		for(int i = 0; i < enemies.Count; i++)
		{
			if(!enemies[i].gameCharacter.character.m_canFleeFrom && !enemies[i].IsDead) //If an enemy is unfleeable and alive
				return false; //Then we cannot flee
		}

		if(fleeType == AbilityFlee.FleeType.Flee)
		{
			for(int i = 0; i < players.Count; i++)
			{
				if(!players[i].CanFlee)
				{
					return false;
				}
			}
			return true;
		}
		else if(fleeType == AbilityFlee.FleeType.Feign_Death)
		{
			for(int i = 0; i < players.Count; i++)
			{
				if(!players[i].IsDead && !players[i].CanFlee)
				{
					return false;
				}
			}
			return true;
		}

		return false;
	}

    public void Debug()
    {
		if(currentEnemyParty != null)
		{
			currentEnemyParty.Debug(DatabaseLoader.EnemyParties.GetAsset(currentEnemyParty.partyID).Name);
		}
    }

	/// <summary>
	/// Flips each enemy between Enemy and Player control; any value other than Enemy becomes Enemy.
	/// TogglePlayerControl does the same for players.
	/// </summary>
	public void ToggleEnemyControl()
	{
		for(int i = 0; i < enemies.Count; i++)
		{
			enemies[i].ControlType = enemies[i].ControlType == BattleSide.Enemy ? BattleSide.Player : BattleSide.Enemy;
		}
	}

	public void TogglePlayerControl()
	{
		for(int i = 0; i < players.Count; i++)
		{
			players[i].ControlType = players[i].ControlType == BattleSide.Enemy ? BattleSide.Player : BattleSide.Enemy;
		}
	}
	
	/// <summary>
	/// Returns a new list of the entries in activeCharacters whose own IsActive flag is set.
	/// </summary>
	public List<BattleCharacter> GetActiveCharacters()
	{
		List<BattleCharacter> charactersInBattle = new List<BattleCharacter>();

		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].IsActive)
			{
				charactersInBattle.Add(activeCharacters[i]);
			}
		}

		return charactersInBattle;
	}

	/// <summary>
	/// Selects by IsDead rather than the destroyed flag.
	/// </summary>
	public List<GameCharacter> GetDestroyedEnemies()
	{
		List<GameCharacter> destroyedEnemies = new List<GameCharacter>();

		for(int i = 0; i < enemies.Count; i++)
		{
			if(enemies[i].IsDead)
				destroyedEnemies.Add(enemies[i].gameCharacter);
		}

		return destroyedEnemies;
	}

	public List<GameCharacter> GetLivingEnemies()
	{
		List<GameCharacter> livingEnemies = new List<GameCharacter>();

		for(int i = 0; i < enemies.Count; i++)
		{
			if(!enemies[i].IsDead)
				livingEnemies.Add(enemies[i].gameCharacter);
		}

		return livingEnemies;
	}

	public List<GameCharacter> GetEnemies()
	{
		List<GameCharacter> allEnemies = new List<GameCharacter>();

		for(int i = 0; i < enemies.Count; i++)
		{
			allEnemies.Add(enemies[i].gameCharacter);
		}

		return allEnemies;
	}

	public List<GameCharacter> GetFledEnemies()
	{
		List<GameCharacter> fledEnemies = new List<GameCharacter>();

		for(int i = 0; i < m_fledEnemies.Count; i++)
		{
			fledEnemies.Add(m_fledEnemies[i].gameCharacter);
		}

		return fledEnemies;
	}

	/// <summary>
	/// Swapping is offered only with three or more players.
	/// </summary>
	public bool CanShowSwap()
	{
		return players.Count >= 3;
	}

	public bool CanSwap(BattleCharacter character)
	{
		return CanShowSwap() && GetSwapTargets(character).Count > 0;
	}

	/// <summary>
	/// A target must differ from the source, not be paired with it, be active and be under player
	/// control.
	/// </summary>
	public List<BattleCharacter> GetSwapTargets(BattleCharacter source)
	{
		List<BattleCharacter> swapTargets = new List<BattleCharacter>();

		for(int i = 0; i < players.Count; i++)
		{
			if(players[i] != source && !players[i].gameCharacter.IsPaired(source.gameCharacter) && players[i].IsActive && players[i].ControlType == BattleSide.Player)
			{
				swapTargets.Add(players[i]);
			}
		}

		return swapTargets;
	}

	/// <summary>
	/// Exchanges nothing itself: both characters are re-placed from their gameCharacter.slot
	/// values, so those slots must already hold the swapped positions before the call.
	/// </summary>
	public void SwapCharacters(BattleCharacter character, BattleCharacter target)
	{
		character.SetStartPosition(character.gameCharacter.slot, BattleSide.Player);
		target.SetStartPosition(target.gameCharacter.slot, BattleSide.Player);

		character.view.transform.position = character.GetSlotPosition();
		character.view.transform.rotation = character.currentSlot.transform.rotation;

		target.view.transform.position = target.GetSlotPosition();
		target.view.transform.rotation = target.currentSlot.transform.rotation;
	}

	/// <summary>
	/// Returns the view of the first active character whose visual character ID matches under
	/// FoMGUID.IsID. Characters without a visual are skipped, and null is returned if none match.
	/// </summary>
	public BattleCharacterVisual GetActor(int characterID)
	{
		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].VisualManager.VisualCharacter != null && FoMGUID.IsID(characterID, activeCharacters[i].VisualManager.VisualCharacter.Character.ID))
				return activeCharacters[i].view;
		}

		return null;
	}

	public BattleCharacterVisual GetActorWithLocalizationID(int localizationID)
	{
		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i].VisualManager.VisualCharacter != null && FoMGUID.IsID(localizationID, activeCharacters[i].VisualManager.VisualCharacter.Character.m_localizationID))
				return activeCharacters[i].view;
		}

		return null;
	}

	/// <summary>
	/// Returns threshold when each player reaches it, otherwise threshold or threshold - 1
	/// depending on how many fall short and by how much. Example, threshold 10: levels 10,10,10,8
	/// have 1 of 4 short (0.25 &lt; 0.495) and lowest 8 &gt;= 8, so 10. Levels 10,8 give 0.5, so
	/// the other branch tests 8 &gt;= 9, which fails, giving 9.
	/// </summary>
	public int GetPartyLevel(int threshold)
	{
		int hasThreshold = 0;

		int notThreshold = 0;
		int lowestLevel = int.MaxValue;

		for(int i = 0; i < players.Count; i++)
		{
			int playerLevel = players[i].CurrentLevel;
			if(playerLevel >= threshold)
			{
				hasThreshold++;
			}
			else
			{
				notThreshold++;
				if(playerLevel < lowestLevel)
					lowestLevel = players[i].CurrentLevel;
			}
		}

		if(notThreshold > 0)
		{
			float notThresholdPercent = (float)notThreshold / (float)players.Count;
			if(notThresholdPercent < 0.495f)
			{
				if(lowestLevel >= threshold - 2)
				{
					return threshold;
				}
			}
			else if(lowestLevel >= threshold - 1)
			{
				return threshold;
			}

			return threshold - 1;
		}

		return threshold;
	}

	/// <summary>
	/// Destroys each active character's view object, then clears the lists. The null checks let it
	/// run before Init or InitiateBattle have created them.
	/// </summary>
	public void Reset()
	{
		for(int i = 0; i < activeCharacters.Count; i++)
		{
			if(activeCharacters[i] != null && activeCharacters[i].view != null)
			{
				
				Destroy(activeCharacters[i].view.gameObject);
			}
		}
		

		currentEnemyParty = null;
		if(players != null)
			players.Clear();
		if(enemies != null)
			enemies.Clear();
		if(activeCharacters != null)
			activeCharacters.Clear();
		if(m_friendships != null)
			m_friendships.Clear();
		if(inactivePlayers != null)
			inactivePlayers.Clear();
		if(m_fledPlayers != null)
			m_fledPlayers.Clear();
		if(m_fledEnemies != null)
			m_fledEnemies.Clear();
	}

	/// <summary>
	/// Uses GUILayout, so it must be called during an OnGUI pass; each active character's own debug
	/// GUI is drawn with 20 pixels between them.
	/// </summary>
	public void OnDebugGUI()
	{
		GUILayout.BeginVertical();
		GUILayout.Label("Characters");
		if(activeCharacters != null)
		{
			for(int i = 0; i < activeCharacters.Count; i++)
			{
				activeCharacters[i].OnDebugGUI();
				GUILayout.Space(20f);
			}
		}
		GUILayout.EndVertical();
	}
}
