/*
 * Serializable ability data: an AbilityComponent bundles a stat attack built from ModInfo entries
 * with steal, stance, status infliction and curing, stat modification, spawning, visuals,
 * requirements and dialog settings. Most nested types have an empty constructor for serialization
 * and a copy constructor. AbilityComponent's copy constructor calls each nested copy constructor
 * and refills its lists, so a copy gets new nested objects and lists of its own. Queries such as
 * TotalPower, IsMissable and the element, trait and formula getters forward to m_statAttack, which
 * folds over its ModInfo list. Load and UnLoad resolve assets by ID through DatabaseLoader and
 * load or unload them in the same order.
 */
using System;
using System.Collections.Generic;
using static StatModSystem;
using UnityEngine;

[Serializable]
public class AbilityComponent
{
	[Serializable]
	public class StatAttack
	{
		/// <summary>
		/// Marked NonSerialized, so it is false after deserialization, and the copy constructor
		/// leaves it false.
		/// </summary>
		[NonSerialized]
		public bool m_isExpanded;
		public bool m_attackInfosExpanded;
		public BaseAbility.ModifyStatType m_modifyStatType;
		public List<ModInfo> m_statAttackInfos = new List<ModInfo>();
		public Stats.StatRef m_modifyStat = Stats.empty;
		public int m_absorbPercentage = 100;
		public CharacterTraitPowerModifications m_traitModifications = new CharacterTraitPowerModifications();

		public StatAttack()
		{
			
		}

		/// <summary>
		/// Each ModInfo is cloned through its own copy constructor and the trait modifications are
		/// copy-constructed, so editing the copy's list or entries leaves the source's list
		/// untouched.
		/// </summary>
		public StatAttack( StatAttack statAttack)
		{
			m_modifyStat = statAttack.m_modifyStat;
			m_modifyStatType = statAttack.m_modifyStatType;
			m_statAttackInfos = new List<ModInfo>(statAttack.m_statAttackInfos.Count);
			for (int i = 0; i < statAttack.m_statAttackInfos.Count; i++)
			{
				m_statAttackInfos.Add(new ModInfo(statAttack.m_statAttackInfos[i]));
			}
			m_traitModifications = new CharacterTraitPowerModifications(statAttack.m_traitModifications);
		}

		/// <summary>
		/// Only the first ModInfo decides. An empty list gives false, which also makes IsMissable
		/// false when no override is set.
		/// </summary>
		public bool IsPhysical
		{
			get
			{
				return m_statAttackInfos.Count > 0 && m_statAttackInfos[0].IsPhysical;
			}
		}

		/// <summary>
		/// Damage and Take count as damaging, and Restoration and Give are tested by DoesRestore. A
		/// type in neither pair is neither damaging nor restoring.
		/// </summary>
		public bool IsDamaging
		{
			get
			{
				return m_modifyStatType == BaseAbility.ModifyStatType.Damage || m_modifyStatType == BaseAbility.ModifyStatType.Take;
			}
		}

		public bool DoesRestore
		{
			get
			{
				return m_modifyStatType == BaseAbility.ModifyStatType.Restoration || m_modifyStatType == BaseAbility.ModifyStatType.Give;
			}
		}

		/// <summary>
		/// Sums m_modeValue over every ModInfo with plain int addition, so entries of 10 and 25
		/// give 35 and an empty list gives 0.
		/// </summary>
		public int TotalPower
		{
			get
			{
				int total = 0;
				for (int i = 0; i < m_statAttackInfos.Count; i++)
				{
					total += m_statAttackInfos[i].m_modeValue;
				}
				return total;
			}
		}

