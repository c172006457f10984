/*
 * Stores per-stat progression tables, each a list of ints indexed by level, and answers both
 * level-to-value and value-to-level lookups. StatProgressionLists holds the shared operations,
 * which all go through an abstract GetProgression lookup and return 0 or false when the stat has
 * no table. CharacterStatProgression searches its static, main, ability and utility dictionaries
 * in that order, and FriendshipStatProgression checks its two friend dictionaries before falling
 * back to those. Each StatProgression keeps its list and maxValue. Once values are imported
 * through SetProgression, its hasImportedValues flag stops SetDefault from overwriting them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class StatProgressionSystem
{
	[Serializable]
	public class CharacterStatProgression : StatProgressionSystem.StatProgressionLists
	{
		[SerializeField]
		private StatProgressionSystem.StaticProgression staticStatProgression;

		[SerializeField]
		private StatProgressionSystem.MainProgression mainStatProgression;

		[SerializeField]
		private StatProgressionSystem.AbilityProgression abilityStatProgression;

		[SerializeField]
		private StatProgressionSystem.UtilityProgression utilityProgression;

		public override StatProgressionSystem.StaticProgression StaticProgression
		{
			get
			{
				return this.staticStatProgression;
			}
		}

		public override StatProgressionSystem.MainProgression MainProgression
		{
			get
			{
				return this.mainStatProgression;
			}
		}

		public override StatProgressionSystem.AbilityProgression AbilityProgression
		{
			get
			{
				return this.abilityStatProgression;
			}
		}

		public override StatProgressionSystem.UtilityProgression UtilityProgression
		{
			get
			{
				return this.utilityProgression;
			}
		}

		/// <summary>
		/// Returns the table from the first of the four dictionaries that holds the stat, so a stat
		/// present in more than one resolves to the earlier dictionary.
		/// </summary>
		protected override StatProgressionSystem.StatProgression GetProgression(Stats.StatRef info)
		{
			StatProgressionSystem.StatProgression result;
			if (this.staticStatProgression.TryGetValue(info, out result))
			{
				return result;
			}
			if (this.mainStatProgression.TryGetValue(info, out result))
			{
				return result;
			}
			if (this.abilityStatProgression.TryGetValue(info, out result))
			{
				return result;
			}
			if (this.utilityProgression.TryGetValue(info, out result))
			{
				return result;
			}
			return result;
		}
	}

	[Serializable]
	public class FriendshipStatProgression : StatProgressionSystem.CharacterStatProgression
	{
		[SerializeField]
		private StatProgressionSystem.FriendProgression friendProgression = new StatProgressionSystem.FriendProgression();

		[SerializeField]
		private StatProgressionSystem.FriendStatProgression friendStatProgression = new StatProgressionSystem.FriendStatProgression();

		public override StatProgressionSystem.FriendProgression FriendProgression
		{
			get
			{
				return this.friendProgression;
			}
		}

		public override StatProgressionSystem.FriendStatProgression FriendStatProgression
		{
			get
			{
				return this.friendStatProgression;
			}
		}

		/// <summary>
		/// Friend tables take priority over the character tables for the same stat.
		/// </summary>
		protected override StatProgressionSystem.StatProgression GetProgression(Stats.StatRef info)
		{
			StatProgressionSystem.StatProgression result;
			if (this.friendProgression.TryGetValue(info, out result))
			{
				return result;
			}
			if (this.friendStatProgression.TryGetValue(info, out result))
			{
				return result;
			}
			return base.GetProgression(info);
		}
	}

	[Serializable]
	public abstract class StatProgressionLists
	{
		[SerializeField]
		private string m_importedStatName;

		/// <summary>
		/// Falls back to "Custom" when no imported name has been set.
		/// </summary>
		public string GetName()
		{
			if (!string.IsNullOrEmpty(this.m_importedStatName))
			{
				return this.m_importedStatName;
			}
			return "Custom";
		}

		/// <summary>
		/// These base versions return null, and subclasses override only the groups they hold, so
		/// callers can get null for a group that a type does not have.
		/// </summary>
		public virtual StatProgressionSystem.StaticProgression StaticProgression
		{
			get
			{
				return null;
			}
		}

		public virtual StatProgressionSystem.MainProgression MainProgression
		{
			get
			{
				return null;
			}
		}

		public virtual StatProgressionSystem.AbilityProgression AbilityProgression
		{
			get
			{
				return null;
			}
		}

		public virtual StatProgressionSystem.UtilityProgression UtilityProgression
		{
			get
			{
				return null;
			}
		}

		public virtual StatProgressionSystem.FriendProgression FriendProgression
		{
			get
			{
				return null;
			}
		}

		public virtual StatProgressionSystem.FriendStatProgression FriendStatProgression
		{
			get
			{
				return null;
			}
		}

		public void SetStatProgressionName(string name)
		{
			this.m_importedStatName = name;
		}

		/// <summary>
		/// Fails when the name resolves to Stats.empty; otherwise it returns whether a table exists
		/// to take the values.
		/// </summary>
		public bool SetStatProgressionByName(string name, List<int> values)
		{
			Stats.StatRef infoByName = Stats.GetInfoByName(name);
			return infoByName != Stats.empty && this.SetStatProgression(Stats.GetInfoByName(name), values);
		}

		/// <summary>
		/// Replaces the table's values through StatProgression.SetProgression, which keeps the
		/// given list and marks it as imported; returns false when the stat has no table.
		/// </summary>
		public bool SetStatProgression(Stats.StatRef info, List<int> values)
		{
			StatProgressionSystem.StatProgression progression = this.GetProgression(info);
			if (progression != null)
			{
				progression.SetProgression(values);
				return true;
			}
			return false;
		}

		/// <summary>
		/// When no table exists, stat is set to 0 and the method returns false, which callers must
		/// tell apart from a real value of 0.
		/// </summary>
		public bool GetStat(Stats.StatRef info, int level, out int stat)
		{
			StatProgressionSystem.StatProgression progression = this.GetProgression(info);
			if (progression != null)
			{
				stat = progression.GetStat(level);
				return true;
			}
			stat = 0;
			return false;
		}

		/// <summary>
		/// When no table exists, level is 0 and the method returns false; a found table can also
		/// give 0 when value is below its first entry.
		/// </summary>
		public bool GetLevel(Stats.StatRef info, int value, out int level)
		{
			StatProgressionSystem.StatProgression progression = this.GetProgression(info);
			if (progression != null)
			{
				level = progression.GetLevel(value);
				return true;
			}
			level = 0;
			return false;
		}

		/// <summary>
		/// A stat with no table gives 0 here, and GetMaxLevel does the same.
		/// </summary>
		public int GetMaxValue(Stats.StatRef info)
		{
			StatProgressionSystem.StatProgression progression = this.GetProgression(info);
			if (progression != null)
			{
				return progression.GetMaxValue();
			}
			return 0;
		}

		public int GetMaxLevel(Stats.StatRef info)
		{
			StatProgressionSystem.StatProgression progression = this.GetProgression(info);
			if (progression != null)
			{
				return progression.GetMaxLevel();
			}
			return 0;
		}

		/// <summary>
		/// Implementations map a stat to its table or to null, and every public lookup above relies
		/// on that result.
		/// </summary>
		protected abstract StatProgressionSystem.StatProgression GetProgression(Stats.StatRef info);
	}

	[Serializable]
	public class StaticProgression : StatProgressionSystem.StatProgressionDictionary<Stats.Static.Types>
	{
	}

	[Serializable]
	public class MainProgression : StatProgressionSystem.StatProgressionDictionary<Stats.Main.Types>
	{
	}

	[Serializable]
	public class AbilityProgression : StatProgressionSystem.StatProgressionDictionary<Stats.Ability.Types>
	{
	}

	[Serializable]
	public class UtilityProgression : StatProgressionSystem.StatProgressionDictionary<Stats.Utility.Types>
	{
	}

	[Serializable]
	public class FriendProgression : StatProgressionSystem.StatProgressionDictionary<Stats.Friend.Types>
	{
	}

	[Serializable]
	public class FriendStatProgression : StatProgressionSystem.StatProgressionDictionary<Stats.FriendStats.Types>
	{
	}

	/// <summary>
	/// Per-stat operations on one group; a missing stat gives false or 0, except in GetLevel, which
	/// gives 1.
	/// </summary>
	[Serializable]
	public class StatProgressionDictionary<T> : Stats.StatsDictionary<T, StatProgressionSystem.StatProgression> where T : IConvertible, IComparable, IFormattable
	{
		public bool SetStatProgression(Stats.StatRef info, List<int> values)
		{
			StatProgressionSystem.StatProgression statProgression;
			if (this.TryGetValue(info, out statProgression))
			{
				statProgression.SetProgression(values);
				return true;
			}
			return false;
		}

		public int GetStat(Stats.StatRef info, int level)
		{
			StatProgressionSystem.StatProgression statProgression;
			if (this.TryGetValue(info, out statProgression))
			{
				return statProgression.GetStat(level);
			}
			return 0;
		}

		public int GetLevel(Stats.StatRef info, int value)
		{
			StatProgressionSystem.StatProgression statProgression;
			if (this.TryGetValue(info, out statProgression))
			{
				return statProgression.GetLevel(value);
			}
			// A missing stat reads as level 1 here, unlike the 0 that
			// StatProgressionLists.GetLevel reports.
			return 1;
		}

		public int GetMaxValue(Stats.StatRef info)
		{
			StatProgressionSystem.StatProgression statProgression;
			if (this.TryGetValue(info, out statProgression))
			{
				return statProgression.GetMaxValue();
			}
			return 0;
		}

		public int GetMaxLevel(Stats.StatRef info)
		{
			StatProgressionSystem.StatProgression statProgression;
			if (this.TryGetValue(info, out statProgression))
			{
				return statProgression.GetMaxLevel();
			}
			return 0;
		}
	}

	[Serializable]
	public class StatProgression
	{
		/// <summary>
		/// Set by SetProgression; while it is true, SetDefault leaves the list and maxValue alone.
		/// </summary>
		public bool hasImportedValues;

		/// <summary>
		/// Index i holds the value for level i+1.
		/// </summary>
		public List<int> progression = new List<int>();

		public int maxValue = 100;

		/// <summary>
		/// Starts with 20 levels. Because maxValue is clamped up to start, every entry is 0 and
		/// maxValue becomes 0, replacing the initial 100.
		/// </summary>
		public StatProgression()
		{
			this.SetDefault(20, 0, 0);
		}

		/// <summary>
		/// Spreads levels evenly from start to maxValue and truncates each step: levels 5, start 0
		/// and maxValue 100 give step 25 and the values 0, 25, 50, 75, 100. A negative start or
		/// levels is clamped to 0, and a maxValue below start is raised to start.
		/// </summary>
		public void SetDefault(int levels, int start, int maxValue)
		{
			if (!this.hasImportedValues)
			{
				start = Mathf.Clamp(start, 0, int.MaxValue);
				levels = Mathf.Clamp(levels, 0, int.MaxValue);
				maxValue = Mathf.Clamp(maxValue, start, int.MaxValue);
				this.progression = new List<int>(levels);
				float step = (float)(maxValue - start) / (float)(levels - 1);
				for (int i = 0; i < levels; i++)
				{
					this.progression.Add((int)((float)start + step * (float)i));
				}
				this.maxValue = maxValue;
			}
		}

		/// <summary>
		/// Keeps the caller's list itself rather than a copy, so later edits to that list show
		/// here. maxValue becomes the largest entry, or int.MinValue for an empty list.
		/// </summary>
		public void SetProgression(List<int> values)
		{
			this.progression = values;
			this.maxValue = int.MinValue;
			for (int i = 0; i < this.progression.Count; i++)
			{
				if (this.progression[i] > this.maxValue)
				{
					this.maxValue = this.progression[i];
				}
			}
			this.hasImportedValues = true;
		}

		/// <summary>
		/// Levels are 1-based and clamped into the table. Level 0 or below reads the first entry, a
		/// level past the end reads the last, and an empty table gives 0.
		/// </summary>
		public int GetStat(int level)
		{
			if (this.progression.Count == 0)
			{
				return 0;
			}
			level--;
			level = Mathf.Clamp(level, 0, this.progression.Count - 1);
			return this.progression[level];
		}

		/// <summary>
		/// Returns i+1 for the first adjacent pair with progression[i] &lt;= value &lt;
		/// progression[i+1]; with 0, 5, 10, a value of 7 gives 2 and 10 or more gives 3. A value
		/// that matches no pair and is below the last entry, or an empty table, gives 0.
		/// </summary>
		public int GetLevel(int value)
		{
			for (int i = 0; i < this.progression.Count - 1; i++)
			{
				if (value >= this.progression[i] && value < this.progression[i + 1])
				{
					return i + 1;
				}
			}
			if (this.progression.Count > 0 && value >= this.progression[this.progression.Count - 1])
			{
				return this.progression.Count;
			}
			return 0;
		}

		/// <summary>
		/// Reads the last entry, not the maxValue field, so the two differ when the imported values
		/// are not ascending.
		/// </summary>
		public int GetMaxValue()
		{
			if (this.progression.Count > 0)
			{
				return this.progression[this.progression.Count - 1];
			}
			return 0;
		}

		/// <summary>
		/// Equals the entry count, since levels run from 1.
		/// </summary>
		public int GetMaxLevel()
		{
			return this.progression.Count;
		}
	}
}
