/*
 * Holds a player party as two lists: main characters, who sit in battle slots, and reserve
 * characters, plus a combined list used for validation. A party is built either from a
 * configuration or from a save. From a configuration, each character is pulled from the party
 * manager or created fresh from the player character database. From a save, each character is
 * built from its saved data. SetCharacterAtSlot moves a character into the main list when it takes
 * a real slot and into reserve when its slot becomes Non. Slot searches and ordered views follow
 * the default slot order in the global player settings.
 */
using UnityEngine;
using System.Collections.Generic;



public class GameParty
{
	/// <summary>
	/// Set from the configuration or save ID in BaseInit.
	/// </summary>
	public int partyID = 0;

	/// <summary>
	/// Kept in insertion order, not slot order; GetOrderedMainParty gives the slot-ordered view.
	/// </summary>
	public List<GameCharacter> mainCharacters;
	public List<GameCharacter> reserveCharacters;

	/// <summary>
	/// Every character added by Init, LoadSavedParty or AddToAvailableSpot is appended here too.
	/// MoveToMainCharacters and MoveToReserveCharacters do not touch it, so a character stays
	/// listed while moving between main and reserve. ValidateCharacters walks this list.
	/// </summary>
	public List<GameCharacter> m_allCharacters;


	// Pairs
	public List<GamePair> gamePairs;


	/// <summary>
	/// BaseInit must run first because Init adds to the lists it creates.
	/// </summary>
	public GameParty(PlayerParty.PartyConfiguration party)
	{
		BaseInit(party.ID);
		Init (party);
	}

	public GameParty(PartySave party)
	{
		BaseInit(party.ID);
		LoadSavedParty(party);
	}

	/// <summary>
	/// Searches main before reserve and takes the first match by plain ID equality. It removes the
	/// match from its own list and from m_allCharacters and returns null when nothing matches.
	/// </summary>
	GameCharacter GetAndRemoveCharacter(int id)
	{
		for(int i =0; i < mainCharacters.Count; i++)
		{
			if(mainCharacters[i] != null && mainCharacters[i].character.ID == id)
			{
				GameCharacter character = mainCharacters[i];
				mainCharacters.RemoveAt(i);
				m_allCharacters.Remove(character);
				return character;
			}
		}

		for(int i =0; i < reserveCharacters.Count; i++)
		{
			if(reserveCharacters[i] != null && reserveCharacters[i].character.ID == id)
			{
				GameCharacter character = reserveCharacters[i];
				reserveCharacters.RemoveAt(i);
				m_allCharacters.Remove(character);
				return character;
			}
		}

		return null;

	}

	/// <summary>
	/// Same search order as GetAndRemoveCharacter, skipping null entries, but the lists are left
	/// untouched.
	/// </summary>
	public GameCharacter GetCharacter(int id)
	{
		for(int i =0; i < mainCharacters.Count; i++)
		{
			if(mainCharacters[i] != null && mainCharacters[i].character.ID == id)
			{
				return mainCharacters[i];
			}
		}
		
		for(int i =0; i < reserveCharacters.Count; i++)
		{
			if(reserveCharacters[i] != null && reserveCharacters[i].character.ID == id)
			{
				return reserveCharacters[i];
			}
		}
		
		return null;		
	}

	public void LoadSavedParty(PartySave party)
	{
		// Main and reserve are emptied first, so loading replaces the party rather than merging;
		// Combine is the merging path.
		CleanParty();

		for(int i = 0; i < party.ActiveCharacters.Length; i++)
		{
			// Null entries in the saved arrays are skipped, so a sparse save yields a shorter
			// list.
			if(party.ActiveCharacters[i] != null)
			{
				GameCharacter newCharacter = new GameCharacter(party.ActiveCharacters[i]);

				mainCharacters.Add(newCharacter);
				m_allCharacters.Add(newCharacter);
			}
		}

		for(int i = 0; i < party.ReserveCharacters.Length; i++)
		{
			if(party.ReserveCharacters[i] != null)
			{
				GameCharacter newCharacter = new GameCharacter(party.ReserveCharacters[i]);
				
				reserveCharacters.Add(newCharacter);
				m_allCharacters.Add(newCharacter);
			}
		}
	}

	/// <summary>
	/// Creates empty lists so every later method can use them without null checks.
	/// </summary>
	void BaseInit(int ID)
	{
		partyID = ID;
		mainCharacters = new List<GameCharacter>();
		reserveCharacters = new List<GameCharacter>();
		m_allCharacters = new List<GameCharacter>();

		gamePairs = new List<GamePair>();
	}