		/// <summary>
		/// With a stat set and two ModInfos this returns " : &lt;stat name&gt; 2". When the stat is
		/// Stats.empty it returns an empty string, whatever the list holds.
		/// </summary>
		public override string ToString()
		{
			if (m_modifyStat != Stats.empty)
			{
				return " : " + m_modifyStat.Name + " " + m_statAttackInfos.Count;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns one element per ModInfo in list order, duplicates included.
		/// </summary>
		public List<ModInfo.Element> GetElements()
		{
			List<ModInfo.Element> list = new List<ModInfo.Element>();
			for (int i = 0; i < m_statAttackInfos.Count; i++)
			{
				list.Add(m_statAttackInfos[i].m_elementType);
			}
			return list;
		}

		/// <summary>
		/// Concatenates whatever BitmaskHelper.GetAllSet yields for each entry's m_modTrait, with
		/// no de-duplication across entries.
		/// </summary>
		public List<ModInfo.ModTrait> GetTraits()
		{
			List<ModInfo.ModTrait> list = new List<ModInfo.ModTrait>();
			for (int i = 0; i < m_statAttackInfos.Count; i++)
			{
				list.AddRange(BitmaskHelper.GetAllSet<ModInfo.ModTrait>(m_statAttackInfos[i].m_modTrait));
			}
			return list;
		}

		public List<BaseAbility.Formula> GetFormulas()
		{
			List<BaseAbility.Formula> list = new List<BaseAbility.Formula>();
			for (int i = 0; i < m_statAttackInfos.Count; i++)
			{
				list.Add(m_statAttackInfos[i].m_formula);
			}
			return list;
		}

		/// <summary>
		/// Folds every entry's m_modTrait into one value through BitmaskHelper.Set, starting from
		/// 0. An empty list returns (ModTrait)0, which matches no named member.
		/// </summary>
		public ModInfo.ModTrait GetTraitsEnum()
		{
			ModInfo.ModTrait mt = (ModInfo.ModTrait)0;
			for (int i = 0; i < m_statAttackInfos.Count; i++)
			{
				mt = BitmaskHelper.Set<ModInfo.ModTrait>(mt, m_statAttackInfos[i].m_modTrait);
			}
			return mt;
		}

		/// <summary>
		/// Same fold as GetTraitsEnum, applied to formulas. An empty list returns (Formula)0.
		/// </summary>
		public BaseAbility.Formula GetFormulasEnum()
		{
			BaseAbility.Formula formula = (BaseAbility.Formula)0;
			for (int i = 0; i < m_statAttackInfos.Count; i++)
			{
				formula = BitmaskHelper.Set<BaseAbility.Formula>(formula, m_statAttackInfos[i].m_formula);
			}
			return formula;
		}
	}

	[Serializable]
	public class ModInfo
	{
		public enum AbilityAffinity
		{
			Melee,
			Ranged,
			Damage,
			Restore,
			Physical,
			Magical,
			Piercing,
			Slashing,
			Exploding,
			Crushing
		}

		public enum Element
		{
			Fire,
			Water,
			Earth,
			Air,
			Ice,
			Electro,
			Non_Elemental
		}

		/// <summary>
		/// Each member is a single bit so that members can be combined. All is 1|2|4|8 = 15, and
		/// Piercing|Crushing, for example, is 9.
		/// </summary>
		public enum ModTrait
		{
			Piercing = 1,
			Slashing = 2,
			Exploding = 4,
			Crushing = 8,
			All = Piercing | Slashing | Exploding | Crushing
		}

		public BaseAbility.ModifyStatFormula m_modifyStatFormula;
		public ModTrait m_modTrait;
		public int m_modeValue;
		/// <summary>
		/// New entries default to Physical, so IsPhysical is true for them until SetFormula changes
		/// it.
		/// </summary>
		public BaseAbility.Formula m_formula = BaseAbility.Formula.Physical;
		public Element m_elementType = Element.Non_Elemental;

		public ModInfo()
		{}

		public ModInfo( ModInfo modInfo)
		{
			m_formula = modInfo.m_formula;
			m_elementType = modInfo.m_elementType;
			m_modeValue = modInfo.m_modeValue;
			m_modTrait = modInfo.m_modTrait;
		}

		public void SetFormula(BaseAbility.Formula formula)
		{
			m_formula = formula;
		}

		/// <summary>
		/// Only a value holding exactly one flag maps to an affinity. Combined values such as 9 or
		/// All, and 0, fall through to Melee.
		/// </summary>
		public static AbilityAffinity GetStatTrait(ModTrait trait)
		{
			switch (trait)
			{
				case ModTrait.Piercing:
					return AbilityAffinity.Piercing;
				case ModTrait.Slashing:
					return AbilityAffinity.Slashing;
				case ModTrait.Exploding:
					return AbilityAffinity.Exploding;
				case ModTrait.Crushing:
					return AbilityAffinity.Crushing;
			}
			return AbilityAffinity.Melee;
		}

		/// <summary>
		/// IsMagical checks the three matching magical formulas, so a formula in neither list is
		/// neither physical nor magical.
		/// </summary>
		public bool IsPhysical
		{
			get
			{
				return m_formula == BaseAbility.Formula.Physical || m_formula == BaseAbility.Formula.Physical_Piercing || m_formula == BaseAbility.Formula.NoSource_Physical;
			}
		}

		public bool IsMagical
		{
			get
			{
				return m_formula == BaseAbility.Formula.Magical || m_formula == BaseAbility.Formula.Magical_Piercing || m_formula == BaseAbility.Formula.NoSource_Magical;
			}
		}
	}

	[Serializable]
	public class StealInfo
	{
		[NonSerialized]
		public bool m_isExpanded;
		public StealType stealType;
		public InventoryManager.ItemType itemType;
		public int itemQuantity;
		public int m_stealModifier;
		public MinMaxRange m_moneyRange = new MinMaxRange(50,75);

		[Serializable]
		public enum StealType
		{
			None = 0,
			Item = 1,
			Money = 2
		}

		public StealInfo()
		{
			
		}

		public StealInfo( StealInfo stealInfo)
		{
			stealType = stealInfo.stealType;
			itemType = stealInfo.itemType;
			itemQuantity = stealInfo.itemQuantity;
			m_moneyRange = new MinMaxRange(stealInfo.m_moneyRange);
		}

		/// <summary>
		/// Builds one " : &lt;type&gt;" segment for each value that GetAllSet returns for
		/// stealType. If it returns none, the result is an empty string.
		/// </summary>
		public override string ToString()
		{
			StealType[] stealTypes = BitmaskHelper.GetAllSet<StealType>(stealType);
			string stealString = string.Empty;
			for( int i = 0; i < stealTypes.Length; i++)
			{
				stealString += " : " + stealTypes[i];
			}
			return stealString;
		}
	}

	[Serializable]
	public class StanceSettings
	{
		[NonSerialized]
		public bool m_isExpanded;
		public bool m_forceStance;
		public int m_stance;
	
		public StanceSettings()
		{
			
		}

		public StanceSettings(StanceSettings stanceSettings)
		{
			m_forceStance = stanceSettings.m_forceStance;
			m_stance = stanceSettings.m_stance;
		}
	}

	/// <summary>
	/// Default makes IsMissable defer to the stat attack's physical check. Missable and
	/// Not_Missable force the answer.
	/// </summary>
	[Serializable]
	public enum Missable
	{
		Default,
		Missable,
		Not_Missable
	}

	[Serializable]
	public class StatusesComponent
	{
		[NonSerialized]
		public bool m_isExpanded;
		public List<StatusInfo> statuses = new List<StatusInfo>();
		public int appliedChance = 100;
		[NonSerialized]
		public bool m_statusesExpanded;

		public StatusesComponent()
		{}

		public StatusesComponent(StatusesComponent statusesComponent )
		{
			appliedChance = statusesComponent.appliedChance;
			for (int i = 0; i < statusesComponent.statuses.Count; i++)
			{
				statuses.Add(new StatusInfo(statusesComponent.statuses[i]));
			}
		}

		/// <summary>
		/// Statuses with no requirements are always returned. Otherwise m_targetType chooses the
		/// character to test: source for Source, target otherwise. IsRequirementMet passes a null
		/// character, so a status whose chosen character is null is still returned. The list holds
		/// the stored instances, not copies.
		/// </summary>
		public List<StatusInfo> GetStatuses(GameCharacter source,GameCharacter target)
		{
			List<StatusInfo> l = new List<StatusInfo>();
			for (int i = 0; i < statuses.Count; i++)
			{
				if(statuses[i].m_characterRequirements.HasRequirements())
				{
					GameCharacter c = statuses[i].m_characterRequirements.m_targetType == CharacterRequirement.TargetType.Source ? source : target;
					if(statuses[i].m_characterRequirements.IsRequirementMet(c))
						l.Add(statuses[i]);
				}else
				{
					l.Add(statuses[i]);
				}
				
			}
			return l;
		}

		/// <summary>
		/// With 3 statuses and an appliedChance of 80 this gives " : 3 count - 80%". With no
		/// statuses it gives an empty string.
		/// </summary>
		public override string ToString()
		{
			string statusesString = string.Empty;
			if (statuses.Count > 0)
			{
				statusesString = " : " + statuses.Count + " count - " + appliedChance + "%";
			}
			return statusesString;
		}

		/// <summary>
		/// Returns at the first entry whose statusID matches by FoMGUID.IsID. An empty list gives
		/// false.
		/// </summary>
		public bool InflictsStatus (int statusID)
		{
			for( int i = 0; i < statuses.Count; i++)
			{
				if (FoMGUID.IsID(statusID, statuses[i].statusID))
				{
					return true;
				}
			}
			return false;
		}
	}

	[Serializable]
	public class StatusInfo
	{
		public int statusID;
		public bool advanced;
		public int activations;
		public int m_inflictChance = 100;
		public bool m_basedOnLuck;

		public CharacterRequirement m_characterRequirements = new CharacterRequirement();

		public StatusInfo()
		{

		}

		public StatusInfo(int statusID)
		{
			this.statusID = statusID;
		}

		public StatusInfo(StatusInfo statusInfo)
		{
			m_basedOnLuck = statusInfo.m_basedOnLuck;
			statusID = statusInfo.statusID;
			advanced = statusInfo.advanced;
			activations = statusInfo.activations;
			m_inflictChance = statusInfo.m_inflictChance;
			m_characterRequirements = new CharacterRequirement(statusInfo.m_characterRequirements);
		}

		/// <summary>
		/// Looked up in DatabaseLoader.ActiveStatuses on every access, so Load and UnLoad, which
		/// read it twice per entry, look it up twice.
		/// </summary>
		public ActiveStatus Status
		{
			get
			{
				return DatabaseLoader.ActiveStatuses.GetAsset(statusID);
			}
		}
	}

	public StatAttack m_statAttack = new StatAttack();

	public StealInfo stealInfo = new StealInfo();
	public StanceSettings m_stanceSettings = new StanceSettings();
	public StatusesComponent inflictStatuses = new StatusesComponent();
	public AbilityComponentVisual m_visuals = new AbilityComponentVisual();
	[Database("Abilities/StatusSystem/ActiveStatuses/")]
	public List<int> cureStatuses = new List<int>();
	public SimpleStatModification statModification = new SimpleStatModification();
	public SpawnInfo m_spawnInfo = new SpawnInfo();
	/// <summary>
	/// None of these NonSerialized flags are set by the copy constructor, so each starts false on a
	/// new or copied instance.
	/// </summary>
	[NonSerialized]
	public bool m_isExpanded;
	[NonSerialized]
	public bool m_missableExpanded;
	[NonSerialized]
	public bool m_visualsExpanded;
	[NonSerialized]
	public bool m_curedExpanded;
	[NonSerialized]
	public bool m_specialExpanded;
	public Missable overrideMissable;
	public bool overrideHitChance;
	public int criticalChance;
	public int missChance;
	public int m_sourceProxyCharacterID;

	public CharacterRequirement m_characterRequirements = new CharacterRequirement();

	public DialogSelection m_dialogSelection = new DialogSelection();

	public List<EventStateSelector> m_stateActivators = new List<EventStateSelector>();

	public AbilityComponent()
	{
		
	}

	/// <summary>
	/// Nested objects are rebuilt through their own copy constructors, and both lists are refilled
	/// element by element. Later edits to one component's lists therefore do not show in the
	/// other's.
	/// </summary>
	public AbilityComponent(AbilityComponent component)
	{
		stealInfo = new StealInfo(component.stealInfo);
		inflictStatuses = new StatusesComponent(component.inflictStatuses);
		cureStatuses = new List<int>();
		for (int i = 0; i < component.cureStatuses.Count; i++)
		{
			cureStatuses.Add(component.cureStatuses[i]);
		}
		m_statAttack = new StatAttack(component.m_statAttack);
		m_visuals = new AbilityComponentVisual(component.m_visuals);
		overrideMissable = component.overrideMissable;
		overrideHitChance = component.overrideHitChance;
		criticalChance = component.criticalChance;
		missChance = component.missChance;
		m_stanceSettings = new StanceSettings(component.m_stanceSettings);
		statModification = new SimpleStatModification(component.statModification);
		m_spawnInfo = new SpawnInfo(component.m_spawnInfo);
		m_sourceProxyCharacterID = component.m_sourceProxyCharacterID;
		m_characterRequirements = new CharacterRequirement(component.m_characterRequirements);
		m_dialogSelection = new DialogSelection(component.m_dialogSelection);
		m_stateActivators = new List<EventStateSelector>();
		for (int i = 0; i < component.m_stateActivators.Count; i++)
		{
			m_stateActivators.Add(new EventStateSelector(component.m_stateActivators[i]));
		}
	}

	public bool DoesRestore
	{
		get
		{
			return m_statAttack.DoesRestore;
		}
	}

	public int TotalPower
	{
		get
		{
			return m_statAttack.TotalPower;
		}
	}

	/// <summary>
	/// An override of Missable returns true and Not_Missable returns false. With Default the answer
	/// is m_statAttack.IsPhysical, so a component whose first ModInfo uses Magical, or one with no
	/// ModInfos, is not missable.
	/// </summary>
	public bool IsMissable
	{
		get
		{
			if (overrideMissable != Missable.Default)
			{
				return overrideMissable == Missable.Missable;
			}

			return m_statAttack.IsPhysical;
		}
	}

	public List<ModInfo.Element> GetElements()
	{
		return m_statAttack.GetElements();
	}

	public List<ModInfo.ModTrait> GetTraits()
	{
		return m_statAttack.GetTraits();
	}

	public ModInfo.ModTrait GetTraitsEnum()
	{
		return m_statAttack.GetTraitsEnum();
	}

	public List<BaseAbility.Formula> GetFormuals()
	{
		return m_statAttack.GetFormulas();
	}

	public BaseAbility.Formula GetFormulasEnum()
	{
		return m_statAttack.GetFormulasEnum();
	}

	/// <summary>
	/// True when the ID is in this component's own requirement list or among its inflicted
	/// statuses. The requirement lists inside each StatusInfo are not searched.
	/// </summary>
	public bool UsesStatus(int statusID)
	{
		if (m_characterRequirements.UsesStatus(statusID))
		{
			return true;
		}
		if (inflictStatuses.InflictsStatus(statusID))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The particle effect counts only while m_useVisuals is on. Effects on spawn entries are not
	/// checked here.
	/// </summary>
	public bool UsesEffect(int effectID)
	{
		if (m_visuals.m_useVisuals && FoMGUID.IsID(effectID, m_visuals.m_particleEffectID))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each asset is resolved by ID and tested as a condition before use, so an ID that resolves to
	/// nothing is skipped. The visual effect loads only when m_useVisuals is set, matching
	/// UsesEffect.
	/// </summary>
	public void Load()
	{
		for (int i = 0; i < inflictStatuses.statuses.Count; ++i)
		{
			if (inflictStatuses.statuses[i].Status)
				inflictStatuses.statuses[i].Status.Load();
		}
		if(m_visuals.m_useVisuals && m_visuals.Effect)
			m_visuals.Effect.Load();

		for (int i = 0; i < m_spawnInfo.m_spawnCharacters.Count; ++i)
		{
			if (m_spawnInfo.m_spawnCharacters[i].Effect)
			{
				m_spawnInfo.m_spawnCharacters[i].Effect.Load();
			}
			if (m_spawnInfo.m_spawnCharacters[i].Character)
			{
				m_spawnInfo.m_spawnCharacters[i].Character.Load();
			}
		}
	}

	/// <summary>
	/// Mirrors Load asset for asset, with the same guards and order. Anything added to Load needs
	/// the matching call here so loads and unloads stay paired.
	/// </summary>
	public void UnLoad()
	{
		for (int i = 0; i < inflictStatuses.statuses.Count; ++i)
		{
			if (inflictStatuses.statuses[i].Status)
				inflictStatuses.statuses[i].Status.UnLoad();
		}
		if(m_visuals.m_useVisuals && m_visuals.Effect)
			m_visuals.Effect.UnLoad();

		for (int i = 0; i < m_spawnInfo.m_spawnCharacters.Count; ++i)
		{
			if (m_spawnInfo.m_spawnCharacters[i].Effect)
			{
				m_spawnInfo.m_spawnCharacters[i].Effect.UnLoad();
			}
			if (m_spawnInfo.m_spawnCharacters[i].Character)
			{
				m_spawnInfo.m_spawnCharacters[i].Character.UnLoad();
			}
		}
	}

	[Serializable]
	public class SpawnInfo
	{
		[NonSerialized]
		public bool m_isExpanded;
		public bool m_spawnSingleRandom;
		public List<SpawnCharacterInfo> m_spawnCharacters = new List<SpawnCharacterInfo>();

		public SpawnInfo()
		{
			
		}

		public SpawnInfo( SpawnInfo spawnInfo)
		{
			m_spawnSingleRandom = spawnInfo.m_spawnSingleRandom;
			for (int i = 0; i < spawnInfo.m_spawnCharacters.Count; i++)
			{
				m_spawnCharacters.Add(new SpawnCharacterInfo(spawnInfo.m_spawnCharacters[i]));
			}
		}

		/// <summary>
		/// An empty list returns an empty list. With m_spawnSingleRandom set,
		/// UnityEngine.Random.Range(int,int) excludes its upper bound, so three entries give a roll
		/// of 0, 1 or 2 and exactly one entry. Otherwise every entry is returned. Entries are the
		/// instances held in m_spawnCharacters, not copies.
		/// </summary>
		public List<SpawnCharacterInfo> GetSpawn()
		{
			List<SpawnCharacterInfo> l = new List<SpawnCharacterInfo>();
			if (m_spawnCharacters.Count > 0)
			{
				if (m_spawnSingleRandom)
				{
					int roll = UnityEngine.Random.Range(0, m_spawnCharacters.Count);
					l.Add(m_spawnCharacters[roll]);
				}else
				{
					l.AddRange(m_spawnCharacters);
				}
			}
			return l;
		}
	}

	[Serializable]
	public class SpawnCharacterInfo
	{
		public int m_characterID;
		public int m_effectID;
		public SlotManager.Slots m_prefferedSlot;
		public int m_level;

		public SpawnCharacterInfo()
		{
			
		}

		public SpawnCharacterInfo( SpawnCharacterInfo info)
		{
			m_characterID = info.m_characterID;
			m_effectID = info.m_effectID;
			m_prefferedSlot = info.m_prefferedSlot;
			m_level = info.m_level;
		}

		/// <summary>
		/// Character and Effect each resolve their ID through DatabaseLoader on every access.
		/// </summary>
		public BaseCharacter Character
		{
			get
			{
				return DatabaseLoader.PlayerCharacters.GetAsset(m_characterID);
			}
		}

		public AbilityEffect Effect
		{
			get
			{
				return DatabaseLoader.AbilityEffects.GetAsset(m_effectID);
			}
		}
	}

	[Serializable]
	public class CharacterRequirement
	{
		[NonSerialized]
		public bool m_isExpanded;
		public TargetType m_targetType;
		public List<int> m_statusRequirement = new List<int>();

		public enum TargetType
		{
			Source,
			Target
		}

		public CharacterRequirement()
		{

		}

		public CharacterRequirement(CharacterRequirement copy)
		{
			m_targetType = copy.m_targetType;
			for (int i = 0; i < copy.m_statusRequirement.Count; i++)
			{
				m_statusRequirement.Add(copy.m_statusRequirement[i]);
			}
		}

		/// <summary>
		/// Passes when there are no requirements or when the character is null. Otherwise the
		/// result is what character.statuses.ContainsAll reports for the whole list.
		/// </summary>
		public bool IsRequirementMet(GameCharacter character)
		{
			if (HasRequirements())
			{
				if (character != null)
				{
					if (!character.statuses.ContainsAll(m_statusRequirement))
						return false;
				}
			}
			return true;
		}

		public bool HasRequirements()
		{
			if (m_statusRequirement.Count > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true on the first ID that matches by FoMGUID.IsID, and false for an empty list.
		/// </summary>
		public bool UsesStatus(int statusID)
		{
			for (int i = 0; i < m_statusRequirement.Count; i++)
			{
				if (FoMGUID.IsID(statusID, m_statusRequirement[i]))
				{
					return true;
				}
			}
			return false;
		}
	}
}
