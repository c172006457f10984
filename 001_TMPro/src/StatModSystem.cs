/*
 * Applies stat modifiers to integer stat values and checks stat-ratio requirements. Modifiers live
 * in StatMod entries held in dictionaries keyed on Stats.StatRef. The list-based GetModifiedStat
 * runs every container once per ModType in modTypeEvaluationOrder, and each stage starts from the
 * previous stage's result. Percent changes are pooled by category before they are applied.
 * StatModificationProgression keeps one StatModification per level and looks back from a given
 * level for the nearest one that touches a stat, while StatRequirements tests a character's
 * current-to-normal stat ratio, as a percent, against per-stat thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatModSystem
{
	public enum ModCategory
	{
		Negative,
		Positive
	}

	public enum ModType
	{
		Set_Absolute,
		Change_Absolute,
		Change_Percent,
		Set_Percent,
		ScaleToStat
	}

	/// <summary>
	/// Pairs a lower and an upper int bound; GetRange builds one for each mod type.
	/// </summary>
	public struct StatModRange
	{
		public StatModRange(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		public int min;
		public int max;
	}

	public const Stats.MainTypes normalStats = (Stats.MainTypes)462;

	public const Stats.MainTypes battleStats = (Stats.MainTypes)510;

	public const Stats.MainTypes abilityStats = (Stats.MainTypes)280;

	public const Stats.MainTypes mainStats = (Stats.MainTypes)10;

	public const Stats.MainTypes maxStats = (Stats.MainTypes)6;

	public const Stats.MainTypes statusStats = (Stats.MainTypes)1022;

	public const Stats.MainTypes affinityStats = (Stats.MainTypes)192;

	[Serializable]
	public class StatModificationProgression
	{
		[NonSerialized]
		public bool m_isExpanded;

		public List<StatModSystem.StatModification> m_statModifications;

		public StatModificationProgression()
		{
			m_statModifications = new List<StatModification>();
		}

		/// <summary>
		/// Scans from index level-1 down to 0 and returns the mod from the highest level not above
		/// level that touches stat; for example, level 3 checks indices 2, 1 and 0. Indices past
		/// the list end are skipped, and a level of 0 or less, or no match, gives null.
		/// </summary>
		public IStatContainer GetStatMod(int level, Stats.StatRef stat)
		{
			for (int i = level - 1; i >= 0; i--)
			{
				if (i < m_statModifications.Count && m_statModifications[i].DoesModStat(stat))
				{
					return m_statModifications[i].GetStatMod(stat);
				}
			}
			return null;
		}
	}

	[Serializable]
	public class StatModification : UDictionary<Stats.StatRef, StatMod>
	{
		[NonSerialized]
		public bool m_isExpanded;

		public bool DoesModStat(Stats.StatRef stat)
		{
			return base.ContainsKey(stat);
		}

		public IStatContainer GetStatMod(Stats.StatRef stat)
		{
			return this[stat];
		}

		/// <summary>
		/// Applies the stored mod whatever its type and with no owner, so a ScaleToStat entry
		/// returns currentValue unchanged; a missing key also leaves the value as it was passed in.
		/// </summary>
		public int GetModifiedStatAnyModType(Stats.StatRef info, int currentValue)
		{
			StatModSystem.StatMod statMod;
			if (base.TryGetValue(info, out statMod) && this.SanityCheck(info, statMod))
			{
				currentValue = statMod.GetModifiedStat(currentValue, null);
			}
			return currentValue;
		}

		/// <summary>
		/// Rejects a ScaleToStat mod that scales by the very stat it modifies; any other type
		/// passes.
		/// </summary>
		private bool SanityCheck(Stats.StatRef info, StatModSystem.StatMod mod)
		{
			return mod.modType != ModType.ScaleToStat || !(mod.scalingStat == info);
		}

		/// <summary>
		/// Adds stat with a fresh StatMod, which starts as Change_Percent with mod 0 and the first
		/// ModCategory, Negative.
		/// </summary>
		public new void Add(Stats.StatRef statInfo)
		{
			base.Add(statInfo, new StatModSystem.StatMod());
		}
	}

	[Serializable]
	public class StatRequirements : UDictionary<Stats.StatRef, StatModSystem.StatRequirement>
	{
		public bool m_isExpanded;

		/// <summary>
		/// Every entry must pass, so an empty set is met. Each stat is tested as current divided by
		/// normal, which means a requirement is written as a percent of the normal value.
		/// </summary>
		public bool IsRequirementMet(GameCharacter character)
		{
			foreach (KeyValuePair<Stats.StatRef, StatModSystem.StatRequirement> keyValuePair in this)
			{
				float currentValue = (float)character.GetStat(keyValuePair.Key, Stats.Range.Current);
				float normalValue = (float)character.GetStat(keyValuePair.Key, Stats.Range.Normal);
				if (!keyValuePair.Value.IsRequirementMet(currentValue / normalValue))
				{
					return false;
				}
			}
			return true;
		}
	}

	[Serializable]
	public class StatRequirement
	{
		public StatRequirement.RequirementType m_requirementType = StatRequirement.RequirementType.Less;

		public int m_requirement;

		public enum RequirementType
		{
			Equal,
			More,
			Less,
			MoreEqual,
			LessEqual
		}

		public bool IsRequirementMet(float currentPercentage)
		{
			// Rounds the ratio up to a whole percent, so 0.333 becomes 34, before comparing it
			// with m_requirement; a type outside the enum yields false.
			int percent = Mathf.CeilToInt(currentPercentage * 100f);
			switch (this.m_requirementType)
			{
			case StatRequirement.RequirementType.Equal:
				return this.m_requirement == percent;
			case StatRequirement.RequirementType.More:
				return percent > this.m_requirement;
			case StatRequirement.RequirementType.Less:
				return percent < this.m_requirement;
			case StatRequirement.RequirementType.MoreEqual:
				return percent >= this.m_requirement;
			case StatRequirement.RequirementType.LessEqual:
				return percent <= this.m_requirement;
			}
			return false;
		}
	}

	[Serializable]
	public class SimpleStatModification : UDictionary<Stats.StatRef, SimpleStatMod>
	{
		public bool m_isExpanded;

		public SimpleStatModification()
		{
		}

		/// <summary>
		/// Copies each SimpleStatMod into a new instance, so the copy's mod values can change
		/// without touching the source's.
		/// </summary>
		public SimpleStatModification(StatModSystem.SimpleStatModification simpleStatModification)
		{
			foreach (KeyValuePair<Stats.StatRef, StatModSystem.SimpleStatMod> keyValuePair in simpleStatModification)
			{
				base.Add(keyValuePair.Key, new StatModSystem.SimpleStatMod(keyValuePair.Value));
			}
		}

		/// <summary>
		/// Shows the entry count, for example " : 3", or nothing when the dictionary is empty.
		/// </summary>
		public override string ToString()
		{
			if (this.Count > 0)
			{
				return " : " + this.Count;
			}
			return string.Empty;
		}
	}

	[Serializable]
	public class SimpleStatMod
	{
		public int mod;

		public SimpleStatMod()
		{
		}

		public SimpleStatMod(StatModSystem.SimpleStatMod simpleMod)
		{
			this.mod = simpleMod.mod;
		}

		/// <summary>
		/// Uses the static rule with this mod; ScaleToStat has no owner here, falls to the default
		/// branch and returns stat unchanged.
		/// </summary>
		public int GetModifiedStat(int stat, StatModSystem.ModType modType)
		{
			return StatModSystem.GetModifiedStat(stat, this.mod, modType);
		}
	}

	[Serializable]
	public class StatMod : IStatContainer
	{
		public StatModSystem.ModType modType = StatModSystem.ModType.Change_Percent;

		public int mod;

		public StatModSystem.ModCategory m_category;

		public Stats.StatRef scalingStat;

		/// <summary>
		/// ScaleToStat needs owner to read the scaling stat's current and normal values, and
		/// returns stat unchanged without one; every other type goes through the static rule.
		/// </summary>
		public int GetModifiedStat(int stat, GameCharacter owner = null)
		{
			if (this.modType == StatModSystem.ModType.ScaleToStat)
			{
				if (owner == null)
				{
					return stat;
				}
				return StatModSystem.GetScaledStat(stat, this.mod, owner.GetStat(this.scalingStat, Stats.Range.Current), owner.GetStat(this.scalingStat, Stats.Range.Normal));
			}
			else
			{
				return StatModSystem.GetModifiedStat(stat, this.mod, this.modType);
			}
		}

		/// <summary>
		/// Applies only when this mod's type matches modType, and for Change_Percent only when
		/// m_category also matches, so percent mods can be summed per category; other types ignore
		/// category.
		/// </summary>
		public int GetModifiedStat(int value, StatModSystem.ModType modType, StatModSystem.ModCategory category, GameCharacter owner)
		{
			if (this.modType == modType && (modType != StatModSystem.ModType.Change_Percent || (modType == StatModSystem.ModType.Change_Percent && this.m_category == category)))
			{
				value = this.GetModifiedStat(value, owner);
			}
			return value;
		}
	}

	/// <summary>
	/// Stage order for the list pipeline, which differs from the enum order. Reordering changes
	/// results: a Set_Absolute stage run last would discard every earlier stage.
	/// </summary>
	public static readonly StatModSystem.ModType[] modTypeEvaluationOrder = new StatModSystem.ModType[]
	{
		StatModSystem.ModType.Set_Absolute,
		StatModSystem.ModType.Change_Absolute,
		StatModSystem.ModType.Set_Percent,
		StatModSystem.ModType.Change_Percent,
		StatModSystem.ModType.ScaleToStat
	};

	/// <summary>
	/// Set_Absolute returns mod. Change_Absolute and Change_Percent both add mod, which is how
	/// percent containers are summed starting from 0. Set_Percent scales and truncates, so 80 with
	/// mod 50 gives 40. ScaleToStat and any other value return stat.
	/// </summary>
	public static int GetModifiedStat(int stat, int mod, StatModSystem.ModType modType)
	{
		switch (modType)
		{
		case ModType.Set_Absolute:
			return mod;
		case ModType.Change_Absolute:
			return stat + mod;
		case ModType.Change_Percent:
			return stat + mod;
		case ModType.Set_Percent:
			return (int)((float)stat * ((float)mod / 100f));
		default:
			return stat;
		}
	}

	/// <summary>
	/// Picks a min/max pair per type: the stat's own bounds for Set_Absolute and ScaleToStat, plus
	/// or minus the stat's maximum for Change_Absolute, -1000..1000 for Change_Percent and 0..100
	/// for Set_Percent.
	/// </summary>
	public static StatModSystem.StatModRange GetRange(Stats.StatRef statRef, StatModSystem.ModType modType)
	{
		switch (modType)
		{
		case ModType.Set_Absolute:
			return new StatModSystem.StatModRange(statRef.MinValue, statRef.MaxValue);
		case ModType.Change_Absolute:
			return new StatModSystem.StatModRange(-statRef.MaxValue, statRef.MaxValue);
		case ModType.Change_Percent:
			return new StatModSystem.StatModRange(-1000, 1000);
		case ModType.Set_Percent:
			return new StatModSystem.StatModRange(0, 100);
		}
		return new StatModSystem.StatModRange(statRef.MinValue, statRef.MaxValue);
	}

	/// <summary>
	/// Turns the scaling stat's fill into a deviation from full, weights it by mod as a percent,
	/// rounds up and adds the result. For example, current 50 of 100 gives -50, and mod 50 gives
	/// weight 0.5, so the change is -25 and stat 200 becomes 175; at full the deviation is 0 and
	/// stat is unchanged.
	/// </summary>
	public static int GetScaledStat(int stat, int mod, int currentScalingStat, int maxScalingStat)
	{
		float deviationPercent = (float)currentScalingStat / (float)maxScalingStat * 100f - 100f;
		float weight = (float)mod / 100f;
		return StatModSystem.GetModifiedStat(stat, Mathf.CeilToInt(deviationPercent * weight), StatModSystem.ModType.Change_Percent);
	}

	/// <summary>
	/// Runs every stage of modTypeEvaluationOrder over all containers, each stage starting from the
	/// previous stage's result; an empty list returns value untouched.
	/// </summary>
	public static int GetModifiedStat(List<IStatContainer> containers, GameCharacter owner, int value)
	{
		if (containers.Count > 0)
		{
			foreach (ModType modType in StatModSystem.modTypeEvaluationOrder)
			{
				value = StatModSystem.GetModifiedStat(containers, value, modType, owner);
			}
		}
		return value;
	}

	/// <summary>
	/// Change_Percent is pooled across containers. Every other stage applies the containers one
	/// after another, and the Negative category passed is ignored because only Change_Percent mods
	/// check it.
	/// </summary>
	private static int GetModifiedStat(List<IStatContainer> containers, int value, StatModSystem.ModType modType, GameCharacter owner)
	{
		switch (modType)
		{
		case ModType.Change_Percent:
			return StatModSystem.GetChangePercentageStat(containers, value);
		}
		return StatModSystem.GetModifiedStat(containers, value, modType, StatModSystem.ModCategory.Negative, owner);
	}

	/// <summary>
	/// Sums Negative and Positive Change_Percent mods separately from 0, caps the negative total at
	/// 0 and keeps the positive total at -100 or more, then applies their sum rounded up. For
	/// example, -30 and +50 give +20, so 80 becomes 80 + 16 = 96; a total of -20 turns 80 into 80 -
	/// 16 = 64.
	/// </summary>
	private static int GetChangePercentageStat(List<IStatContainer> containers, int value)
	{
		int negativePercent = StatModSystem.GetModifiedStat(containers, 0, StatModSystem.ModType.Change_Percent, StatModSystem.ModCategory.Negative, null);
		int positivePercent = StatModSystem.GetModifiedStat(containers, 0, StatModSystem.ModType.Change_Percent, StatModSystem.ModCategory.Positive, null);
		negativePercent = Mathf.Clamp(negativePercent, -int.MaxValue, 0);
		positivePercent = Mathf.Clamp(positivePercent, -100, int.MaxValue);
		int totalPercent = negativePercent + positivePercent;
		if (totalPercent < 0)
		{
			value -= Mathf.CeilToInt((float)value * ((float)Mathf.Abs(totalPercent) / 100f));
		}
		else
		{
			value += Mathf.CeilToInt((float)value * ((float)totalPercent / 100f));
		}
		return value;
	}

	/// <summary>
	/// Threads value through the containers in list order and skips null slots, so when several
	/// Set_Absolute mods are present the last one wins.
	/// </summary>
	private static int GetModifiedStat(List<IStatContainer> containers, int value, StatModSystem.ModType modType, StatModSystem.ModCategory category, GameCharacter owner)
	{
		for (int i = 0; i < containers.Count; i++)
		{
			if (containers[i] != null)
			{
				value = containers[i].GetModifiedStat(value, modType, category, owner);
			}
		}
		return value;
	}
}
