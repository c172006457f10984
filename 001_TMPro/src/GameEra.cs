/*
 * Holds one era of the player's progress: the active party, parties swapped out, characters moved
 * to reserve, and the friendships between characters. It is built either from an era configuration
 * for a new game or from an era save. It rebuilds pairings whenever party membership or the
 * friendship list changes. GameFriendship tracks one friendship's experience, level, unlocked
 * perks, battle bond and special mode. GamePair joins the two characters in adjacent party slots
 * with the friendship that links them, if there is one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GameEra
{   
	/// <summary>
	/// Used with DatabaseLoader.PlayerParty.GetParty to build party configurations that have not
	/// been created yet, and to look up names for the debug view.
	/// </summary>
	public int eraID;
	
	/// <summary>
	/// The party in play; UpdateConnectedFriendships builds pairs only from this party's main
	/// characters.
	/// </summary>
	public GameParty gameParty;
	/// <summary>
	/// Parties swapped out by SetParty. They are kept whole so that switching back restores their
	/// state instead of rebuilding them from configuration.
	/// </summary>
	public List<GameParty> inactiveParties;
	
	/// <summary>
	/// Searched in list order by GetFriendship, so the first entry that holds both characters wins.
	/// </summary>
	public List<GameFriendship> friendships = new List<GameFriendship>();
	/// <summary>
	/// Era-level reserve, filled by RemovePartyMember and drained by GetAndRemoveCharacter. It is
	/// separate from gameParty.reserveCharacters.
	/// </summary>
	public List<GameCharacter> m_reserveCharacters = new List<GameCharacter>();

	/// <summary>
	/// The inventory is set up before CreateEra, which builds the party named by the party argument
	/// and the era's default friendships.
	/// </summary>
	public GameEra(PlayerParty.PartyEraConfiguration era, int party)
	{
      GameManager.InventoryManager.InitInventory(era.inventory);
		CreateEra(era, party);
	}
	
	/// <summary>
	/// Friendships are rebuilt before UpdateConnectedFriendships runs, because pairing looks them
	/// up; with the list still empty, every pair would get a null friendship.
	/// </summary>
	public GameEra(EraSave era)
	{
		eraID = era.ID;

        GameManager.InventoryManager.InitSave(era.Inventory);
		
     	gameParty = new GameParty(era.CurrentParty);
		inactiveParties = new List<GameParty>();
		
		for(int i=0;i<era.InactiveParties.Length;i++)
		{
			inactiveParties.Add(new GameParty(era.InactiveParties[i]));
		}

       m_reserveCharacters = new List<GameCharacter>();
       for (int i = 0; i < era.ReserveCharacters.Length; i++)
       {
           m_reserveCharacters.Add(new GameCharacter(era.ReserveCharacters[i]));
       }
		
		friendships = new List<GameFriendship>();
		
		foreach(FriendshipSave friendship in era.Friendships)
		{
			friendships.Add(new GameFriendship(friendship));
		}
		
		UpdateConnectedFriendships();
	}

   /// <summary>
   /// Checks the active party, each inactive party and the era reserve.
   /// </summary>
   public void ValidateCharacters()
   {
      gameParty.ValidateCharacters();
      for (int i = 0; i < inactiveParties.Count; i++)
      {
         inactiveParties[i].ValidateCharacters();
      }
      for (int i = 0; i < m_reserveCharacters.Count; i++)
      {
         m_reserveCharacters[i].ValidateCharacter();
      }
   }

	/// <summary>
	/// Leaves inactiveParties empty; m_reserveCharacters keeps its field initializer.
	/// </summary>
	void CreateEra(PlayerParty.PartyEraConfiguration era, int party)
	{	
		eraID = era.ID;
		
		PlayerParty.PartyConfiguration playerParty = era.GetParty(party);
		
		gameParty = new GameParty(playerParty);
		inactiveParties = new List<GameParty>();

		
		CreateDefaultFriendships(era);
	}
	
	/// <summary>
	/// Asking for the current party ID does nothing. Otherwise the current party is pushed onto the
	/// inactive list before GetParty, which pulls the wanted party back out of that list or creates
	/// it from the database. After a switch, pairs are rebuilt and the player visual is set from
	/// main character 0.
	/// </summary>
	public void SetParty(int party)
	{
		if(gameParty.partyID != party)
		{
			inactiveParties.Add(gameParty);
			
			GameParty p = GetParty(party);
			
			if(p != null)
			{
				gameParty = p;

				UpdateConnectedFriendships();

				GameManager.PlayerManager.SetCharacter(gameParty.GetMainCharacter(0).character.visualActor,true);
			}
		}
	}
	
	/// <summary>
	/// Returns null only when the party is neither inactive nor found in the database. A found
	/// inactive party is removed from the list, so it is never both active and inactive.
	/// </summary>
	private GameParty GetParty(int party)
	{
		GameParty foundParty = GetExistingParty(party);
		
		GameParty newParty = null;
		
		if(foundParty != null)
		{
			inactiveParties.Remove(foundParty);
			
			newParty = foundParty;
		}
		else
		{
			// make a new one
			PlayerParty.PartyConfiguration p = DatabaseLoader.PlayerParty.GetParty(eraID, party);
			
			if(p != null)
			{
				newParty = new GameParty(p);
			}
		}
		
		return newParty;
	}
	
	private GameParty GetExistingParty(int partyID)
	{
		for(int i=0;i<inactiveParties.Count;i++)
		{
			if(FoMGUID.IsID(inactiveParties[i].partyID,partyID)) 
			{
				return inactiveParties[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Replaces the whole list, so any existing friendship progress is discarded. Each ID in the
	/// era config is resolved through the Friendships database.
	/// </summary>
	public void CreateDefaultFriendships(PlayerParty.PartyEraConfiguration partyEra)
	{
		friendships = new List<GameFriendship>();
		
		for(int i=0;i<partyEra.friendships.Count;i++)
		{
			Friendship friendship = DatabaseLoader.Friendships.GetAsset(partyEra.friendships[i]);
			
			friendships.Add(new GameFriendship(friendship));
		}
		
		UpdateConnectedFriendships();
	}

	/// <summary>
	/// The loop visits i = 0 and i = 2, so the default slot table's entries 0 and 1 form the first
	/// pair and entries 2 and 3 form the second. A pair is made only when both slots hold a main
	/// character, and its friendship may be null if none links the two. A character whose partner
	/// slot is empty has its pairing cleared. Afterwards, party reserves lose any pairing, without
	/// the inBattle flag.
	/// </summary>
	public void UpdateConnectedFriendships(bool inBattle = false)
	{
		gameParty.gamePairs.Clear();
		for(int i=0;(i + 1)<4;i+=2)
		{
			GameCharacter char1 = GetCharacterAtSlot(DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots[i]);
			GameCharacter char2 = GetCharacterAtSlot(DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots[i + 1]);

			if(char1 != null && char2 != null)
			{
				GameFriendship friendship = GetFriendship(char1.character.ID,char2.character.ID);
				GamePair pair = new GamePair(char1,char2,friendship);
				gameParty.gamePairs.Add(pair);
				char1.SetPairing(pair, inBattle);
				char2.SetPairing(pair, inBattle);
			}
			else
			{
				if(char1 != null)
				{
					char1.SetPairing(null, inBattle);
				}

				if(char2 != null)
				{
					char2.SetPairing(null, inBattle);
				}
			}
		}

		for(int i=0; i < gameParty.reserveCharacters.Count; i++)
		{
			gameParty.reserveCharacters[i].SetPairing(null);
		}
	}

	/// <summary>
	/// Matches by character ID on the friendship asset, so the characters do not need to be loaded.
	/// </summary>
	public List<GameFriendship> GetFriendships(int id1)
	{
		List<GameFriendship> output = new List<GameFriendship>();
		
		for(int i=0;i<friendships.Count;i++)
		{
			if(friendships[i].friendship.HasCharacter(id1))
			{								
				output.Add(friendships[i]);
			}
		}
		
		return output;
	}

	/// <summary>
	/// Keeps friendships that contain the character and whose other member resolves through
	/// PartyManager to a live GameCharacter.
	/// </summary>
	public List<GameFriendship> GetValidFriendships(GameCharacter character)
	{
		List<GameFriendship> friendshipList = new List<GameFriendship>();
		for(int i = 0; i < friendships.Count; i++)
		{
			if(friendships[i].HasCharacter(character)
				&& friendships[i].GetFriend(character) != null)
			{
				friendshipList.Add(friendships[i]);
			}
		}
		return friendshipList;
	}
	
	private GameFriendship GetFriendship(int id1, int id2)
	{
		for(int i=0;i<friendships.Count;i++)
		{
			if(friendships[i].friendship.HasCharacter(id1) && friendships[i].friendship.HasCharacter(id2))
			{
				return friendships[i];
			}
		}
		
		return null;
	}	

	/// <summary>
	/// For each friendship of the character, it adds the other member's friend stat mod at that
	/// friendship's level. Entries whose other ID matches the current one are skipped.
	/// </summary>
	public void GetFriendsStatMods(int currentCharacter, Stats.StatRef stat, List<IStatContainer> statmods)
	{
		for (int i = 0; i < friendships.Count; i++)
		{
			if(friendships[i].friendship.HasCharacter(currentCharacter))
			{
				int otherChar = friendships[i].friendship.GetOtherCharacterID(currentCharacter);
				if (!FoMGUID.IsID(currentCharacter, otherChar))
				{
					var baseChar = DatabaseLoader.PlayerCharacters.GetAsset(otherChar);
					statmods.Add(baseChar.m_friendStatModificationProgress.GetStatMod(friendships[i].level, stat));
				}
			}
		}
	}

	/// <summary>
	/// An existing character is reused from an inactive party or the era reserve before a new one
	/// is created through the party. With averageOutLevel, the character is levelled one step at a
	/// time up to level 10; for example, a level 7 character gets three LevelUpCharacter calls.
	/// </summary>
	public void AddPartyMember(int characterID, int stanceIndex, bool averageOutLevel, SlotManager.Slots desiredSlot)
	{
		GameCharacter character = GetAndRemoveCharacter(characterID);
		if(character != null)
		{
			gameParty.AddPartyMember(character, desiredSlot);
		}
		else
		{
			character = gameParty.AddPartyMember(characterID, stanceIndex, desiredSlot);
		}
		if (averageOutLevel && character != null)
		{
			//If level is less than 10, boost it to 10
			while(character.GetLevel() < 10)
			{
				character.LevelUpCharacter();
			}
		}
		UpdateConnectedFriendships();
	}

	/// <summary>
	/// Only a successful removal moves the character to the era reserve and rebuilds pairs;
	/// otherwise null is returned and nothing changes.
	/// </summary>
	public GameCharacter RemovePartyMember(int characterID)
	{
		GameCharacter character = gameParty.RemovePartyMember(characterID);

		if(character != null)
		{
			m_reserveCharacters.Add(character);
			UpdateConnectedFriendships();
		}

		return character;
	}

	/// <summary>
	/// Inactive parties are searched first, stopping at the first party that gives the character
	/// up, and only then the era reserve. The result is removed from wherever it was found, and
	/// null is returned if it is found nowhere.
	/// </summary>
	public GameCharacter GetAndRemoveCharacter(int characterID)
	{
		GameCharacter character = null;
		for (int i = 0; i < inactiveParties.Count; i++)
		{
			character = inactiveParties[i].RemovePartyMember(characterID);
			if(character != null)
			{
				break;
			}
		}
		if (character == null)
		{
			for(int i = 0; i < m_reserveCharacters.Count; i++)
			{
				if(FoMGUID.IsID(characterID, m_reserveCharacters[i].character.ID))
				{
					character = m_reserveCharacters[i];
					m_reserveCharacters.RemoveAt(i);
					break;
				}
			}
		}
		return character;
	}

	/// <summary>
	/// Returns the first main character in the slot, or null if the slot is empty.
	/// </summary>
	private GameCharacter GetCharacterAtSlot(SlotManager.Slots slot)
	{
		for(int i=0; i < gameParty.mainCharacters.Count; i++)
		{
			if(gameParty.mainCharacters[i].slot == slot)
			{
				return gameParty.mainCharacters[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Duplicates are detected by reference to the same Friendship asset, so adding one twice
	/// leaves a single entry.
	/// </summary>
	public void AddFriendship(Friendship friendship)
	{
		if(!FriendshipExists(friendship))
		{
			friendships.Add(new GameFriendship(friendship));
			UpdateConnectedFriendships();
		}
	}
	
	public bool FriendshipExists(Friendship friendship)
	{
		for(int i=0;i<friendships.Count;i++)
		{
			if(friendships[i].friendship == friendship)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses Unity's immediate-mode GUILayout, so it has to run inside an OnGUI call.
	/// </summary>
	public void Debug()
	{
		if(gameParty != null)
		{
			GUILayout.Label("Era: " + DatabaseLoader.PlayerParty.GetPartyEra(eraID).Name);
			gameParty.Debug(DatabaseLoader.PlayerParty.GetParty(eraID,gameParty.partyID).Name);
			
			GUILayout.Space(10);
			
			GUILayout.Label("Inactive Parties");
			for(int i=0;i<inactiveParties.Count;i++)
			{
				inactiveParties[i].Debug(DatabaseLoader.PlayerParty.GetParty(eraID,inactiveParties[i].partyID).Name);
			}
		}
		else
		{
			GUILayout.Label("No Party Loaded");
		}
	}
}

public class GameFriendship
{
	/// <summary>
	/// Shared database asset that supplies XP thresholds, stat progression, perks and the two
	/// character IDs.
	/// </summary>
	public Friendship friendship;
	public Stats.CharacterStatSystem.FriendshipStats stats = new Stats.CharacterStatSystem.FriendshipStats();
	/// <summary>
	/// Always derived from experience through friendship.LevelForXP; ModifyFriendshipExperience
	/// raises it only after awarding skill points for the levels gained.
	/// </summary>
	public int level;
	/// <summary>
	/// Holds each ability at most once, because UpdateFriendPerks checks Contains before adding.
	/// </summary>
	private List<ActiveStatus> m_unlockedPerks = new List<ActiveStatus>();

	public GameFriendship(Friendship friendship) : this(friendship, 0)
	{

	}

	public GameFriendship(Friendship friendship, int experience)
	{
		this.friendship = friendship;
		this.level = friendship.LevelForXP(experience);
		// The experience is written straight into the stat, so it awards no skill points; the
		// perks unlocked are those of its level.
		stats.SetStat(Stats.Static.Experience, experience, Stats.Range.Normal);
		stats.SetStat(Stats.Friend.BattleBond, 0, Stats.Range.Current);
		UpdateFriendPerks();
	}

	/// <summary>
	/// Every saved stat is restored before the level is derived from the stored experience. Perks
	/// are then unlocked in loading mode, so they are not flagged as new entries.
	/// </summary>
	public GameFriendship(FriendshipSave save)
	{
		this.friendship = DatabaseLoader.Friendships.GetAsset(save.ID);
		foreach (var statSave in save.StatSaves)
		{
			stats.SetStat(Stats.GetStatRef(statSave.ID), statSave.Stat, statSave.Type);
		}
		level = friendship.LevelForXP(stats.GetStat(Stats.Static.Experience, Stats.Range.Normal));


		UpdateFriendPerks(true);
	}
	
	public List<ActiveStatus> GetUnlockedPerks()
	{
		return m_unlockedPerks;
	}

	/// <summary>
	/// In Normal range, the progression value for the current level is added to the stored stat;
	/// other ranges read only the stored stat. It returns true if either source had a value, and
	/// stat stays 0 if neither did.
	/// </summary>
	public bool GetBaseStat(Stats.StatRef statInfo, out int stat, Stats.Range range = Stats.Range.Normal)
	{
		bool success = false;
		stat = 0;

		if (range == Stats.Range.Normal && friendship.StatProgression.GetStat(statInfo, level, out stat))
		{
			success = true;
		}
		if (stats.GetStat(statInfo, range, out int friendStat))
		{
			stat += friendStat;
			success = true;
		}
		return success;
	}

	public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods)
	{
		statmods.Add(friendship.m_statModificationProgress.GetStatMod(level, stat));
	}

	/// <summary>
	/// Perks and the characters' friend perks are refreshed only when the level actually rises.
	/// </summary>
	public void AwardXP(int fxpAward)
	{
		int startingLevel = level;
		ModifyFriendshipExperience(fxpAward);
		int endingLevel = level;

		if(endingLevel > startingLevel)
		{
			UpdateFriendPerks();
			UpdateCharacters();
		}

	}

	/// <summary>
	/// Unlocks every perk whose required level has been reached and skips perks whose ability asset
	/// is missing.
	/// </summary>
	private void UpdateFriendPerks(bool loading = false)
	{
		for(int i = 0; i < friendship.perks.Count; i++)
		{
			if(level >= friendship.perks[i].level)
			{
				ActiveStatus ability = DatabaseLoader.ActiveStatuses.GetAsset(friendship.perks[i].ability);
				if(ability != null)
				{
					if(!m_unlockedPerks.Contains(ability))
					{
						m_unlockedPerks.Add(ability);
						if (!loading)
						{
							GameManager.NewEntryManager.SetPerkNew(friendship.ID, ability.ID);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A friend is refreshed only if its current pairing friendship is this one.
	/// </summary>
	public void UpdateCharacters()
	{
		GameCharacter gameChar1 = GetFirstFriend();
		if(gameChar1 != null && gameChar1.GetFriendship() == this)
		{
			gameChar1.UpdateFriendPerks();
		}
		GameCharacter gameChar2 = GetSecondFriend();
		if(gameChar2 != null && gameChar2.GetFriendship() == this)
		{
			gameChar2.UpdateFriendPerks();
		}
	}

	/// <summary>
	/// The award is clamped to the room left below max XP. For example, with max 100 and current
	/// 90, an award of 25 becomes 10, and a negative award becomes 0. Skill points are summed over
	/// every level gained: going from 1 to 3 adds the values for levels 2 and 3, and each loaded
	/// character of the friendship gets the sum.
	/// </summary>
	public void ModifyFriendshipExperience(int amount)
	{
		int maxExp = friendship.GetMaxXP();
		int currentFXP = stats.GetStat(Stats.Static.Experience, Stats.Range.Current);
		amount = Mathf.Clamp(amount, 0, maxExp - currentFXP);

		if(amount > 0)
		{
			stats.ModStat(Stats.Static.Experience, amount, Stats.Range.Normal, out int totalFXP);
			int newLevel = friendship.LevelForXP(totalFXP);
			if(newLevel > level)
			{
				int difference = newLevel - level;
				int skillPointsToAward = 0;
				for (int i = 0; i < difference; i++)
				{
					int skillPoints = 0;
					friendship.StatProgression.GetStat(Stats.Utility.SkillPoints, (level + (i + 1)), out skillPoints);
					skillPointsToAward += skillPoints;
				}
				if (skillPointsToAward > 0)
				{
					for (int i = 0; i < friendship.characters.Count; i++)
					{
						GameCharacter gamechar = GameManager.PartyManager.GetCharacter(friendship.characters[i]);
						if (gamechar != null)
						{
							gamechar.gameStats.AddSkillPoints(skillPointsToAward);
						}
					}
				}
				level = newLevel;
			}
		}
	}

   /// <summary>
   /// Level divided by 5.0, so level 2 gives 0.4.
   /// </summary>
   public float GetMaxLevelProgress()
   {
      return level / 5.0f;
   }

	public float GetLevelProgress()
	{
		return GetLevelProgress(stats.GetStat(Stats.Static.Experience, Stats.Range.Normal));
	}

	/// <summary>
	/// Uses a local level computed from fxp, not the field, so it can report progress for any
	/// experience value between that level's threshold and the next.
	/// </summary>
	public float GetLevelProgress(int fxp)
	{
		int level = friendship.LevelForXP(fxp);

		int currXP = friendship.XPForLevel(level);
		int nextXP = friendship.XPForLevel(level + 1);

		return FoMUtility.GetProgress(currXP,nextXP,fxp);
	}
	
	public void OnHitTarget(AbilityResult result)
	{

	}
	
	public void OnHitByAbility(AbilityResult result)
	{
		if(result.DoesApplyDeath())
		{				
			if(GetFirstFriend() == result.hitCharacter)
			{
				
			}
			else if(GetSecondFriend() == result.hitCharacter)
			{
				
				
			}

			if(!IsInSpecialMode())
			{
				int amt = 10;
				ReduceFP(-amt);
			}
			else
			{
				if(GetFirstFriend().IsDead || GetSecondFriend().IsDead)
				{
					ExitSpecialMode();
				}
				else if (GetSpecialPoints() > 0)
				{
					UseSpecialPoints(-1);
				}
			}
		}
		else if(result.DoesCureDeath())
		{

		}
	}

	/// <summary>
	/// The new value is clamped to BattleBond's min and max, and only the difference is applied.
	/// The result is true when ModStat reports zero in its out value.
	/// </summary>
	public bool ModifyFP(int amount)
	{
		bool baseSuccess = GetBaseStat(Stats.Friend.BattleBond, out int startingValue, Stats.Range.Current);
		int newValue = startingValue + amount;
		newValue = Mathf.Clamp(newValue, Stats.Friend.BattleBond.MinValue, Stats.Friend.BattleBond.MaxValue);
		int diff = newValue - startingValue;
		stats.ModStat(Stats.Friend.BattleBond, diff, Stats.Range.Current, out int remaining);
		if(remaining == 0)
		{
			return true;
		}
		return false;
	}

   public int GetMaxFP()
   {
      int maxFP;
      GetBaseStat(Stats.Friend.BattleBond, out maxFP, Stats.Range.Normal);
      return maxFP;
   }

   public int GetSpecialPoints()
   {
      GetBaseStat(Stats.Friend.SpecialBlips, out int specialPoints, Stats.Range.Current);
      return specialPoints;
   }

	public bool HasSpecialPoints(int amount)
	{
		GetBaseStat(Stats.Friend.SpecialBlips, out int specialPoints, Stats.Range.Current);
		return specialPoints >= amount;
	}

	public bool UseSpecialPoints(int amount)
	{
		stats.ModStat(Stats.Friend.SpecialBlips, amount, Stats.Range.Current, out int result);
		return result == 0;
	}

	public int GetFP()
	{
		GetBaseStat(Stats.Friend.BattleBond, out int currentFP, Stats.Range.Current);
		return currentFP;
	}
	
	/// <summary>
	/// Adds the rounded-up percentage of the FP stored by the last ResetFP.
	/// </summary>
	private void RecoverFP(int percent)
	{
		float amt = m_savedFP * (percent / 100.0f);

		ModifyFP(Mathf.CeilToInt(amt));
	}
	
	/// <summary>
	/// The percent is applied to current FP and rounded up before being added. A negative percent
	/// lowers FP: with FP 45 and -10, the change is ceil(-4.5) = -4, leaving 41.
	/// </summary>
	public void ReduceFP(int percent)
	{		
		float amt = GetFP() * (percent / 100.0f);

		ModifyFP(Mathf.CeilToInt(amt));
	}
	
	/// <summary>
	/// For example, level 2 gives 30 - 8 = 22, and level 8 gives -2, which is clamped to 0.
	/// </summary>
	public int GetPercentReductionForSwapping(int level)
	{
		int amt = 30 - (level * 4);
		amt = Mathf.Clamp(amt, 0, 100);
		
		return amt;
	}
	
	/// <summary>
	/// FP captured by ResetFP before battle bond is zeroed; RecoverFP reads it.
	/// </summary>
	private int m_savedFP = 0;

	public void ResetFP()
	{
		m_savedFP = GetFP();
		stats.SetStat(Stats.Friend.BattleBond, 0, Stats.Range.Current);
	}
	
	/// <summary>
	/// Resolved through PartyManager each call, so the result is null when that character is not
	/// loaded.
	/// </summary>
	public GameCharacter GetFirstFriend()
	{
		return GameManager.PartyManager.GetCharacter(friendship.characters[0]);
	}
	
	public GameCharacter GetSecondFriend()
	{
		return GameManager.PartyManager.GetCharacter(friendship.characters[1]);
	}

	public GameCharacter GetFriend(GameCharacter character)
	{
		if(GetFirstFriend() == character)
		{
			return GetSecondFriend();
		}
		else if(GetSecondFriend() == character)
		{
			return GetFirstFriend();
		}

		return null;
	}

	public bool HasCharacter(GameCharacter character)
	{
		return GetFirstFriend() == character || GetSecondFriend() == character; 
	}
	
	public bool IsFPFull()
	{
		return GetFP() >= GetMaxFP();
	}

	public bool HasSpecialPoints()
	{
		return stats.GetStat(Stats.Friend.SpecialBlips, Stats.Range.Current) > 0;
	}
	
	public bool IsSpecialActive()
	{
		return m_inSpecialMode && HasSpecialPoints();
	}
	
	public bool IsInSpecialMode()
	{
		return m_inSpecialMode;
	}
	
	/// <summary>
	/// The current FP is saved and zeroed, then special points are set to the friendship level,
	/// with a minimum of 1 at level 0. Calling this while already in special mode does nothing.
	/// </summary>
	public void EnterSpecialMode()
	{
		if(!m_inSpecialMode)
		{
			ResetFP();
			if (level == 0)
			{
				// give one special.
				stats.SetStat(Stats.Friend.SpecialBlips, 1, Stats.Range.Normal);
				stats.SetStat(Stats.Friend.SpecialBlips, 1, Stats.Range.Current);
			}
			else
			{
				stats.SetStat(Stats.Friend.SpecialBlips, level, Stats.Range.Normal);
				stats.SetStat(Stats.Friend.SpecialBlips, level, Stats.Range.Current);
			}
			m_inSpecialMode = true;
		}
	}
	
	/// <summary>
	/// FP is saved and zeroed again, and the Normal special points are set to 0.
	/// </summary>
	public void ExitSpecialMode()
	{
		if(m_inSpecialMode)
		{
			ResetFP();
			stats.SetStat(Stats.Friend.SpecialBlips, 0, Stats.Range.Normal);
			m_inSpecialMode = false;
		}
	}

	/// <summary>
	/// True while special mode still has points left, or when FP has reached its maximum.
	/// </summary>
	public bool CanEnterSpecial()
	{
		if (IsSpecialActive())
		{
			return true;
		}
		if (IsFPFull())
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Set only by EnterSpecialMode and cleared only by ExitSpecialMode.
	/// </summary>
	private bool m_inSpecialMode;
	
	/// <summary>
	/// In special mode this is the ratio of points left to level; otherwise it is the ratio of FP
	/// to max FP.
	/// </summary>
	public float GetFPView()
	{
		if(m_inSpecialMode)
		{
			return (float)(GetSpecialPoints()) / (float)level;
		}
		else
		{
			return (float)GetFP() / (float)GetMaxFP();
		}
	}

	/// <summary>
	/// The Experience value in the progression table for the next level is the target, and the gap
	/// from current experience is awarded through AwardXP, which clamps it and awards skill points.
	/// </summary>
	public void LevelUp()
	{
		int currExp = stats.GetStat(Stats.Static.Experience, Stats.Range.Normal);
		int newExp = 0;
		friendship.StatProgression.GetStat(Stats.Static.Experience, level + 1, out newExp);
		int fxpToAward = newExp - currExp;
		AwardXP(fxpToAward);
	}
}

/// <summary>
/// Two characters in linked slots; friendship is null when the database has none for the two.
/// </summary>
public class GamePair
{
    public GameCharacter character1;
    public GameCharacter character2;
    public GameFriendship friendship;

    public GamePair(GameCharacter character1, GameCharacter character2, GameFriendship friendship)
    {
        this.character1 = character1;
        this.character2 = character2;
        this.friendship = friendship;
    }

    /// <summary>
    /// True only when both characters have a non-null pairing and it is the same pair object.
    /// </summary>
    public static bool IsPaired(GameCharacter character1, GameCharacter character2)
    {
        return character1.pairing != null && character2.pairing != null && character1.pairing == character2.pairing;
    }

    /// <summary>
    /// Unlike IsInPair, this also requires the pair to have a friendship.
    /// </summary>
    public bool IsFriend(GameCharacter target)
    {
        return ((character1 == target || character2 == target) && friendship != null);
    }

    public bool IsInPair(GameCharacter target)
    {
        return (character1 == target || character2 == target);
    }

    public bool IsFriendshipAlive()
    {
        if(friendship != null)
        {
            return !character1.IsDead && !character2.IsDead;
        }

        return false;
    }

    public bool IsFriendshipActive()
    {
        if(friendship != null)
        {
            return character1.IsActive && character2.IsActive;
        }

        return false;
    }

	public bool HasValidSpecialStances()
	{
		return character1.stances.HasValidSpecialStance() && character2.stances.HasValidSpecialStance();
	}

    /// <summary>
    /// Returns null for pairs without a friendship; GetNeighbour returns the other character either
    /// way.
    /// </summary>
    public GameCharacter GetFriend(GameCharacter target)
    {
        if(friendship != null)
        {
            return GetNeighbour(target);
        }

        return null;
    }

    public GameCharacter GetNeighbour(GameCharacter target)
    {
        if(character1 == target)
        {
            return character2;
        }
        else if(character2 == target)
        {
            return character1;
        }

        return null;
    }

	/// <summary>
	/// The source argument is not read; only the friendship's own stat mod at its level is added.
	/// </summary>
	public void GetStatMods(Stats.StatRef stat, GameCharacter source, List<IStatContainer> statmods)
	{
		if (friendship != null)
		{
			friendship.GetStatMods(stat, statmods);
		}
	}
}
