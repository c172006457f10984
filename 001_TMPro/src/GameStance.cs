/*
 * Holds one stance of a game character: its stance data, weapon, passive perks, stat
 * modifications, and abilities split into a learned list and up to eight equipped slots. Both
 * constructors set the weapon and slot list and then call LearnAbilities. That call rebuilds the
 * learned list from the stance data and current ammo inventory and then fills slots through
 * UpdateEquippedAbilities. Changing weapon swaps its perks in and out of the shared perk
 * container. Battle callbacks and stat queries forward to the perk container and the stance data.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStance
{
	/// <summary>
	/// Rune stats are added and subtracted here in the Normal range by LearnStat and UnLearnStat,
	/// and read by GetBaseStat.
	/// </summary>
	public Stats.CharacterStatSystem.StanceStats stats = new Stats.CharacterStatSystem.StanceStats();
	public DatabaseCharacterStance stanceInfo;
	/// <summary>
	/// Source of the hidden flag; IsValid requires it.
	/// </summary>
	CharacterStanceSettings.StanceSettings m_stanceSettings;

	public GameWeapon weapon;
	/// <summary>
	/// One container for perks from the stance, the weapon and learned runes; weapon perks are
	/// removed one by one when the weapon changes.
	/// </summary>
	public GameCharacter.GamePerks m_passiveAbilities;

	/// <summary>
	/// Slot list whose index is the slot position; entries may be null. AutoEquip and
	/// Equip(AbilityInfoStat, int) never grow it past m_maxEquipped.
	/// </summary>
	public List <AbilityInfoStat> equippedAbilityInfos;
	public List <AbilityInfoStat> learnedAbilities;
	public const int m_maxEquipped = 8;
	// The stance after Ranged (0) and Melee (1), see BattleCharacter.BattleStance.
	public const int STANCE_SUPER = 2;

	/// <summary>
	/// Same length as the slot list, with null where a slot is empty; rebuilt on each read.
	/// </summary>
	public BaseAbility[] equippedAbilities
	{
		get
		{
			BaseAbility[] abilities = new BaseAbility[equippedAbilityInfos.Count];
			for(int i = 0; i < abilities.Length; i++)
			{
				if(equippedAbilityInfos[i] != null)
					abilities[i] = equippedAbilityInfos[i].Ability;
			}
			return abilities;
		}
	}

	/// <summary>
	/// Equipped entries come first in slot order, nulls included, then learned abilities not
	/// already equipped. Equipped [X, null] with learned [X, Y] gives [X, null, Y].
	/// </summary>
	public List<AbilityInfoStat> orderedAbilityInfos
	{
		get
		{
			List<AbilityInfoStat> orderedAbilities = FoMUtility.CopyList(equippedAbilityInfos);
			for(int i = 0; i < learnedAbilities.Count; i++)
			{
				if(!ContainsAbilityID(orderedAbilities, learnedAbilities[i].ability))
				{
					orderedAbilities.Add(learnedAbilities[i]);
				}
			}
			return orderedAbilities;
		}
	}

	/// <summary>
	/// Skips nulls and compares ability IDs with plain equality.
	/// </summary>
	bool ContainsAbilityID(List<AbilityInfoStat> ordered, int abilityID)
	{
		bool found = false;
		for(int j = 0; j < ordered.Count; j++)
		{
			if(ordered[j] != null)
			{
				if(ordered[j].ability == abilityID)
				{
					found = true;
					break;
				}
			}
		}
		return found;
	}

	public bool IsEquipped(AbilityInfoStat ability)
	{
		if(ability == null)
			return false;
		return ContainsAbilityID(equippedAbilityInfos, ability.ability);
	}

	/// <summary>
	/// Expects a non-null ability.
	/// </summary>
	public bool IsEquipped(BaseAbility ability)
	{
		for(int i = 0; i < equippedAbilityInfos.Count; i++)
		{
			if(equippedAbilityInfos[i] != null)
			{
				if(equippedAbilityInfos[i].ability == ability.ID)
					return true;
			}
		}
		return false;
	}


	public GameCharacter character;

	public GameStance (GameCharacter character, CharacterStanceSettings.StanceSettings stanceSettings)
	{
		this.character = character;
		stanceInfo = DatabaseLoader.Stances.GetAsset (stanceSettings.stanceID);
		weapon = new GameWeapon(stanceSettings.weaponID);
		// The perk container must exist before Equip, which applies the weapon's perks into it.
		m_passiveAbilities = new GameCharacter.GamePerks(character);


		Equip(stanceSettings.weaponID);
		// Created before LearnAbilities, whose slot update writes into it.
		equippedAbilityInfos = new List<AbilityInfoStat>();

		m_stanceSettings = stanceSettings;

		LearnAbilities();
	}

	public GameStance (GameCharacter character, StanceSave save)
	{		
		this.character = character;
		m_stanceSettings = character.character.startStances.stances[save.Index];

		stanceInfo = DatabaseLoader.Stances.GetAsset(save.ID);
	
		// Indexes at or beyond the cap and empty IDs are skipped. AutoEquip fills the first null
		// slot or appends, so gaps close: saved [A, empty, B] becomes [A, B].
		equippedAbilityInfos = new List<AbilityInfoStat>(save.EquippedAbilities.Length);
		for(int i = 0; i < save.EquippedAbilities.Length; i++)
		{
			if(CanEquipAt(i) && !FoMGUID.IsEmpty(save.EquippedAbilities[i]))
			{
				AutoEquip(new AbilityInfoStat(save.EquippedAbilities[i]));
			}
		}

		
		m_passiveAbilities = new GameCharacter.GamePerks(character);
		
		Equip(save.Weapon);

		LearnAbilities();
	}

	/// <summary>
	/// Only the upper bound is checked here; Equip(AbilityInfoStat, int) rejects negative indexes
	/// separately.
	/// </summary>
	public static bool CanEquipAt(int index)
	{
		if(index >= m_maxEquipped)
			return false;
		return true;
	}

	/// <summary>
	/// Skips a null ability or character and duplicates by ID. Reuses the first empty slot before
	/// appending, and drops the ability once eight slots exist.
	/// </summary>
	public void AutoEquip(AbilityInfoStat ability)
	{	
		if(!CanEquip(ability.Ability))
			return;

		if(IsEquipped(ability))
			return;

		for(int i =0; i < equippedAbilityInfos.Count; i++)
		{
			if(equippedAbilityInfos[i] == null)
			{
				equippedAbilityInfos[i] = ability;
				return;
			}
		}

		if(equippedAbilityInfos.Count >= m_maxEquipped)
			return;

		equippedAbilityInfos.Add(ability);	
	}

	public void LearnAbilities()
	{
		// Rebuilt from scratch on each call; returning early leaves it empty and skips the ammo
		// and slot updates.
		learnedAbilities = new List<AbilityInfoStat>();

		if(character == null)
			return;


		if(character.character == null)
			return;


		// With the rune grid, only stance abilities that need ammo with a known crafting recipe
		// are learned. Otherwise every stance ability is learned once by ID. Stance perks are
		// applied in both branches.
		if(character.character.m_useRuneGrid)
		{
			for(int i = 0; i < stanceInfo.abilities.Count; i++)
			{
				BaseAbility ability = DatabaseLoader.Abilities.GetAsset(stanceInfo.abilities[i].ability);
				if(ability && ability.itemRequired.type == InventoryManager.ItemType.Ammo 
				   && GameManager.CraftingManager.HasRecipeForItem(ability.itemRequired)
				   )
				{
					learnedAbilities.Add(new AbilityInfoStat(stanceInfo.abilities[i].ability));
				}
			}

			for(int i = 0; i < stanceInfo.m_passiveAbilities.Count; i++)
			{
				m_passiveAbilities.ApplyPerk(stanceInfo.m_passiveAbilities[i].ability, false);
			}
		}
		else if(stanceInfo != null && stanceInfo.abilities != null)
		{
			for(int i = 0; i < stanceInfo.abilities.Count; i++)
			{
				if(!learnedAbilities.Exists(x => x.ability == stanceInfo.abilities[i].ability))
				{
					learnedAbilities.Add(stanceInfo.abilities[i]);
				}				
			}
			for(int i = 0; i < stanceInfo.m_passiveAbilities.Count; i++)
			{
				m_passiveAbilities.ApplyPerk(stanceInfo.m_passiveAbilities[i].ability, false);
			}
		}
		else if(stanceInfo == null)
		{
			Debug.LogError ("character has no stance info " + character.Name);
		}
		else if(stanceInfo.abilities == null)
		{
			Debug.LogError ("character has stance info but there are no abilities in the stance" + character.Name + stanceInfo.name);
		}

		LearnDefaultAmmoAbilities();

		UpdateEquippedAbilities();
	}

	/// <summary>
	/// Each ammo item in the inventory unlocks the stance abilities that require it.
	/// </summary>
	void LearnDefaultAmmoAbilities()
	{
		InventoryManager.ItemList ammoList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Ammo);
		for(int i = 0; i < ammoList.items.Count; i++)
		{
			UnlockAmmoAbilities(ammoList.items[i]);
		}
	}

	/// <summary>
	/// The duplicate check uses FoMGUID.IsID; a new ability is then auto-equipped through
	/// UpdateEquippedAbilities.
	/// </summary>
	public void LearnAbility(int id)
	{
		if(!HasAbility(id))
		{
			learnedAbilities.Add(new AbilityInfoStat(id));
			UpdateEquippedAbilities();
		}
	}

	/// <summary>
	/// Removes only the first matching learned entry but clears every equipped slot with that ID,
	/// leaving nulls.
	/// </summary>
	public void UnLearnAbility(int id)
	{
		for (int i = 0; i < learnedAbilities.Count; i++) 
		{
			if(FoMGUID.IsID(learnedAbilities[i].ability, id))
			{
				learnedAbilities.RemoveAt(i);
				UnEquip(id);
				break;
			}
		}
	}

	bool HasAbility(int id)
	{
		for (int i = 0; i < learnedAbilities.Count; i++) 
		{
			if(FoMGUID.IsID(learnedAbilities[i].ability, id))
			{
				return true;
			}
		}
		return false;
	}	

	public void LearnPerk(int id)
	{
		m_passiveAbilities.ApplyPerk(id, false);
	}

	public void UnLearnPerk(int id)
	{
		m_passiveAbilities.RemoveOnePerk(id);
	}

	public void LearnStat(RuneItem.RuneStat stat)
	{
		stats.ModStat(stat.m_stat, stat.m_statValue, Stats.Range.Normal);
	}

	public void UnLearnStat(RuneItem.RuneStat stat)
	{
		stats.ModStat(stat.m_stat, -stat.m_statValue, Stats.Range.Normal);
	}
	
	public bool CanEquip(BaseWeapon weapon)
	{
		return BitmaskHelper.IsSet(stanceInfo.weaponTypes, weapon.weaponType);
	}

	public void Equip(BaseWeapon weapon)
	{
		Equip(weapon.ID);
	}

	public void Equip(WeaponSave save)
	{
		Equip(new GameWeapon(save));
	}

	public void Equip(int weaponID)
	{
		Equip(new GameWeapon(weaponID));
	}

	public void Equip(GameWeapon weapon)
	{
		// The old weapon's perks are removed before the swap so they do not linger; reversing
		// these steps would remove the new weapon's perks instead.
		UnLearnWeaponPerks();
		this.weapon = weapon;
		LearnWeaponPerks();
	}

	void LearnWeaponPerks()
	{
		if(weapon != null && weapon.m_weapon != null)
		{
			for(int i = 0; i< weapon.m_weapon.m_passiveAbilities.Count; i++)
			{
				m_passiveAbilities.ApplyPerk(weapon.m_weapon.m_passiveAbilities[i].ability, false);
			}
		}
	}
	void UnLearnWeaponPerks()
	{
		if(weapon != null && weapon.m_weapon != null)
		{
			for(int i = 0; i< weapon.m_weapon.m_passiveAbilities.Count; i++)
			{
				m_passiveAbilities.RemoveOnePerk(weapon.m_weapon.m_passiveAbilities[i].ability);
			}
		}
	}

	/// <summary>
	/// Only null checks, so any existing ability passes.
	/// </summary>
	public bool CanEquip(BaseAbility ability)
	{
		if(ability == null || character == null)
			return false;

		return true;
	}

	/// <summary>
	/// Valid when settings, stance data and its ability list exist, and there is either a weapon
	/// asset or the stance allows Unarmed.
	/// </summary>
	public bool IsValid()
	{
		if(m_stanceSettings == null)
		{
			return false;
		}
		if(stanceInfo == null)
		{
			return false;;
		}
		if(stanceInfo.abilities == null)
		{
			return false;
		}
		if(weapon == null
		   || weapon.m_weapon == null)
		{
			if(!BitmaskHelper.IsSet(stanceInfo.weaponTypes, BaseWeapon.WeaponType.Unarmed))
			{
				return false;
			}
		}

		return true;
	}

	public bool IsHidden()
	{
		// Expects m_stanceSettings to be set.
		return m_stanceSettings.m_isHidden;
	}

	public int GetBaseStat(Stats.StatRef info)
	{
		int stat = 0;
		stats.GetStat(info, Stats.Range.Normal, out stat);
		return stat;
	}

	/// <summary>
	/// Appends modifiers to the caller's list from the stance data, the weapon and the perks, in
	/// that order.
	/// </summary>
	public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods)
	{
		stanceInfo.GetStatMods(stat, statmods);
		weapon.GetStatMods(stat, statmods);
		m_passiveAbilities.GetStatMods(stat, statmods);
	}

	/// <summary>
	/// Exchanges two slots; an index outside the current list reads as null. With three slots,
	/// swapping 0 and 5 clears slot 0, pads the list with nulls to six and puts the old slot 0
	/// ability at 5.
	/// </summary>
	public void Swap(int index, int oldIndex)
	{
		AbilityInfoStat toIndex = null;
		if(index >= 0 && index < equippedAbilityInfos.Count)
		{
			toIndex = equippedAbilityInfos[index];
		}

		AbilityInfoStat toOldIndex = null;
		if(oldIndex >= 0 && oldIndex < equippedAbilityInfos.Count)
		{
			toOldIndex = equippedAbilityInfos[oldIndex];
		}

		Equip(toOldIndex, index);
		Equip(toIndex, oldIndex);
	}
	
	/// <summary>
	/// Pads with nulls up to the index; assigning null clears the slot. Indexes of eight or more
	/// are ignored.
	/// </summary>
	public void Equip(AbilityInfoStat assignAbility, int index)
	{
		if(index >= 0 && CanEquipAt(index))
		{
			while(equippedAbilityInfos.Count <= index)
			{
				equippedAbilityInfos.Add(null);
			}
			equippedAbilityInfos[index] = assignAbility;
		}
	}

	/// <summary>
	/// Clears every slot holding the ID without shrinking the list.
	/// </summary>
	public void UnEquip(int abilityID)
	{
		for(int i = 0; i < equippedAbilityInfos.Count; i++)
		{
			if(equippedAbilityInfos[i] != null)
			{
				if(FoMGUID.IsID(equippedAbilityInfos[i].ability,abilityID))
					equippedAbilityInfos[i] = null;
			}
		}
	}

	public void UnEquip(AbilityInfoStat assignAbility)
	{
		if(assignAbility == null)
			return;
		UnEquip(assignAbility.ability);
	}

	public int GetBaseModifiedStat(Stats.StatRef info, int stat)
	{
		// Adds the stance's Normal-range base stat to the given value.
		return stat + GetBaseStat(info);
	}
	
	public void BattleFinished()
	{
		m_passiveAbilities.BattleFinished();
	}

	public void BattleEventUpdate(BattleCharacter battleCharacter, BattleEvent battleEvent)
	{
		m_passiveAbilities.BattleEventUpdate(battleCharacter, battleEvent);
	}

	public void UpdateStatuses()
	{
		m_passiveAbilities.UpdateStatuses();
	}

	public bool IsImmune(ActiveStatus status)
	{
		return stanceInfo.IsImmune(status);
	}

	public TargetRestrictions.TargetRestriction.Restriction GetTargetRestriction(TargetRestrictions.TargetRestriction.Restriction currentRestriction, BaseAbility.AbilityType actionType)
	{
		return stanceInfo.m_traitSettings.GetTargetRestriction(currentRestriction, actionType);
	}

	/// <summary>
	/// One entry per learned ability, equipped or not.
	/// </summary>
	public List<BaseAbility> GetAvailableAbilities()
	{
		List<BaseAbility> abilities = new List<BaseAbility>();

		for(int i = 0; i < learnedAbilities.Count; i++)
		{
			abilities.Add(learnedAbilities[i].Ability);
		}

		return abilities;
	}

	/// <summary>
	/// Since CanEquip only null-checks, each learned ability with an asset is auto-equipped until
	/// eight slots are filled; the rest are unequipped.
	/// </summary>
	public void UpdateEquippedAbilities()
	{
		for(int i = 0; i < learnedAbilities.Count; i++)
		{
			if(CanEquip(learnedAbilities[i].Ability))
			{
				AutoEquip(learnedAbilities[i]);
			}
			else
			{
				UnEquip(learnedAbilities[i]);
			}
		}
	}

	public void UnlockAmmoAbilities(GameItem item)
	{
		for(int i = 0; i < stanceInfo.abilities.Count; i++)
		{
			BaseAbility ability = DatabaseLoader.Abilities.GetAsset(stanceInfo.abilities[i].ability);
			// Learns each stance ability whose required item compares equal to the given item.
			if(ability && ability.itemRequired == item)
			{
				LearnAbility(ability.ID);
			}
		}
	}
	
}