	/// <summary>
	/// The character at position i of the configured main list gets the default slot for i; for
	/// example, the third entry gets GetDefaultSlot(2). The party manager's character is reused
	/// when one comes back. Otherwise a new level 0 character is created, and an ID with no
	/// database asset is dropped.
	/// </summary>
	void Init(PlayerParty.PartyConfiguration partyConfiguration)
	{
		for(int i =0; i < partyConfiguration.main.Count; i ++ )
		{
			GameCharacter character = GameManager.PartyManager.GetAndRemoveCharacter(partyConfiguration.main[i].id);
			if(character != null)
			{
				character.slot = DatabaseLoader.GlobalSettings.playerSettings.GetDefaultSlot(i);
				mainCharacters.Add(character);
				m_allCharacters.Add(character);
			}
			else
			{
				character = CreateNewGameCharacter(partyConfiguration.main[i].id, partyConfiguration.main[i].stance, DatabaseLoader.GlobalSettings.playerSettings.GetDefaultSlot(i), BattleSide.Player);

				if(character != null)
				{
					mainCharacters.Add(character);
					m_allCharacters.Add(character);
				}
			}
		}

		for(int i =0; i < partyConfiguration.reserve.Count; i++ )
		{
			GameCharacter character = GameManager.PartyManager.GetAndRemoveCharacter(partyConfiguration.reserve[i].id);
			if(character != null)
			{
				// Reserve entries always get slot Non, whether reused or created.
				character.slot = SlotManager.Slots.Non;
				reserveCharacters.Add(character);
				m_allCharacters.Add(character);
			}
			else
			{
				character = CreateNewGameCharacter(partyConfiguration.reserve[i].id, partyConfiguration.reserve[i].stance, SlotManager.Slots.Non, BattleSide.Player);

				if(character != null)
				{
					reserveCharacters.Add(character);
					m_allCharacters.Add(character);
				}
			}
		}
	}

	/// <summary>
	/// Creates the character at level 0.
	/// </summary>
	GameCharacter CreateNewGameCharacter(int characterID, int stanceIndex, SlotManager.Slots slot, BattleSide side)
	{
		return CreateNewGameCharacter(characterID, stanceIndex, slot, 0, side);
	}

	GameCharacter CreateNewGameCharacter(int characterID, int stanceIndex, SlotManager.Slots slot, int level, BattleSide side)
	{
		// Returns null when the database has no asset for the ID, so callers must check.
		BaseCharacter info = DatabaseLoader.PlayerCharacters.GetAsset(characterID);
		if(info != null)
		{
			GameCharacter gameChar = new GameCharacter (info, level, stanceIndex, slot, side);
			return gameChar;
		}

		return null;
	}

	/// <summary>
	/// Fills main up to four, then reserve up to four; when both hold four, the character is not
	/// added anywhere. With 4 main and 2 reserve, a new character becomes the third reserve member.
	/// </summary>
	void AddToAvailableSpot(GameCharacter character, SlotManager.Slots desiredSlot = SlotManager.Slots.Non)
	{
		if(mainCharacters.Count < 4)
		{
			// If every default slot is taken and the desired one is busy, this returns Non, and
			// the character still joins the main list.
			SlotManager.Slots slot = GetAvailableSlot(desiredSlot);
			character.slot = slot;
			mainCharacters.Add(character);
			m_allCharacters.Add(character);
		}
		else if(reserveCharacters.Count < 4)
		{
			character.slot = SlotManager.Slots.Non;
			reserveCharacters.Add(character);
			m_allCharacters.Add(character);
		}
	}

	/// <summary>
	/// Returns the desired slot if no main character holds it, else the first free default slot in
	/// settings order, else Non. With defaults [A, B, C, D], A and C taken, and C desired, the
	/// result is B.
	/// </summary>
	SlotManager.Slots GetAvailableSlot(SlotManager.Slots desiredSlot = SlotManager.Slots.Non)
	{
		if(desiredSlot != SlotManager.Slots.Non)
		{
			bool inUse = false;
			for(int checkSlot = 0; checkSlot < mainCharacters.Count; checkSlot ++)
			{
				if(mainCharacters[checkSlot].slot == desiredSlot)
				{
					inUse = true;
					break;
				}
			}
			
			if(!inUse)
			{
				return desiredSlot;
			}
		}

		List <SlotManager.Slots> partySlots = DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots;


		for(int i =0; i < partySlots.Count; i ++)
		{
			bool inUse = false;
			for(int checkSlot = 0; checkSlot < mainCharacters.Count; checkSlot ++)
			{
				if(mainCharacters[checkSlot].slot == partySlots[i])
				{
					inUse = true;
					break;
				}
			}

			if(!inUse)
			{
				return partySlots[i];
			}
		}

		return SlotManager.Slots.Non;
	}

