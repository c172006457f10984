/*
 * Defines a fixed catalog of game stats identified by integer ids grouped by category, each with a
 * name and a min/max range, plus the containers that hold per-character stat values. Each category
 * class nested in Stats has an enum that supplies the ids, for example Ability ids 400 to 408.
 * GetRef turns an enum value or int into a StatRef key, and StatRef's properties reach back
 * through GetInfo to that category's lazily built StatInfo. BaseStats subclasses fill themselves
 * with one value holder per id of chosen categories through GetInfos. StatsDictionary keeps one
 * entry per enum member, and EditorStats caches id lists with "Category/Name" labels for each
 * category mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry and enclosing scope for the category classes, the StatRef key and the value containers
/// nested below; the registry members are all static.
/// </summary>
public class Stats {
	/// <summary>
	/// Id 0 belongs to no category (the lowest id is 100), so this is the "no stat" value returned
	/// by GetInfoByName and StatEditorList.GetStat. Reading its Name or limits goes through
	/// GetInfo's default branch, which logs an error and returns null.
	/// </summary>
	public static readonly StatRef empty = new StatRef{ stat = 0 };
    /// <summary>
    /// Filled once by the static constructor and read only by GetInfoByName. Its StatInfo objects
    /// come from separate CreateInfo calls, so they are different instances from those held by the
    /// category classes, which GetInfo and StatRef use.
    /// </summary>
    static Dictionary<StatRef, StatInfo> stats;
    
    /// <summary>
    /// Each member is a distinct power of two, from Static = 1 up to Affinity_Character = 512, so
    /// members can be OR-ed into the mask passed to EditorStats.GetStatEditorList.
    /// GetInfos(MainTypes) accepts only single members.
    /// </summary>
    public enum MainTypes {
        Static = 1 << 0,
        Main = 1 << 1,
        Friend = 1 << 2,
        Ability = 1 << 3,
        Battle = 1 << 4,
        Utility = 1 << 5,
        Affinity_Elemental = 1 << 6,
        Affinity_Ability = 1 << 7,
        FriendStats = 1 << 8,
        Affinity_Character = 1 << 9
    }

    /// <summary>
    /// Chooses which stored value a Stat reads or writes. Stat.Get has cases only for Current and
    /// Normal, so Max falls into the default branch and addresses the same value as Current.
    /// </summary>
    public enum Range {
        Current,
        Normal,
        Max
    }

    /// <summary>
    /// Value-type key that wraps one stat id. Equality and hashing look only at that id, so two
    /// refs built separately from the same enum member find the same dictionary entry.
    /// </summary>
    [Serializable]
    public struct StatRef {
        public int stat;

        public static bool operator == ( StatRef s1,  StatRef s2) {
            return s1.stat == s2.stat;
        }
        public static bool operator != ( StatRef s1,  StatRef s2) {
            return !(s1.stat == s2.stat);
        }
        /// <summary>
        /// On a struct, base.Equals is ValueType.Equals, which compares the single int field. It
        /// therefore agrees with == for two StatRefs and returns false for an object of any other
        /// type.
        /// </summary>
        public override bool Equals( object obj) {
            return base.Equals(obj);
        }
        /// <summary>
        /// The id itself is the hash. Ids are unique across all category enums, so distinct stats
        /// never share a hash.
        /// </summary>
        public override int GetHashCode() {
            return stat;
        }
        /// <summary>
        /// Each of these properties calls GetInfo on every access. For an id with no case, such as
        /// 0 or 407, GetInfo logs and returns null, and dereferencing that null throws
        /// NullReferenceException.
        /// </summary>
        public int MaxValue {
            get{ return Stats.GetInfo(this).max; }
        }
        public int MinValue {
            get{ return Stats.GetInfo(this).min; }
        }
        public string Name {
            get{ return Stats.GetInfo(this).name; }
        }
        public int NameHash {
			get{ return Stats.GetInfo(this).nameHash; }
		}
		public MainTypes Type {
			get{ return Stats.GetInfo(this).type; }
		}
    }

    /// <summary>
    /// Runs before Stats is first used. If AddStat is given an id that is already present,
    /// Dictionary.Add throws here and the whole Stats type fails to initialize.
    /// </summary>
    static Stats(){
        stats = new Dictionary<StatRef, StatInfo>(CreateStats());
    }

	/// <summary>
	/// Registers every member of every category enum with its limits. These limits repeat the ones
	/// in each category class's static constructor, and nothing ties the two sets together, so a
	/// limit changed in one place must also be changed in the other.
	/// </summary>
	static Dictionary<StatRef, StatInfo> CreateStats() {
        Dictionary<StatRef, StatInfo> list = new Dictionary<StatRef, StatInfo>();

        // Only max is given, so min keeps its default of 0.
        AddStat<Stats.Static.Types>(list, Stats.Static.Types.Experience, int.MaxValue);

        AddStat<Stats.Main.Types>(list, Stats.Main.Types.Health, 100000);
		// Main's id 201 is registered under the enum name Mana, with a range of 0 to 10.
		AddStat<Stats.Main.Types>(list, Stats.Main.Types.Mana, 10);

        AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Attack, 100000);
        AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Defense, 100000);
        AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Magic_Attack, 100000);
        AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Magic_Defense, 100000);
        AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Accuracy, 100000);
		// Luck is capped at 125, while every other Ability stat stops at 100000.
		AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Luck, 125);
		AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Speed, 100000);
        AddStat<Stats.Ability.Types>(list, Stats.Ability.Types.Evasion, 100000);

        // Friend (category 4) and FriendStats (category 256) are separate categories even though
        // both relate to friends. This lets containers add them with different value holders.
        AddStat<Stats.Friend.Types>(list, Stats.Friend.Types.BattleBond, 100);
        AddStat<Stats.Friend.Types>(list, Stats.Friend.Types.SpecialBlips, 100);
        AddStat<Stats.FriendStats.Types>(list, Stats.FriendStats.Types.Bond_Rate, 10000);

        // No limits are given, so BonusExp uses the defaults of 0 to int.MaxValue.
        AddStat<Stats.Battle.Types>(list, Stats.Battle.Types.BonusExp);

        // Affinity stats span the whole int range, so they may go negative. Defense ids here are
        // 600 to 606, and each matching attack id is 50 higher.
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Air_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Earth_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Fire_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Water_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Ice_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Electro_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Non_Elemental_Defense, int.MaxValue, int.MinValue);

        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Air_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Earth_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Fire_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Water_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Ice_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Electro_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.ElementalAffinity.Types>(list, Stats.ElementalAffinity.Types.Non_Elemental_Attack, int.MaxValue, int.MinValue);

        // Ability-affinity ids follow the same +50 layout: defenses are 700 to 709 and attacks are
        // 750 to 759, so Physical_Defense 700 pairs with Physical_Attack 750.
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Physical_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Magical_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Ranged_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Melee_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Damage_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Restore_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Piercing_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Slashing_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Exploding_Defense, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Crushing_Defense, int.MaxValue, int.MinValue);

        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Physical_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Magical_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Ranged_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Melee_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Damage_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Restore_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Piercing_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Slashing_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Exploding_Attack, int.MaxValue, int.MinValue);
        AddStat<Stats.AbilityAffinity.Types>(list, Stats.AbilityAffinity.Types.Crushing_Attack, int.MaxValue, int.MinValue);

        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.SkillPoints, 1000);
        // The max stays at int.MaxValue and the floor is -100, so these rates and costs can drop
        // below zero but no further than -100.
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Amri_Generation_Rate, int.MaxValue, -100);
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Amri_Cost, int.MaxValue, -100);
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Battle_Bond_Generation_Rate, int.MaxValue, -100);
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Battle_Bond_Recovery_On_KO, 100);
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Battle_Bond_On_Exit, 100);
        // Critical_Strike_Chance takes both defaults (0 to int.MaxValue). Critical_Strike_Value on
        // the next line has a floor of 100 instead of 0.
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Critical_Strike_Chance);
		AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Critical_Strike_Value, int.MaxValue, 100);
        AddStat<Stats.Utility.Types>(list, Stats.Utility.Types.Steal_Chance, 100);

        // Aggro runs from -100 to 100, while Fear keeps the default floor of 0 with a cap of 100.
        AddStat<Stats.CharacterAffinity.Types>(list, Stats.CharacterAffinity.Types.Aggro, 100, -100);
        AddStat<Stats.CharacterAffinity.Types>(list, Stats.CharacterAffinity.Types.Fear, 100);

        return list;
    }

    /// <summary>
    /// Keys the entry by the enum's integer value. max comes before min in this signature, and both
    /// are handed to CreateInfo in its min-then-max order. The defaults give a range of 0 to
    /// int.MaxValue.
    /// </summary>
    static void AddStat<T>( Dictionary<StatRef, StatInfo> list, T stat, int max = int.MaxValue, int min = 0 ) where T : IConvertible, IComparable, IFormattable {
        list.Add(GetRef(stat), CreateInfo(stat, min, max));
    }

    /// <summary>
    /// Used by the category static constructors. It takes the same parameter order and defaults as
    /// AddStat, but returns the StatInfo without storing it in the stats dictionary.
    /// </summary>
    static StatInfo CreateStat<T>(T stat, int max = int.MaxValue, int min = 0) where T : IConvertible, IComparable, IFormattable {
        return CreateInfo(stat, min, max);
    }

    /// <summary>
    /// Holds descriptive data for one stat. It is a class, so each XInfo property hands out the
    /// same shared instance, and any write to its fields is seen by every later reader.
    /// </summary>
    public class StatInfo {
        public StatRef stat;
		public MainTypes type;
        public int min;
        public int max;
        public string name;
		public int nameHash;
    }

    /// <summary>
    /// Convert.ToInt32 on an enum value yields its underlying number; for example,
    /// Stats.Ability.Types.Luck gives 405. A plain int passes through unchanged, and nothing checks
    /// that the resulting id is registered.
    /// </summary>
    static StatRef GetRef<T>( T value ) where T : IConvertible, IComparable, IFormattable {
        return new StatRef{ stat = Convert.ToInt32( value ) };
    }

    /// <summary>
    /// The parameters are min then max, the reverse of AddStat and CreateStat. The name is the enum
    /// identifier exactly as ToString writes it, underscores included, such as "Magic_Attack".
    /// GetInfoByName matches against this name, and the editor shows it after the category.
    /// </summary>
    static StatInfo CreateInfo<T>( T stat, int minValue, int maxValue ) where T : IConvertible, IComparable, IFormattable {
        StatInfo info = new StatInfo();
        string statString = stat.ToString();
        info.name = statString;
        info.max = maxValue;
        info.min = minValue;
        info.nameHash = statString.GetHashCode();
        info.stat = GetRef(stat);
        return info;
    }

    /// <summary>
    /// Resolves an id through a switch over the category classes rather than through the stats
    /// dictionary. Reaching a category property runs that class's static constructor the first
    /// time, so each category's StatInfo objects are built only on demand.
    /// </summary>
    static StatInfo GetInfo( StatRef statRef ) {
        switch(statRef.stat) {
            case 100:
                return Stats.Static.ExperienceInfo;
            case 200:
                return Stats.Main.HealthInfo;
            // Id 201 is the Main enum member Mana. Its info is exposed under the property name
            // AmriInfo.
            case 201:
                return Stats.Main.AmriInfo;
            case 300:
                return Stats.Friend.BattleBondInfo;
            case 301:
                return Stats.Friend.SpecialBlipsInfo;
            case 400:
                return Stats.Ability.AttackInfo;
            case 401:
                return Stats.Ability.DefenseInfo;
            case 402:
                return Stats.Ability.MagicAttackInfo;
            case 403:
                return Stats.Ability.MagicDefenseInfo;
            case 404:
                return Stats.Ability.AccuracyInfo;
            case 405:
                return Stats.Ability.LuckInfo;
            case 406:
                return Stats.Ability.SpeedInfo;
            // There is no case for 407, because the Ability ids jump from Speed at 406 to Evasion
            // at 408.
            case 408:
                return Stats.Ability.EvasionInfo;
            case 500:
                return Stats.Battle.BonusExpInfo;
            case 600:
                return Stats.ElementalAffinity.Fire_DefenseInfo;
            case 601:
                return Stats.ElementalAffinity.Water_DefenseInfo;
            case 602:
                return Stats.ElementalAffinity.Earth_DefenseInfo;
            case 603:
                return Stats.ElementalAffinity.Air_DefenseInfo;
            case 604:
                return Stats.ElementalAffinity.Ice_DefenseInfo;
            case 605:
                return Stats.ElementalAffinity.Electro_DefenseInfo;
            case 606:
                return Stats.ElementalAffinity.Non_Elemental_DefenseInfo;
            case 650:
                return Stats.ElementalAffinity.Fire_AttackInfo;
            case 651:
                return Stats.ElementalAffinity.Water_AttackInfo;
            case 652:
                return Stats.ElementalAffinity.Earth_AttackInfo;
            case 653:
                return Stats.ElementalAffinity.Air_AttackInfo;
            case 654:
                return Stats.ElementalAffinity.Ice_AttackInfo;
            case 655:
                return Stats.ElementalAffinity.Electro_AttackInfo;
            case 656:
                return Stats.ElementalAffinity.Non_Elemental_AttackInfo;
            case 700:
                return Stats.AbilityAffinity.Physical_DefenseInfo;
            case 701:
                return Stats.AbilityAffinity.Magical_DefenseInfo;
            case 702:
                return Stats.AbilityAffinity.Ranged_DefenseInfo;
            case 703:
                return Stats.AbilityAffinity.Melee_DefenseInfo;
            case 704:
                return Stats.AbilityAffinity.Damage_DefenseInfo;
            case 705:
                return Stats.AbilityAffinity.Restore_DefenseInfo;
            case 706:
                return Stats.AbilityAffinity.Piercing_DefenseInfo;
            case 707:
                return Stats.AbilityAffinity.Slashing_DefenseInfo;
            case 708:
                return Stats.AbilityAffinity.Exploding_DefenseInfo;
            case 709:
                return Stats.AbilityAffinity.Crushing_DefenseInfo;
            case 750:
                return Stats.AbilityAffinity.Physical_AttackInfo;
            case 751:
                return Stats.AbilityAffinity.Magical_AttackInfo;
            case 752:
                return Stats.AbilityAffinity.Ranged_AttackInfo;
            case 753:
                return Stats.AbilityAffinity.Melee_AttackInfo;
            case 754:
                return Stats.AbilityAffinity.Damage_AttackInfo;
            case 755:
                return Stats.AbilityAffinity.Restore_AttackInfo;
            case 756:
                return Stats.AbilityAffinity.Piercing_AttackInfo;
            case 757:
                return Stats.AbilityAffinity.Slashing_AttackInfo;
            case 758:
                return Stats.AbilityAffinity.Exploding_AttackInfo;
            case 759:
                return Stats.AbilityAffinity.Crushing_AttackInfo;
            case 800:
                return Stats.Utility.SkillPointsInfo;
            case 801:
                return Stats.Utility.Amri_Generation_RateInfo;
            case 802:
                return Stats.Utility.Amri_CostInfo;
            case 803:
                return Stats.Utility.Battle_Bond_Generation_RateInfo;
            case 804:
                return Stats.Utility.Critical_Strike_ChanceInfo;
            case 805:
                return Stats.Utility.Critical_Strike_ValueInfo;
            case 806:
                return Stats.Utility.Steal_ChanceInfo;
            case 807:
                return Stats.Utility.Battle_Bond_Recovery_On_KOInfo;
            case 808:
                return Stats.Utility.Battle_Bond_On_ExitInfo;
            case 900:
                return Stats.FriendStats.BondRateInfo;
            case 1000:
                return Stats.CharacterAffinity.AggroInfo;
            case 1001:
                return Stats.CharacterAffinity.FearInfo;
            // Any id without a case ends up here, including Stats.empty's 0 and ids made by
            // GetStatRef(int). The caller receives null.
            default:
                Debug.LogError("Stat Does not Exist: " + statRef.stat);
                return null;
        }
    }

    /// <summary>
    /// Maps one category bit to its enum and lists that category's ids in ascending order. Zero, a
    /// combined mask such as Main|Ability, or any other value returns null, and BaseStats.Add would
    /// then throw when it reads Count.
    /// </summary>
    public static List<StatRef> GetInfos( MainTypes type ) {
        switch(type) {
            case MainTypes.Static:
                return GetInfos<Stats.Static.Types>();
            case MainTypes.Main:
                return GetInfos<Stats.Main.Types>();
            case MainTypes.Friend:
                return GetInfos<Stats.Friend.Types>();
            case MainTypes.FriendStats:
                return GetInfos<Stats.FriendStats.Types>();
            case MainTypes.Ability:
                return GetInfos<Stats.Ability.Types>();
            case MainTypes.Battle:
                return GetInfos<Stats.Battle.Types>();
            case MainTypes.Utility:
                return GetInfos<Stats.Utility.Types>();
            case MainTypes.Affinity_Elemental:
                return GetInfos<Stats.ElementalAffinity.Types>();
            case MainTypes.Affinity_Ability:
                return GetInfos<Stats.AbilityAffinity.Types>();
            case MainTypes.Affinity_Character:
                return GetInfos<Stats.CharacterAffinity.Types>();
            default:
                return null;
        }
    }

    /// <summary>
    /// Wraps any int without checking it against the registry. A bad id shows up only later, when
    /// something reaches GetInfo and gets null.
    /// </summary>
    public static StatRef GetStatRef( int id ) {
        return GetRef(id);
    }

    public static StatRef GetStatRef<T>( T id ) where T : IConvertible, IComparable, IFormattable {
        return GetRef(id);
    }

    /// <summary>
    /// Enum.GetValues returns members sorted by value, not in declaration order. For example,
    /// Utility comes back as 800 through 808, with Critical_Strike_Chance (804) ahead of
    /// Battle_Bond_Recovery_On_KO (807). If T is not an enum, Enum.GetValues throws
    /// ArgumentException.
    /// </summary>
    static List<StatRef> GetInfos<T>() where T : IConvertible, IComparable, IFormattable {
        T[] values = (T[])Enum.GetValues(typeof(T));
        List<StatRef> refs = new List<StatRef>();
        for(int i = 0; i < values.Length; i++) {
            refs.Add(GetRef(values[i]));
        }
        return refs;
    }

    /// <summary>
    /// Scans every registered stat and compares names under the current culture, ignoring case.
    /// "magic_attack" returns id 402, but "Magic Attack" (a space instead of the underscore) or a
    /// null name matches nothing and returns empty.
    /// </summary>
    public static StatRef GetInfoByName( string name ) {
        foreach(KeyValuePair<StatRef, StatInfo> pair in stats) {
            if(pair.Value.name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
                return pair.Key;
            }
        }
        return empty;
    }

	/// <summary>
	/// Every category class follows one pattern: a private StatInfo per enum member built in its
	/// static constructor, an XInfo property returning that object, an X property returning its
	/// StatRef, and an enum of ids. Each limit must match the one given in CreateStats.
	/// </summary>
	public class Static {
		static StatInfo m_experience;
		
		static Static(){
			m_experience = CreateStat(Types.Experience, int.MaxValue);				
			}
		public static StatInfo ExperienceInfo {
			get{ return m_experience; }
		}
		public static StatRef Experience {
			get{ return m_experience.stat; }
		}

		public enum Types {
			Experience = 100
		}
	}
    /// <summary>
    /// The Mana member is exposed as Amri and AmriInfo. Its registered name is still "Mana",
    /// because names come from the enum.
    /// </summary>
    public class Main {
        static StatInfo m_health;
		static StatInfo m_amri;

        static Main() {
			m_health = CreateStat(Types.Health, 100000);
			// Named arguments keep the order clear: max 10, min 0, matching the Mana entry in
			// CreateStats.
			m_amri = CreateStat(Types.Mana, max: 10, min: 0);
        }
        public static StatInfo HealthInfo {
            get { return m_health; }
        }
        public static StatRef Health {
            get { return m_health.stat; }
        }
        public static StatInfo AmriInfo {
            get { return m_amri; }
        }
		public static StatRef Amri {
			get { return m_amri.stat; }
		}

        public enum Types {
            Health = 200,
			Mana = 201
        }
    }
    /// <summary>
    /// Both Friend stats run from 0 to 100.
    /// </summary>
    public class Friend {
        static StatInfo m_battleBond;
        static StatInfo m_specialBlips;

        static Friend() {
            m_battleBond = CreateStat(Types.BattleBond, max: 100);
            m_specialBlips = CreateStat(Types.SpecialBlips, max: 100);
        }
        public static StatInfo BattleBondInfo {
            get { return m_battleBond; }
        }
        public static StatRef BattleBond {
            get { return m_battleBond.stat; }
        }
        public static StatInfo SpecialBlipsInfo {
            get { return m_specialBlips; }
        }
        public static StatRef SpecialBlips {
            get { return m_specialBlips.stat; }
        }

        public enum Types {
            BattleBond = 300,
            SpecialBlips = 301
        }
    }
	/// <summary>
	/// Bond_Rate has its own category bit, so FriendshipStats can give it a plain Stat while it
	/// gives the Friend stats a Modifiable.
	/// </summary>
	public class FriendStats {
		static StatInfo m_bondRate;

		static FriendStats() {
			m_bondRate = CreateStat(Types.Bond_Rate, max: 10000);
		}
		public static StatInfo BondRateInfo {
			get { return m_bondRate; }
		}
		public static StatRef BondRate {
			get { return m_bondRate.stat; }
		}

		public enum Types {
			Bond_Rate = 900
		}
	}
    public class Ability {
        static StatInfo m_attack;
        static StatInfo m_defense;
        static StatInfo m_magicAttack;
        static StatInfo m_magicDefense;
		static StatInfo m_accuracy;
		static StatInfo m_luck;
		static StatInfo m_speed;
		static StatInfo m_evasion;        

        /// <summary>
        /// The positional second argument is max, so these stats run from 0 to 100000, except Luck,
        /// which runs from 0 to 125.
        /// </summary>
        static Ability() {
            m_attack = CreateStat(Types.Attack, 100000);
            m_defense = CreateStat(Types.Defense, 100000);
            m_magicAttack = CreateStat(Types.Magic_Attack, 100000);
            m_magicDefense = CreateStat(Types.Magic_Defense, 100000);
            m_accuracy = CreateStat(Types.Accuracy, 100000);
            m_luck = CreateStat(Types.Luck, max: 125);
            m_speed = CreateStat(Types.Speed, 100000);
			m_evasion = CreateStat(Types.Evasion, 100000);    
        }

        public static StatInfo AttackInfo {
            get { return m_attack; }
        }
        public static StatRef Attack {
            get { return m_attack.stat; }
        }
        public static StatInfo DefenseInfo {
            get { return m_defense; }
        }
        public static StatRef Defense {
            get { return m_defense.stat; }
        }
        public static StatInfo MagicAttackInfo {
            get { return m_magicAttack; }
        }
        public static StatRef MagicAttack {
            get { return m_magicAttack.stat; }
        }
        public static StatInfo MagicDefenseInfo {
            get { return m_magicDefense; }
        }
        public static StatRef MagicDefense {
            get { return m_magicDefense.stat; }
        }
        public static StatInfo AccuracyInfo {
            get { return m_accuracy; }
        }
        public static StatRef Accuracy {
            get { return m_accuracy.stat; }
        }
        public static StatInfo LuckInfo {
            get { return m_luck; }
        }
        public static StatRef Luck {
            get { return m_luck.stat; }
        }
        public static StatInfo SpeedInfo {
            get { return m_speed; }
        }
        public static StatRef Speed {
            get { return m_speed.stat; }
        }
		public static StatInfo EvasionInfo {
			get { return m_evasion; }
		}
		public static StatRef Evasion {
			get { return m_evasion.stat; }
		}

        /// <summary>
        /// Id 407 is unused. Any code that computes ids from 400 upward must skip it, because
        /// GetInfo has no case for it.
        /// </summary>
        public enum Types {
            Attack = 400,
            Defense = 401,
            Magic_Attack = 402,
            Magic_Defense = 403,
            Accuracy = 404,
            Luck = 405,
            Speed = 406,
			Evasion = 408
        }
    }
    public class Battle {
        static StatInfo m_bonusExp;

        /// <summary>
        /// No limits are given, so BonusExp runs from 0 to int.MaxValue.
        /// </summary>
        static Battle() {
            m_bonusExp = CreateStat(Types.BonusExp);
        }
        public static StatInfo BonusExpInfo {
            get { return m_bonusExp; }
        }
        public static StatRef BonusExp {
            get { return m_bonusExp.stat; }
        }

        public enum Types {
			BonusExp = 500
        }
    }
    public class Utility {
        static StatInfo m_skillPoints;
        static StatInfo m_amri_Generation_Rate;
        static StatInfo m_amri_Cost;
		static StatInfo m_battle_Bond_Generation_Rate;
        static StatInfo m_battle_Bond_Recovery_On_KO;
        static StatInfo m_battle_Bond_On_Exit;
		static StatInfo m_critical_Strike_Chance;
		static StatInfo m_critical_Strike_Value;
		static StatInfo m_steal_Chance;
        
        static Utility() {
            m_skillPoints = CreateStat(Types.SkillPoints, max: 1000);
            // Only min is given, so max stays at int.MaxValue and these rates have a floor of
            // -100.
            m_amri_Generation_Rate = CreateStat(Types.Amri_Generation_Rate, min: -100);
            m_amri_Cost = CreateStat(Types.Amri_Cost, min: -100);
            m_battle_Bond_Generation_Rate = CreateStat(Types.Battle_Bond_Generation_Rate, min: -100);
            m_battle_Bond_Recovery_On_KO = CreateStat(Types.Battle_Bond_Recovery_On_KO, max: 100);
            m_battle_Bond_On_Exit = CreateStat(Types.Battle_Bond_On_Exit, max: 100);
			m_critical_Strike_Chance = CreateStat(Types.Critical_Strike_Chance);
            // The floor of 100 means the lowest legal Critical_Strike_Value is 100 rather than 0.
            m_critical_Strike_Value = CreateStat(Types.Critical_Strike_Value, min: 100);
            m_steal_Chance = CreateStat(Types.Steal_Chance, max: 100);
        }

        public static StatInfo SkillPointsInfo {
            get { return m_skillPoints; }
        }
        public static StatRef SkillPoints {
            get { return m_skillPoints.stat; }
        }
        public static StatInfo Amri_Generation_RateInfo {
            get { return m_amri_Generation_Rate; }
        }
        public static StatRef Amri_Generation_Rate {
            get { return m_amri_Generation_Rate.stat; }
        }
        public static StatInfo Amri_CostInfo {
            get { return m_amri_Cost; }
        }
        public static StatRef Amri_Cost {
            get { return m_amri_Cost.stat; }
        }
		public static StatInfo Battle_Bond_Generation_RateInfo {
			get { return m_battle_Bond_Generation_Rate; }
		}
		public static StatRef Battle_Bond_Generation_Rate {
			get { return m_battle_Bond_Generation_Rate.stat; }
		}
        public static StatInfo Battle_Bond_Recovery_On_KOInfo {
            get { return m_battle_Bond_Recovery_On_KO; }
        }
        public static StatRef Battle_Bond_Recovery_On_KO {
            get { return m_battle_Bond_Recovery_On_KO.stat; }
        }
        public static StatInfo Battle_Bond_On_ExitInfo {
            get { return m_battle_Bond_On_Exit; }
        }
        public static StatRef Battle_Bond_On_Exit {
            get { return m_battle_Bond_On_Exit.stat; }
        }
        public static StatInfo Critical_Strike_ChanceInfo {
			get { return m_critical_Strike_Chance; }
		}
		public static StatRef Critical_Strike_Chance {
			get { return m_critical_Strike_Chance.stat; }
		}
		public static StatInfo Critical_Strike_ValueInfo {
			get { return m_critical_Strike_Value; }
		}
		public static StatRef Critical_Strike_Value {
			get { return m_critical_Strike_Value.stat; }
		}
		public static StatInfo Steal_ChanceInfo {
			get { return m_steal_Chance; }
		}
		public static StatRef Steal_Chance {
			get { return m_steal_Chance.stat; }
		}
        /// <summary>
        /// Declaration order differs from numeric order. Ids 807 and 808 come after 804 to 806, and
        /// GetInfos lists them by number.
        /// </summary>
        public enum Types {
            SkillPoints = 800,
            Amri_Generation_Rate = 801,
            Amri_Cost = 802,
			Battle_Bond_Generation_Rate = 803,
			Critical_Strike_Chance = 804,
			Critical_Strike_Value = 805,
			Steal_Chance = 806,

            Battle_Bond_Recovery_On_KO = 807,
            Battle_Bond_On_Exit = 808
        }
    }
	/// <summary>
	/// Fourteen full-range stats: seven element defenses at 600 to 606 and the matching seven
	/// attacks at 650 to 656.
	/// </summary>
	public class ElementalAffinity {
		static StatInfo m_fire_Defense;
		static StatInfo m_water_Defense;
		static StatInfo m_earth_Defense;
		static StatInfo m_air_Defense;
        static StatInfo m_ice_Defense;
        static StatInfo m_electro_Defense;
        static StatInfo m_non_Elemental_Defense;

        static StatInfo m_fire_Attack;
        static StatInfo m_water_Attack;
        static StatInfo m_earth_Attack;
        static StatInfo m_air_Attack;
        static StatInfo m_ice_Attack;
        static StatInfo m_electro_Attack;
        static StatInfo m_non_Elemental_Attack;

		static ElementalAffinity(){
			m_fire_Defense = CreateStat(Types.Fire_Defense, max: int.MaxValue, min: int.MinValue);				
			m_water_Defense = CreateStat(Types.Water_Defense, max: int.MaxValue, min: int.MinValue);				
			m_earth_Defense = CreateStat(Types.Earth_Defense, max: int.MaxValue, min: int.MinValue);				
			m_air_Defense = CreateStat(Types.Air_Defense, max: int.MaxValue, min: int.MinValue);
            m_ice_Defense = CreateStat(Types.Ice_Defense, max: int.MaxValue, min: int.MinValue);
            m_electro_Defense = CreateStat(Types.Electro_Defense, max: int.MaxValue, min: int.MinValue);
            m_non_Elemental_Defense = CreateStat(Types.Non_Elemental_Defense, max: int.MaxValue, min: int.MinValue);

            m_fire_Attack = CreateStat(Types.Fire_Attack, max: int.MaxValue, min: int.MinValue);
            m_water_Attack = CreateStat(Types.Water_Attack, max: int.MaxValue, min: int.MinValue);
            m_earth_Attack = CreateStat(Types.Earth_Attack, max: int.MaxValue, min: int.MinValue);
            m_air_Attack = CreateStat(Types.Air_Attack, max: int.MaxValue, min: int.MinValue);
            m_ice_Attack = CreateStat(Types.Ice_Attack, max: int.MaxValue, min: int.MinValue);
            m_electro_Attack = CreateStat(Types.Electro_Attack, max: int.MaxValue, min: int.MinValue);
            m_non_Elemental_Attack = CreateStat(Types.Non_Elemental_Attack, max: int.MaxValue, min: int.MinValue);
		}
		public static StatInfo Fire_DefenseInfo {
			get{ return m_fire_Defense; }
		}
		public static StatRef Fire_Defense {
			get{ return m_fire_Defense.stat; }
		}
		public static StatInfo Water_DefenseInfo {
			get{ return m_water_Defense; }
		}
		public static StatRef Water_Defense {
			get{ return m_water_Defense.stat; }
		}
		public static StatInfo Earth_DefenseInfo {
			get{ return m_earth_Defense; }
		}
		public static StatRef Earth_Defense {
			get{ return m_earth_Defense.stat; }
		}
		public static StatInfo Air_DefenseInfo {
			get{ return m_air_Defense; }
		}
		public static StatRef Air_Defense {
			get{ return m_air_Defense.stat; }
		}
        public static StatInfo Ice_DefenseInfo {
            get { return m_ice_Defense; }
        }
        public static StatRef Ice_Defense {
            get { return m_ice_Defense.stat; }
        }
        public static StatInfo Electro_DefenseInfo {
            get { return m_electro_Defense; }
        }
        public static StatRef Electro_Defense {
            get { return m_electro_Defense.stat; }
        }
        public static StatInfo Non_Elemental_DefenseInfo {
            get { return m_non_Elemental_Defense; }
        }
        public static StatRef Non_Elemental_Defense {
            get { return m_non_Elemental_Defense.stat; }
        }

        public static StatInfo Fire_AttackInfo {
            get { return m_fire_Attack; }
        }
        public static StatRef Fire_Attack {
            get { return m_fire_Attack.stat; }
        }
        public static StatInfo Water_AttackInfo {
            get { return m_water_Attack; }
        }
        public static StatRef Water_Attack {
            get { return m_water_Attack.stat; }
        }
        public static StatInfo Earth_AttackInfo {
            get { return m_earth_Attack; }
        }
        public static StatRef Earth_Attack {
            get { return m_earth_Attack.stat; }
        }
        public static StatInfo Air_AttackInfo {
            get { return m_air_Attack; }
        }
        public static StatRef Air_Attack {
            get { return m_air_Attack.stat; }
        }
        public static StatInfo Ice_AttackInfo {
            get { return m_ice_Attack; }
        }
        public static StatRef Ice_Attack {
            get { return m_ice_Attack.stat; }
        }
        public static StatInfo Electro_AttackInfo {
            get { return m_electro_Attack; }
        }
        public static StatRef Electro_Attack {
            get { return m_electro_Attack.stat; }
        }
        public static StatInfo Non_Elemental_AttackInfo {
            get { return m_non_Elemental_Attack; }
        }
        public static StatRef Non_Elemental_Attack {
            get { return m_non_Elemental_Attack.stat; }
        }
        /// <summary>
        /// Converts an ability element into the matching defense StatRef. Non_Elemental, and any
        /// Element value without its own case, both return Non_Elemental_Defense.
        /// </summary>
        public static StatRef GetDefenseElement(AbilityComponent.ModInfo.Element element) {
            switch(element) {
                case AbilityComponent.ModInfo.Element.Fire:
                    return Fire_Defense;
                case AbilityComponent.ModInfo.Element.Water:
                    return Water_Defense;
                case AbilityComponent.ModInfo.Element.Earth:
                    return Earth_Defense;
                case AbilityComponent.ModInfo.Element.Air:
                    return Air_Defense;
                case AbilityComponent.ModInfo.Element.Ice:
                    return Ice_Defense;
                case AbilityComponent.ModInfo.Element.Electro:
                    return Electro_Defense;
                case AbilityComponent.ModInfo.Element.Non_Elemental:
                default:
                    return Non_Elemental_Defense;
            }
        }
        /// <summary>
        /// Same mapping as GetDefenseElement, but for attack stats, with the same fallback to
        /// Non_Elemental.
        /// </summary>
        public static StatRef GetAttackElement(AbilityComponent.ModInfo.Element element) {
            switch(element) {
                case AbilityComponent.ModInfo.Element.Fire:
                    return Fire_Attack;
                case AbilityComponent.ModInfo.Element.Water:
                    return Water_Attack;
                case AbilityComponent.ModInfo.Element.Earth:
                    return Earth_Attack;
                case AbilityComponent.ModInfo.Element.Air:
                    return Air_Attack;
                case AbilityComponent.ModInfo.Element.Ice:
                    return Ice_Attack;
                case AbilityComponent.ModInfo.Element.Electro:
                    return Electro_Attack;
                case AbilityComponent.ModInfo.Element.Non_Elemental:
                default:
                    return Non_Elemental_Attack;
            }
        }
        /// <summary>
        /// Returns the enum member rather than the StatRef. Its number equals the id of the ref
        /// that GetDefenseElement returns for the same element.
        /// </summary>
        public static ElementalAffinity.Types GetDefenseElementType(AbilityComponent.ModInfo.Element element) {
            switch(element) {
                case AbilityComponent.ModInfo.Element.Fire:
                    return Stats.ElementalAffinity.Types.Fire_Defense;
                case AbilityComponent.ModInfo.Element.Water:
                    return Stats.ElementalAffinity.Types.Water_Defense;
                case AbilityComponent.ModInfo.Element.Earth:
                    return Stats.ElementalAffinity.Types.Earth_Defense;
                case AbilityComponent.ModInfo.Element.Air:
                    return Stats.ElementalAffinity.Types.Air_Defense;
                case AbilityComponent.ModInfo.Element.Ice:
                    return Stats.ElementalAffinity.Types.Ice_Defense;
                case AbilityComponent.ModInfo.Element.Electro:
                    return Stats.ElementalAffinity.Types.Electro_Defense;
                case AbilityComponent.ModInfo.Element.Non_Elemental:
                default:
                    return Stats.ElementalAffinity.Types.Non_Elemental_Defense;
            }
        }
        /// <summary>
        /// Enum counterpart of GetAttackElement, with the same Non_Elemental fallback.
        /// </summary>
        public static ElementalAffinity.Types GetAttackElementType(AbilityComponent.ModInfo.Element element) {
            switch(element) {
                case AbilityComponent.ModInfo.Element.Fire:
                    return Stats.ElementalAffinity.Types.Fire_Attack;
                case AbilityComponent.ModInfo.Element.Water:
                    return Stats.ElementalAffinity.Types.Water_Attack;
                case AbilityComponent.ModInfo.Element.Earth:
                    return Stats.ElementalAffinity.Types.Earth_Attack;
                case AbilityComponent.ModInfo.Element.Air:
                    return Stats.ElementalAffinity.Types.Air_Attack;
                case AbilityComponent.ModInfo.Element.Ice:
                    return Stats.ElementalAffinity.Types.Ice_Attack;
                case AbilityComponent.ModInfo.Element.Electro:
                    return Stats.ElementalAffinity.Types.Electro_Attack;
                case AbilityComponent.ModInfo.Element.Non_Elemental:
                default:
                    return Stats.ElementalAffinity.Types.Non_Elemental_Attack;
            }
        }

		public enum Types {
            Fire_Defense = 600,
			Water_Defense = 601,
			Earth_Defense = 602,
			Air_Defense = 603,
            Ice_Defense = 604,
            Electro_Defense = 605,
            Non_Elemental_Defense = 606,

            Fire_Attack = 650,
            Water_Attack = 651,
            Earth_Attack = 652,
            Air_Attack = 653,
            Ice_Attack = 654,
            Electro_Attack = 655,
            Non_Elemental_Attack = 656
		}
	}
	/// <summary>
	/// Twenty full-range stats: ten ability-kind defenses at 700 to 709 and the matching ten
	/// attacks at 750 to 759.
	/// </summary>
	public class AbilityAffinity {
		static StatInfo m_physical_Defense;
        static StatInfo m_magical_Defense;
        static StatInfo m_ranged_Defense;
        static StatInfo m_melee_Defense;

        static StatInfo m_damage_Defense;
        static StatInfo m_restore_Defense;
        static StatInfo m_piercing_Defense;
        static StatInfo m_slashing_Defense;
        static StatInfo m_exploding_Defense;
        static StatInfo m_crushing_Defense;

        static StatInfo m_physical_Attack;
        static StatInfo m_magical_Attack;
        static StatInfo m_ranged_Attack;
        static StatInfo m_melee_Attack;

        static StatInfo m_damage_Attack;
        static StatInfo m_restore_Attack;
        static StatInfo m_piercing_Attack;
        static StatInfo m_slashing_Attack;
        static StatInfo m_exploding_Attack;
        static StatInfo m_crushing_Attack;

		static AbilityAffinity(){
            m_physical_Defense = CreateStat(Types.Physical_Defense, max: int.MaxValue, min: int.MinValue);				
            m_magical_Defense = CreateStat(Types.Magical_Defense, max: int.MaxValue, min: int.MinValue);				
            m_ranged_Defense = CreateStat(Types.Ranged_Defense, max: int.MaxValue, min: int.MinValue);				
            m_melee_Defense = CreateStat(Types.Melee_Defense, max: int.MaxValue, min: int.MinValue);
            
            m_damage_Defense = CreateStat(Types.Damage_Defense, max: int.MaxValue, min: int.MinValue);
            m_restore_Defense = CreateStat(Types.Restore_Defense, max: int.MaxValue, min: int.MinValue);
            m_piercing_Defense = CreateStat(Types.Piercing_Defense, max: int.MaxValue, min: int.MinValue);
            m_slashing_Defense = CreateStat(Types.Slashing_Defense, max: int.MaxValue, min: int.MinValue);
            m_exploding_Defense = CreateStat(Types.Exploding_Defense, max: int.MaxValue, min: int.MinValue);
            m_crushing_Defense = CreateStat(Types.Crushing_Defense, max: int.MaxValue, min: int.MinValue);


            m_physical_Attack = CreateStat(Types.Physical_Attack, max: int.MaxValue, min: int.MinValue);				
            m_magical_Attack = CreateStat(Types.Magical_Attack, max: int.MaxValue, min: int.MinValue);				
            m_ranged_Attack = CreateStat(Types.Ranged_Attack, max: int.MaxValue, min: int.MinValue);				
            m_melee_Attack = CreateStat(Types.Melee_Attack, max: int.MaxValue, min: int.MinValue);

            m_damage_Attack = CreateStat(Types.Damage_Attack, max: int.MaxValue, min: int.MinValue);
            m_restore_Attack = CreateStat(Types.Restore_Attack, max: int.MaxValue, min: int.MinValue);
            m_piercing_Attack = CreateStat(Types.Piercing_Attack, max: int.MaxValue, min: int.MinValue);
            m_slashing_Attack = CreateStat(Types.Slashing_Attack, max: int.MaxValue, min: int.MinValue);
            m_exploding_Attack = CreateStat(Types.Exploding_Attack, max: int.MaxValue, min: int.MinValue);
            m_crushing_Attack = CreateStat(Types.Crushing_Attack, max: int.MaxValue, min: int.MinValue);
		}
		public static StatInfo Physical_DefenseInfo {
			get{ return m_physical_Defense; }
		}
		public static StatRef Physical_Defense {
			get{ return m_physical_Defense.stat; }
		}
		public static StatInfo Magical_DefenseInfo {
			get{ return m_magical_Defense; }
		}
		public static StatRef Magical_Defense {
			get{ return m_magical_Defense.stat; }
		}
		public static StatInfo Ranged_DefenseInfo {
			get{ return m_ranged_Defense; }
		}
		public static StatRef Ranged_Defense {
			get{ return m_ranged_Defense.stat; }
		}
		public static StatInfo Melee_DefenseInfo {
			get{ return m_melee_Defense; }
		}
		public static StatRef Melee_Defense {
			get{ return m_melee_Defense.stat; }
		}

        public static StatInfo Damage_DefenseInfo {
            get { return m_damage_Defense; }
        }
        public static StatRef Damage_Defense {
            get { return m_damage_Defense.stat; }
        }

        public static StatInfo Restore_DefenseInfo {
            get { return m_restore_Defense; }
        }
        public static StatRef Restore_Defense {
            get { return m_restore_Defense.stat; }
        }

        public static StatInfo Piercing_DefenseInfo {
            get { return m_piercing_Defense; }
        }
        public static StatRef Piercing_Defense {
            get { return m_piercing_Defense.stat; }
        }

        public static StatInfo Slashing_DefenseInfo {
            get { return m_slashing_Defense; }
        }
        public static StatRef Slashing_Defense {
            get { return m_slashing_Defense.stat; }
        }

        public static StatInfo Exploding_DefenseInfo {
            get { return m_exploding_Defense; }
        }
        public static StatRef Exploding_Defense {
            get { return m_exploding_Defense.stat; }
        }

        public static StatInfo Crushing_DefenseInfo {
            get { return m_crushing_Defense; }
        }
        public static StatRef Crushing_Defense {
            get { return m_crushing_Defense.stat; }
        }


        public static StatInfo Physical_AttackInfo {
            get { return m_physical_Attack; }
        }
        public static StatRef Physical_Attack {
            get { return m_physical_Attack.stat; }
        }
        public static StatInfo Magical_AttackInfo {
            get { return m_magical_Attack; }
        }
        public static StatRef Magical_Attack {
            get { return m_magical_Attack.stat; }
        }
        public static StatInfo Ranged_AttackInfo {
            get { return m_ranged_Attack; }
        }
        public static StatRef Ranged_Attack {
            get { return m_ranged_Attack.stat; }
        }
        public static StatInfo Melee_AttackInfo {
            get { return m_melee_Attack; }
        }
        public static StatRef Melee_Attack {
            get { return m_melee_Attack.stat; }
        }

        public static StatInfo Damage_AttackInfo {
            get { return m_damage_Attack; }
        }
        public static StatRef Damage_Attack {
            get { return m_damage_Attack.stat; }
        }

        public static StatInfo Restore_AttackInfo {
            get { return m_restore_Attack; }
        }
        public static StatRef Restore_Attack {
            get { return m_restore_Attack.stat; }
        }

        public static StatInfo Piercing_AttackInfo {
            get { return m_piercing_Attack; }
        }
        public static StatRef Piercing_Attack {
            get { return m_piercing_Attack.stat; }
        }

        public static StatInfo Slashing_AttackInfo {
            get { return m_slashing_Attack; }
        }
        public static StatRef Slashing_Attack {
            get { return m_slashing_Attack.stat; }
        }

        public static StatInfo Exploding_AttackInfo {
            get { return m_exploding_Attack; }
        }
        public static StatRef Exploding_Attack {
            get { return m_exploding_Attack.stat; }
        }

        public static StatInfo Crushing_AttackInfo {
            get { return m_crushing_Attack; }
        }
        public static StatRef Crushing_Attack {
            get { return m_crushing_Attack.stat; }
        }
        /// <summary>
        /// The default label shares Melee's section, so any AbilityAffinity value without its own
        /// case maps to Melee_Defense.
        /// </summary>
        public static StatRef GetDefenseAbility(AbilityComponent.ModInfo.AbilityAffinity ability) {
            switch(ability) {
                default:
                case AbilityComponent.ModInfo.AbilityAffinity.Melee:
                    return Melee_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Ranged:
                    return Ranged_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Damage:
                    return Damage_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Restore:
                    return Restore_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Physical:
                    return Physical_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Magical:
                    return Magical_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Piercing:
                    return Piercing_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Slashing:
                    return Slashing_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Exploding:
                    return Exploding_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Crushing:
                    return Crushing_Defense;
            }
        }
        /// <summary>
        /// The attack counterpart: unlisted values likewise fall to Melee_Attack.
        /// </summary>
        public static StatRef GetAttackAbility(AbilityComponent.ModInfo.AbilityAffinity ability) {
            switch(ability) {
                default:
                case AbilityComponent.ModInfo.AbilityAffinity.Melee:
                    return Melee_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Ranged:
                    return Ranged_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Damage:
                    return Damage_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Restore:
                    return Restore_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Physical:
                    return Physical_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Magical:
                    return Magical_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Piercing:
                    return Piercing_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Slashing:
                    return Slashing_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Exploding:
                    return Exploding_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Crushing:
                    return Crushing_Attack;
            }
        }
        /// <summary>
        /// Returns the enum member whose number equals the id from GetDefenseAbility. Unlisted
        /// values map to Melee_Defense.
        /// </summary>
        public static AbilityAffinity.Types GetDefenseAbilityType(AbilityComponent.ModInfo.AbilityAffinity ability) {
            switch(ability) {
                default:
                case AbilityComponent.ModInfo.AbilityAffinity.Melee:
                    return Stats.AbilityAffinity.Types.Melee_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Ranged:
                    return Stats.AbilityAffinity.Types.Ranged_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Damage:
                    return Stats.AbilityAffinity.Types.Damage_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Restore:
                    return Stats.AbilityAffinity.Types.Restore_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Physical:
                    return Stats.AbilityAffinity.Types.Physical_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Magical:
                    return Stats.AbilityAffinity.Types.Magical_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Piercing:
                    return Stats.AbilityAffinity.Types.Piercing_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Slashing:
                    return Stats.AbilityAffinity.Types.Slashing_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Exploding:
                    return Stats.AbilityAffinity.Types.Exploding_Defense;
                case AbilityComponent.ModInfo.AbilityAffinity.Crushing:
                    return Stats.AbilityAffinity.Types.Crushing_Defense;
            }
        }
        /// <summary>
        /// Enum counterpart of GetAttackAbility, with the same Melee fallback.
        /// </summary>
        public static AbilityAffinity.Types GetAttackAbilityType(AbilityComponent.ModInfo.AbilityAffinity ability) {
            switch(ability) {
                default:
                case AbilityComponent.ModInfo.AbilityAffinity.Melee:
                    return Stats.AbilityAffinity.Types.Melee_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Ranged:
                    return Stats.AbilityAffinity.Types.Ranged_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Damage:
                    return Stats.AbilityAffinity.Types.Damage_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Restore:
                    return Stats.AbilityAffinity.Types.Restore_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Physical:
                    return Stats.AbilityAffinity.Types.Physical_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Magical:
                    return Stats.AbilityAffinity.Types.Magical_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Piercing:
                    return Stats.AbilityAffinity.Types.Piercing_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Slashing:
                    return Stats.AbilityAffinity.Types.Slashing_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Exploding:
                    return Stats.AbilityAffinity.Types.Exploding_Attack;
                case AbilityComponent.ModInfo.AbilityAffinity.Crushing:
                    return Stats.AbilityAffinity.Types.Crushing_Attack;
            }
        }
		public enum Types {
			Physical_Defense = 700,
			Magical_Defense = 701,
			Ranged_Defense = 702,
			Melee_Defense = 703,

            Damage_Defense = 704,
            Restore_Defense = 705,
            Piercing_Defense = 706,
            Slashing_Defense = 707,
            Exploding_Defense = 708,
            Crushing_Defense = 709,

            Physical_Attack = 750,
            Magical_Attack = 751,
            Ranged_Attack = 752,
            Melee_Attack = 753,

            Damage_Attack = 754,
            Restore_Attack = 755,
            Piercing_Attack = 756,
            Slashing_Attack = 757,
            Exploding_Attack = 758,
            Crushing_Attack = 759
		}
	}

    public class CharacterAffinity {
        static StatInfo m_aggro;
        static StatInfo m_fear;

        static CharacterAffinity() {
            // Aggro is limited to -100 to 100, and Fear to 0 to 100.
            m_aggro = CreateStat(Types.Aggro, max: 100, min: -100);
            m_fear = CreateStat(Types.Fear, max: 100);
        }
        public static StatInfo AggroInfo {
            get { return m_aggro; }
        }
        public static StatRef Aggro {
            get { return m_aggro.stat; }
        }
        public static StatInfo FearInfo {
            get { return m_fear; }
        }
        public static StatRef Fear {
            get { return m_fear.stat; }
        }

        public enum Types {
            Aggro = 1000,
            Fear = 1001
        }
    }

    [Serializable]
	public class StatsDictionary<T, K> : UDictionary<Stats.StatRef, K> where T: IConvertible, IComparable, IFormattable {
        public StatsDictionary() {
            Validate();
        }
        /// <summary>
        /// Makes two passes: first it adds the members that are missing, then it removes keys that
        /// match no member. For example, with T = Stats.Main.Types and keys {200, 300}, 201 is
        /// added with a new K, 300 is removed, and 200 keeps its existing value.
        /// </summary>
        public void Validate() {
            T[] values = (T[])Enum.GetValues(typeof(T));
            for(int i = 0; i < values.Length; i++) {
                Stats.StatRef statRef = Stats.GetRef<T>(values[i]);
                if(!ContainsKey(statRef)) {
					// Activator.CreateInstance<K> needs a public parameterless constructor on K,
					// or it throws at run time. A value type K simply gets its default value.
					this[statRef] = Activator.CreateInstance<K>();
                }
            }
            // Keys to drop are gathered first and removed only after the foreach ends, so Keys is
            // not modified while it is being enumerated.
            List<StatRef> removeIndexs = new List<StatRef>();
            foreach(Stats.StatRef statRef in Keys) {
                bool foundMatch = false;
                for(int j = 0; j < values.Length; j++) {
                    // Matches on the raw id, so a key survives as long as some member of T has the
                    // same number.
                    if(Convert.ToInt32(values[j]) == statRef.stat) {
                        foundMatch = true;
                    }
                }
                if(!foundMatch) {
                    removeIndexs.Add(statRef);
                }
            }
            for(int i = 0; i < removeIndexs.Count; i++) {
                Remove(removeIndexs[i]);
            }
        }
    }
		

	/// <summary>
	/// Groups the value containers. Each subclass of BaseStats picks its categories in its
	/// constructor, and the UtilityType it passes decides whether each stat keeps one value or
	/// separate current and normal values.
	/// </summary>
	public class CharacterStatSystem {
		/// <summary>
		/// Experience and Bond_Rate get one value each, while both Friend stats get Modifiable,
		/// which keeps a current value apart from the normal one.
		/// </summary>
		public class FriendshipStats : BaseStats {
			public FriendshipStats() {
				Add(Stats.MainTypes.Static, UtilityType.Normal);
				Add(Stats.MainTypes.Friend, UtilityType.Maxable);
				Add(Stats.MainTypes.FriendStats, UtilityType.Normal);
			}
		}
		/// <summary>
		/// Fills with the eight Ability stats and BonusExp, all as plain Stat.
		/// </summary>
		public class BattleStats : BaseStats {
            public BattleStats() {
                Add(Stats.MainTypes.Ability, UtilityType.Normal);
                Add(Stats.MainTypes.Battle, UtilityType.Normal);
            }
        }
		/// <summary>
		/// Within CharacterStatSystem this name refers to this container, not to
		/// Stats.CharacterAffinity; the category itself is reached through
		/// MainTypes.Affinity_Character.
		/// </summary>
		public class CharacterAffinity : BaseStats {
			public CharacterAffinity() {
				Add(Stats.MainTypes.Affinity_Character, UtilityType.Normal);
			}
		}
		/// <summary>
		/// Holds 54 stats: Ability 8, Static 1, Main 2, Utility 9, ability affinity 20 and
		/// elemental affinity 14. Only Health and Mana get separate current and normal values.
		/// </summary>
		public class GameStats : BaseStats {
			public GameStats() {
				Add(Stats.MainTypes.Ability, UtilityType.Normal);
				Add(Stats.MainTypes.Static, UtilityType.Normal);
				Add(Stats.MainTypes.Main, UtilityType.Maxable);
				Add(Stats.MainTypes.Utility, UtilityType.Normal);
				Add(Stats.MainTypes.Affinity_Ability, UtilityType.Normal);
				Add(Stats.MainTypes.Affinity_Elemental, UtilityType.Normal);
			}
		}
		/// <summary>
		/// Main is added as Normal here, so Health and Mana each have one value shared by Current
		/// and Normal.
		/// </summary>
		public class StanceStats : BaseStats {
			public StanceStats() {
				Add(Stats.MainTypes.Main, UtilityType.Normal);
				Add(Stats.MainTypes.Ability, UtilityType.Normal);
			}
		}

		/// <summary>
		/// A dictionary from stat to value holder, filled only through the protected Add. Stats
		/// outside the chosen categories are absent, and the accessors below report that instead of
		/// adding them.
		/// </summary>
		public abstract class BaseStats : UDictionary<Stats.StatRef, Stat> {
			/// <summary>
			/// Value written to the out parameters when a stat is missing. This is the int 0, not
			/// Stats.empty.
			/// </summary>
			private const int empty = 0;

			/// <summary>
			/// Normal creates a Stat with one value. Maxable creates a Modifiable, which keeps
			/// Current apart from Normal.
			/// </summary>
			public enum UtilityType {
				Normal,
				Maxable
			}

			protected BaseStats() {

            }

			/// <summary>
			/// Each category's ids fall in their own hundreds range, so adding several categories
			/// never repeats a key. Each entry goes through the inherited two-argument Add. A
			/// category value for which GetInfos returns null makes this throw on Count.
			/// </summary>
			protected void Add( Stats.MainTypes type, UtilityType utilityType ) {
				List<Stats.StatRef> mainStats = Stats.GetInfos(type);
                for(int i = 0; i < mainStats.Count; i++) {
					Add(mainStats[i], NewStat(utilityType));
				}
			}
			/// <summary>
			/// Normal and any unknown UtilityType both give a plain Stat.
			/// </summary>
			Stat NewStat(UtilityType type) {
				switch(type) {
					case UtilityType.Normal:
					default:
						return new Stat();
					case UtilityType.Maxable:
						return new Modifiable();
				}
			}
				
			/// <summary>
			/// Indexes directly without checking for the key. When the stat may be absent, use the
			/// out overload or ContainsStat instead.
			/// </summary>
			public int GetStat( Stats.StatRef statInfo, Stats.Range range ) {
				return this[statInfo].GetStat(range);
			}
			/// <summary>
			/// Returns false with stat set to 0 when the stat is missing. Since 0 is also a legal
			/// stored value, callers must check the bool rather than the number.
			/// </summary>
			public bool GetStat( Stats.StatRef statInfo, Stats.Range range, out int stat ) {
				Stat outStat;
				if(TryGetValue(statInfo, out outStat)) {
					stat = outStat.GetStat(range);
					return true;
				} else {
					stat = empty;
					return false;
				}
			}
			/// <summary>
			/// Returns false and changes nothing for a stat the container lacks. No code in these
			/// containers clamps values to the StatInfo min and max.
			/// </summary>
			public bool SetStat( Stats.StatRef statInfo, int stat, Stats.Range range ) {
				Stat outStat;
				if(TryGetValue(statInfo, out outStat)) {
					outStat.SetStat(stat, range);
					return true;
				} else {
					return false;
				}
			}
			/// <summary>
			/// Adds mod to the value that range selects. It does not create missing stats, and it
			/// does not clamp.
			/// </summary>
			public bool ModStat(Stats.StatRef statInfo, int mod, Stats.Range range) {
				Stat outStat;
				if(TryGetValue(statInfo, out outStat)) {
					outStat.ModStat(mod, range);
					return true;
				} else {
					return false;
				}
			}
			/// <summary>
			/// Also reports the value after the change. For example, if Current holds 50,
			/// ModStat(ref, -20, Current, out v) leaves v at 30. For a missing stat it returns
			/// false and sets v to 0.
			/// </summary>
			public bool ModStat(Stats.StatRef statInfo, int mod, Stats.Range range, out int newValue) {
				Stat outStat;
				if(TryGetValue(statInfo, out outStat)) {
					newValue = outStat.ModStat(mod, range);
					return true;
				} else {
					newValue = empty;
					return false;
				}
			}
			public bool ContainsStat( Stats.StatRef statInfo ) {
				return ContainsKey(statInfo);
			}
		}
		/// <summary>
		/// Gives Current, and Max through the default branch, a second StatValue, while Normal
		/// keeps using currentStat. For example, SetStat(100, Normal) followed by ModStat(-30,
		/// Current) from a Current of 100 leaves Current at 70 and Normal at 100.
		/// </summary>
		[Serializable]
		public class Modifiable : Stat {
			StatValue modifiedStat = new StatValue();

			protected override StatValue GetModified() {
				return modifiedStat;
			}
		}
		/// <summary>
		/// Base value holder. Every read or write goes through Get(range), which picks the
		/// StatValue.
		/// </summary>
		[Serializable]
		public class Stat {
			StatValue currentStat = new StatValue();

			public Stat() {
			}

			/// <summary>
			/// A mutable int box starting at 0. Get(range) returns the box itself, so Set and Mod
			/// change the stored value in place.
			/// </summary>
			public class StatValue {
				int value;

				public int Get() {
					return value;
				}
				public void Set( int set ) {
					value = set;
				}
				/// <summary>
				/// Plain int addition followed by return of the new total; it has no range check.
				/// </summary>
				public int Mod( int mod ) {
					value += mod;
					return value;
				}
			}

			public int ModStat( int mod, Stats.Range range ) {
				return Get(range).Mod(mod);
			}
			public void SetStat( int stat, Stats.Range range ) {
				Get(range).Set(stat);
			}
			public int GetStat( Stats.Range range ) {
				return Get(range).Get();
			}
			/// <summary>
			/// Current and any unlisted Range, which includes Max, go to the virtual GetModified.
			/// Normal always goes to currentStat.
			/// </summary>
			StatValue Get( Stats.Range range ) {
				switch(range) {
					case Stats.Range.Current:
					default:
						return GetModified();
					case Stats.Range.Normal:
						return Get();
				}
			}
			/// <summary>
			/// In a plain Stat this returns the same box as Normal, so Current and Normal are one
			/// value. For example, SetStat(100, Normal) then ModStat(-30, Current) makes both read
			/// 70.
			/// </summary>
			protected virtual StatValue GetModified() {
				return currentStat;
			}
			StatValue Get() {
				return currentStat;
			}
		}
	}

    /// <summary>
    /// Captures, as plain ints, the Normal value of seven Ability stats (all except Luck) from a
    /// GameCharacter. Later changes to the character do not alter the copy.
    /// </summary>
    public class SavedStats : Dictionary<Stats.StatRef, int> {
        public SavedStats( GameCharacter character ) {
            this[Stats.Ability.Attack] = character.GetStat(Stats.Ability.Attack, Stats.Range.Normal);
            this[Stats.Ability.Defense] = character.GetStat(Stats.Ability.Defense, Stats.Range.Normal);
            this[Stats.Ability.MagicAttack] = character.GetStat(Stats.Ability.MagicAttack, Stats.Range.Normal);
            this[Stats.Ability.MagicDefense] = character.GetStat(Stats.Ability.MagicDefense, Stats.Range.Normal);
            this[Stats.Ability.Accuracy] = character.GetStat(Stats.Ability.Accuracy, Stats.Range.Normal);
            this[Stats.Ability.Evasion] = character.GetStat(Stats.Ability.Evasion, Stats.Range.Normal);
            this[Stats.Ability.Speed] = character.GetStat(Stats.Ability.Speed, Stats.Range.Normal);
        }
    }

    public class EditorStats {
        /// <summary>
        /// Cache of built editor lists keyed by the exact mask value. It is created on first use by
        /// GetStatEditorList and lives for as long as the static field does.
        /// </summary>
        [System.NonSerialized]
        public static Dictionary<Stats.MainTypes, StatEditorList> editorLists;

        /// <summary>
        /// infos and pathList are parallel: pathList[i] is the "Category/Name" label for infos[i],
        /// so a popup index taken from pathList can be used as an index into infos.
        /// </summary>
        public class StatEditorList {
            public List<Stats.StatRef> infos;
            public string[] pathList;

            /// <summary>
            /// Collects the ids of every category whose bit is in typeMask. For example, mask
            /// Main|Ability (2|8 = 10) gives 10 entries: "Main/Health" and "Main/Mana" at indices 0
            /// and 1, then the eight Ability stats at 2 to 9.
            /// </summary>
            public StatEditorList( Stats.MainTypes typeMask ) {
                infos = new List<Stats.StatRef>();
                List<string> pathList = new List<string>();    
                // Enum.GetValues sorts by value, so categories appear as Static, Main, Friend,
                // Ability, Battle, Utility, Affinity_Elemental, Affinity_Ability, FriendStats,
                // Affinity_Character, with FriendStats after the affinities despite its place in
                // the declaration.
                Stats.MainTypes[] statTypes = (Stats.MainTypes[])Enum.GetValues(typeof(Stats.MainTypes));                  
                for(int i = 0; i < statTypes.Length; i++) {
                    if(BitmaskHelper.IsSet(typeMask, statTypes[i])) {
                        List<Stats.StatRef> statInfoList = new List<Stats.StatRef>();
						statInfoList = Stats.GetInfos(statTypes[i]);
                        infos.AddRange(statInfoList);
                        for(int n = 0; n < statInfoList.Count; n++) {
							// The category prefix is the MainTypes member name, and Name goes
							// through GetInfo for each stat, giving labels such as
							// "Ability/Magic_Attack".
							pathList.Add(statTypes[i] + "/" + statInfoList[n].Name);
                        }
                    }
                }
                // The local list shadows the field, so the field is assigned only here, after all
                // categories have been processed.
                this.pathList = pathList.ToArray();
            }

            /// <summary>
            /// Linear search by id that returns -1 when the stat is not in this list. GetStat(-1)
            /// turns that back into Stats.empty, so the two methods round-trip.
            /// </summary>
            public int IndexOf( Stats.StatRef statInfo ) {
                for(int i = 0; i < infos.Count; i++) {
                    if(infos[i] == statInfo) {
                        return i;
                    }
                }
                return -1;
            }
            /// <summary>
            /// Any index outside 0 to Count-1 yields Stats.empty instead of throwing.
            /// </summary>
            public Stats.StatRef GetStat(int statIndex) {
                if(statIndex >= 0 && statIndex < infos.Count) {
                    return infos[statIndex];
                }
                return Stats.empty;
            }
        }

        /// <summary>
        /// Builds a list the first time a given mask value is seen and reuses it afterwards. Masks
        /// 10 and 8 therefore get separate lists, and every caller with the same mask receives the
        /// same StatEditorList instance.
        /// </summary>
        public static StatEditorList GetStatEditorList( Stats.MainTypes typeMask ) {
            if(editorLists == null) {
                editorLists = new Dictionary<Stats.MainTypes, EditorStats.StatEditorList>();
            }
            StatEditorList list;
            if(!editorLists.TryGetValue(typeMask, out list)) {
                list = new StatEditorList(typeMask);
                editorLists[typeMask] = list;
            }
            return list;
        }
    }
}