	/// <summary>
	/// Rests every main and reserve character with the same restore info.
	/// </summary>
	public void RestCharacters(ActionRecoverHealth.RestoreInfo restoreInfo)
	{
		for(int i = 0; i < mainCharacters.Count; i ++)
		{
				mainCharacters[i].RestCharacter(restoreInfo);
		}
		for(int i = 0; i < reserveCharacters.Count; i ++)
		{
			reserveCharacters[i].RestCharacter(restoreInfo);
		}
	}


	/// <summary>
	/// Gets the ordered main party always in the definied order in the game settings.
	/// </summary>
	/// <returns>The ordered main party.</returns>
	public List<GameCharacter> GetOrderedMainParty()
	{
		List <SlotManager.Slots> partySlots = DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots;
		// Gets one entry per default slot, with null where no main character sits, so indexes
		// match slot order.
		List<GameCharacter> orderedList = new List<GameCharacter>(partySlots.Count);
		for(int i = 0; i < partySlots.Count; i ++)
		{
			GameCharacter character = GetCharacterAtSlot(partySlots[i]);
			orderedList.Add(character);
		}
		return orderedList;
	}

	/// <summary>
	/// Returns the first main character in that slot; only the main list is searched.
	/// </summary>
	public GameCharacter GetCharacterAtSlot(SlotManager.Slots slot)
	{
		for(int i = 0; i < mainCharacters.Count; i ++)
		{
			if(mainCharacters[i].slot == slot)
			{
				return mainCharacters[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing if either character is null. When they are not friends, each one that has a
	/// friend gets ReduceFP called on its friendship before the move. If char2 has no slot, char2
	/// takes char1's slot and char1 falls to reserve. Otherwise char1 takes char2's slot and char2
	/// gets char1's old slot.
	/// </summary>
	public void SwapCharacters(GameCharacter char1, GameCharacter char2)
	{
		if(char1 != null && char2 != null)
		{
			if(!char1.IsFriend(char2))
			{
				if(char1.HasFriend())
				{
					int passMod = char1.pairing.friendship.GetPercentReductionForSwapping(char1.pairing.friendship.level);
					char1.pairing.friendship.ReduceFP(-5);
				}
				if(char2.HasFriend())
				{
					int passMod = char2.pairing.friendship.GetPercentReductionForSwapping(char2.pairing.friendship.level);
					char2.pairing.friendship.ReduceFP(-5);
				}
			}
			if(char2.slot == SlotManager.Slots.Non)
			{
				SetCharacterAtSlot(char2, char1.slot);
			}
			else
			{
				SetCharacterAtSlot(char1, char2.slot);
			}
		}
	}

	/// <summary>
	/// An index outside the default slot list is ignored.
	/// </summary>
	public void SetCharacterAtSlotIndex(GameCharacter character, int index)
	{
		List <SlotManager.Slots> partySlots = DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots;
		if(index >= 0 && index < partySlots.Count)
		{
			SetCharacterAtSlot(character, partySlots[index]);
		}
	}

	/// <summary>
	/// Expects a non-null character and does nothing if it already holds the slot. An occupant of
	/// the target slot inherits the character's old slot and goes to reserve if that old slot was
	/// Non. Example: reserve R moves to slot S held by M; M gets Non and moves to reserve, R joins
	/// main, then R gets S.
	/// </summary>
	public void SetCharacterAtSlot(GameCharacter character, SlotManager.Slots slot)
	{
		if(character.slot != slot)
		{
			if(slot != SlotManager.Slots.Non)
			{
				GameCharacter currentChar = GetCharacterAtSlot(slot);
				if(currentChar != null)
				{
					currentChar.slot = character.slot;

					if(currentChar.slot == SlotManager.Slots.Non)
					{
						MoveToReserveCharacters(currentChar);
					}
				}
				if(character.slot == SlotManager.Slots.Non)
				{
					MoveToMainCharacters(character);
				}
			}
			else
			{
				// Moving to Non sends the character to reserve.
				MoveToReserveCharacters(character);
			}

			// Assigned last because the branches above read the character's old slot.
			character.slot = slot;
		}
	}

	/// <summary>
	/// Neither move helper changes slot or m_allCharacters; SetCharacterAtSlot sets the slot.
	/// </summary>
	void MoveToMainCharacters(GameCharacter character)
	{
		mainCharacters.Add(character);
		reserveCharacters.Remove(character);
	}

	void MoveToReserveCharacters(GameCharacter character)
	{
		mainCharacters.Remove(character);
		reserveCharacters.Add(character);
	}
	
	/// <summary>
	/// Indexes the main list in insertion order, not slot order.
	/// </summary>
	public GameCharacter GetMainCharacter(int index)
	{
		if(index >= 0 && index < mainCharacters.Count)
		{
			return mainCharacters[index];
		}
		return null;
	}

	/// <summary>
	/// Rebuilds the slot-ordered list on every call, so index 0 is the first default slot.
	/// </summary>
	public GameCharacter GetOrderedMainCharacter(int index)
	{
		List<GameCharacter> orderedChars = GetOrderedMainParty();
		if(index >= 0 && index < orderedChars.Count)
		{
			return orderedChars[index];
		}
		return null;
	}
	
	public GameCharacter GetReserveCharacter(int index)
	{
		if(index >= 0 && index < reserveCharacters.Count)
		{
			return reserveCharacters[index];
		}
		return null;
	}
	
	/// <summary>
	/// Returns null when the ID is already in the party or has no database asset. Otherwise the
	/// character is created at level 0 with slot Non, validated, then placed.
	/// </summary>
	public GameCharacter AddPartyMember(int characterID, int stanceIndex, SlotManager.Slots desiredSlot)
	{
		if(!HasCharacter(characterID))
		{
			GameCharacter newCharacter = CreateNewGameCharacter(characterID, stanceIndex, SlotManager.Slots.Non, BattleSide.Player);
			if(newCharacter != null)
			{
				newCharacter.ValidateCharacter();
				AddPartyMember(newCharacter, desiredSlot);
			}
			return newCharacter;
		}
		return null;
	}

	public void AddPartyMember(GameCharacter character, SlotManager.Slots desiredSlot)
	{
		AddToAvailableSpot(character, desiredSlot);
		// DLCs are revalidated after every added member.
		GameManager.DLCManager.ValidateDLCs();
	}
	
	public GameCharacter RemovePartyMember(int characterID)
	{
		return GetAndRemoveCharacter(characterID);
	}
	
	public void CleanParty()
	{
		if(mainCharacters != null)
			mainCharacters.Clear();
		if(reserveCharacters != null)
			reserveCharacters.Clear();
	}

	public bool HasCharacters()
	{
		if(mainCharacters.Count > 0)
		{
			return true;
		}
		if(reserveCharacters.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares IDs with FoMGUID.IsID, unlike the plain equality in GetCharacter.
	/// </summary>
	public bool HasCharacter(int characterID)
	{
		for(int i = 0; i < mainCharacters.Count; i ++)
		{
			if(FoMGUID.IsID(mainCharacters[i].character.ID, characterID))
			{
				return true;
			}
		}
		for(int i = 0; i < reserveCharacters.Count; i ++)
		{
			if(FoMGUID.IsID(reserveCharacters[i].character.ID, characterID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds saved characters to the existing party without clearing it. Each one goes through
	/// AddToAvailableSpot with no desired slot, so saved actives can land in reserve and characters
	/// beyond eight are not added. Always returns true.
	/// </summary>
	public bool Combine(PartySave savedParty)
	{
		for(int i = 0; i < savedParty.ActiveCharacters.Length; i++)
		{
			if(savedParty.ActiveCharacters[i] != null)
			{
				GameCharacter newCharacter = new GameCharacter(savedParty.ActiveCharacters[i]);
				AddToAvailableSpot(newCharacter);
			}
		}
		
		for(int i = 0; i < savedParty.ReserveCharacters.Length; i++)
		{
			if(savedParty.ReserveCharacters[i] != null)
			{
				GameCharacter newCharacter = new GameCharacter(savedParty.ReserveCharacters[i]);
				AddToAvailableSpot(newCharacter);
			}
		}
		
		return true;
	}

	public void ValidateCharacters()
	{
		for(int i = 0;i < m_allCharacters.Count; i++)
		{
			m_allCharacters[i].ValidateCharacter();
		}
	}
	

	/// <summary>
	/// Scroll position kept between GUI frames.
	/// </summary>
	Vector2 debugScroll;
	/// <summary>
	/// Uses immediate-mode GUILayout calls, so it must run inside an OnGUI pass.
	/// </summary>
	public void Debug(string name)
	{
		GUILayout.Label ("GameParty: " + name);
		GUILayout.Space (10);
		
		debugScroll = GUILayout.BeginScrollView(debugScroll, false, false);
		GUILayout.Label ("Main Characters");
		for(int i = 0; i < mainCharacters.Count; i++)
		{
			mainCharacters[i].OnDebugGUI();
		}
		
		GUILayout.Space (20);
		
		GUILayout.Label ("Reserve Characters");
		for(int i = 0; i < reserveCharacters.Count; i++)
		{
			reserveCharacters[i].OnDebugGUI();
		}
		
		GUILayout.EndScrollView();	
	}

}
