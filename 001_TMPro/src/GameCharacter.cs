/*
 * Runtime state of one character across exploration and battle, built either from a BaseCharacter
 * and a level or from a CharacterSave. Nested types split the work: GameStats for XP, level and
 * stored stats, GameInventory for stealable loot, GamePerks and GamePerksList for passive
 * statuses, GameStances for the stance indices. Reads go through GetStat, which sums the base
 * value, stance and battle additions and the collected modifiers, then clamps. Writes go through
 * ModifyStat and SetStat, which try battle stats first. InitBattle sets battleCharacter for the
 * battle, and BattleFinished clears it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCharacter
{
    public delegate void VisualUpdate();

    /// <summary>
    /// Bit flags. GetRelationship ORs several together; for example, targeting yourself yields Self
    /// | Ally.
    /// </summary>
    public enum CharacterType
    {
        Ally = 1,
        Enemy = 2,
        Friend = 4,
        Self = 8,
        Any = Ally | Enemy | Friend | Self
    }

    public class GameInventory
    {
        /// <summary>
        /// Result of one Steal call: the stolen items and currency plus what the victim keeps.
        /// Add(StealEvent) hands the same object to the thief's inventory.
        /// </summary>
        public class StealEvent
        {
            public int currency;
            public int m_itemsLeft;
            public int m_currencyLeft;
            public GameItemList m_items = new GameItemList();
        }

        public List<InventoryManager.StealableGameItem> items;
        public int currency;
        /// <summary>
        /// Currency generated at creation. Money steals take a percentage of this value rather than
        /// of what is left; it stays 0 for the other constructors.
        /// </summary>
        int startCurrency = 0;

        public GameInventory()
        {
        }

        /// <summary>
        /// Keeps only entries whose level range includes level and wraps each with its steal
        /// chance. It then generates currency for that level and stores it as startCurrency.
        /// </summary>
        public GameInventory( CharacterInventoryData data, int level )
        {
            items = new List<InventoryManager.StealableGameItem>();
            for ( int a = 0; a < data.inventoryList.Count; a++ )
            {
                if ( data.inventoryList[a].levelItem.InRange( level ) )
                {
                    GameItem item = data.inventoryList[a].levelItem.GetItem();
                    items.Add( new InventoryManager.StealableGameItem( item, data.inventoryList[a].GetStealChance() ) );
                }
            }
            currency = data.GenerateCurrency( level );
            startCurrency = currency;
        }

        /// <summary>
        /// Starts with no items and no currency.
        /// </summary>
        public GameInventory( CharacterSave save )
        {
            items = new List<InventoryManager.StealableGameItem>();
            currency = 0;
        }

        /// <summary>
        /// Spends only when enough currency is held; a larger request leaves currency unchanged, so
        /// it never goes negative.
        /// </summary>
        void UseCurrency( int currency )
        {
            if ( currency <= this.currency )
            {
                this.currency -= currency;
            }
        }

        /// <summary>
        /// Subtracts the quantity and drops the entry once it reaches 0 or less.
        /// </summary>
        void RemoveItem( int index, int quantity )
        {
            items[index].Quantity -= quantity;
            if ( items[index].Quantity <= 0 )
            {
                items.RemoveAt( index );
            }
        }

        void RemoveItem( InventoryManager.StealableGameItem item, int quantity )
        {
            item.Quantity -= quantity;
            if ( item.Quantity <= 0 )
            {
                items.Remove( item );
            }
        }

        public void Add( int currency )
        {
            this.currency += currency;
        }

        /// <summary>
        /// Merges into an entry with the same type and a matching ID by adding the quantity;
        /// otherwise it appends a new stealable entry.
        /// </summary>
        public void Add( GameItem item )
        {
            for ( int a = 0; a < items.Count; a++ )
            {
                if ( items[a].type == item.type && FoMGUID.IsID( items[a].id, item.id ) )
                {
                    items[a].Quantity += item.Quantity;
                    return;
                }
            }
            items.Add( new InventoryManager.StealableGameItem( item ) );
        }

        /// <summary>
        /// Adds each stolen item through Add(GameItem), so stacks merge, and then adds the currency
        /// if it is positive.
        /// </summary>
        public void Add( GameCharacter.GameInventory.StealEvent loot )
        {
            List<GameItem> itemReward = loot.m_items.m_items;
            for ( int a = 0; a < itemReward.Count; a++ )
            {
                Add( itemReward[a] );
            }
            if ( loot.currency > 0 )
            {
                Add( loot.currency );
            }
        }

        /// <summary>
        /// For each item attempt, one roll is tested against every matching item in list order;
        /// matching means the same type, or an itemType whose value is 0. An item's chance is its
        /// stealFactor plus the ability modifier and steal stat, clamped to 0-100. The first item
        /// whose chance exceeds the roll gives up one unit and ends that attempt. Example:
        /// stealFactor 20, modifier 10, stat 15 gives 45, so rolls 0-44 succeed.
        /// </summary>
        public GameCharacter.GameInventory.StealEvent Steal( AbilityComponent.StealInfo stealInfo, int stealStat )
        {
            int busterStealMod = stealInfo.m_stealModifier + stealStat;
            GameCharacter.GameInventory.StealEvent stealEvent = new GameCharacter.GameInventory.StealEvent();
            if ( BitmaskHelper.IsSet( stealInfo.stealType, AbilityComponent.StealInfo.StealType.Item ) )
            {
                for ( int a = 0; a < stealInfo.itemQuantity; a++ )
                {
                    // Unity's int Random.Range excludes the maximum, so rolls run 0-99: a chance
                    // of 100 always succeeds and a chance of 0 never does.
                    int chance = Random.Range( 0, 100 );

                    for ( int b = 0; b < items.Count; b++ )
                    {
                        if ( stealInfo.itemType == items[b].type || ( int ) stealInfo.itemType == 0 )
                        {
                            if ( items[b].Quantity > 0 )
                            {
                                int s = Mathf.Clamp( items[b].stealFactor + busterStealMod, 0, 100 );
                                if ( chance < s )
                                {
                                    InventoryManager.StealableGameItem stealableItem = items[b];
                                    GameItem stolenItem = new GameItem( stealableItem );
                                    stolenItem.Quantity = 1;
                                    // This can remove entry b from items, but the break that
                                    // follows ends the scan before the shifted list is read again.
                                    RemoveItem( stealableItem, 1 );
                                    stealEvent.m_items.AddItem( stolenItem );
                                    break; // only steal one
                                }
                            }
                        }
                    }
                }
            }
            if ( BitmaskHelper.IsSet( stealInfo.stealType, AbilityComponent.StealInfo.StealType.Money ) )
            {
                if ( currency > 0 )
                {
                    // Takes a percentage drawn from m_moneyRange of startCurrency, rounded up and
                    // capped at what is left. A draw of 10 with startCurrency 250 takes 25; if
                    // only 20 remains, it takes 20.
                    int steal = Mathf.CeilToInt( stealInfo.m_moneyRange.RandomIntValue / 100.0f * startCurrency );
                    steal = Mathf.Min( steal, currency );
                    UseCurrency( steal );
                    stealEvent.currency = steal;
                }
            }
            // Counts item entries, not total quantity.
            stealEvent.m_itemsLeft = items.Count;
            stealEvent.m_currencyLeft = currency;
            return stealEvent;
        }

        public void Empty()
        {
            items.Clear();
            currency = 0;
        }
    }

    /// <summary>
    /// Stored per-character stat values and level. Reads in Range.Normal add the progression table
    /// value for the current level to any stored value.
    /// </summary>
    public class GameStats
    {
        /// <summary>
        /// Changed only by the constructors and by AddXP.
        /// </summary>
        public int level { get; private set; }
        BaseCharacter character;
        public Stats.CharacterStatSystem.GameStats stats = new Stats.CharacterStatSystem.GameStats();

        /// <summary>
        /// Sets stored XP to the exact threshold for level and grants SkillPoints from the
        /// progression table for every level from 1 to level. It then fills current Health and Amri
        /// from their Normal values and sets all affinities to 100. Example: level 3 sums the
        /// SkillPoints progression at levels 1, 2 and 3.
        /// </summary>
        public GameStats( BaseCharacter character, int level )
        {
            this.character = character;
            this.level = level;

            stats.SetStat( Stats.Static.Experience, character.XPForLevel( level ), Stats.Range.Normal );
            stats.SetStat( Stats.Utility.SkillPoints, 0, Stats.Range.Current );
            for ( int a = 0; a < level; a++ )
            {
                int chk;
                GetProgressionStat( Stats.Utility.SkillPoints, ( a + 1 ), out chk );

                stats.ModStat( Stats.Utility.SkillPoints, chk, Stats.Range.Current );
            }

            FillStat( Stats.Main.Health );
            FillStat( Stats.Main.Amri );

            SetAffinities();
        }

        /// <summary>
        /// Restores only the stats that CanSaveStat accepts. The level comes straight from the save
        /// and is not recomputed from XP.
        /// </summary>
        public GameStats( CharacterSave info )
        {
            character = DatabaseLoader.PlayerCharacters.GetAsset( info.ID );
            level = info.Level;

            for ( int a = 0; a < info.StatSaves.Length; a++ )
            {
                Stats.StatRef r = Stats.GetStatRef( info.StatSaves[a].ID );
                if ( CanSaveStat( r ) )
                {
                    stats.SetStat( r, info.StatSaves[a].Stat, info.StatSaves[a].Type );
                }
            }

            SetAffinities();
        }

        /// <summary>
        /// Copies the Normal value (progression plus stored) into Current, but only if either
        /// source had a value.
        /// </summary>
        void FillStat( Stats.StatRef info )
        {
            int result;
            if ( GetStat( info, out result, Stats.Range.Normal ) )
            {
                stats.SetStat( info, result, Stats.Range.Current );
            }
        }

        /// <summary>
        /// The same four stats act as the filter when a save is loaded.
        /// </summary>
        public static bool CanSaveStat( Stats.StatRef stat )
        {
            if ( stat == Stats.Static.Experience || stat == Stats.Utility.SkillPoints || stat == Stats.Main.Health || stat == Stats.Main.Amri )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stored Normal values of 100 for every elemental and ability affinity; GetStat adds any
        /// progression value on top of them.
        /// </summary>
        void SetAffinities()
        {
            List<Stats.StatRef> elementalAffinities = Stats.GetInfos( Stats.MainTypes.Affinity_Elemental );
            for ( int i = 0; i < elementalAffinities.Count; i++ )
            {
                stats.SetStat( elementalAffinities[i], 100, Stats.Range.Normal );
            }
            List<Stats.StatRef> abilityAffinities = Stats.GetInfos( Stats.MainTypes.Affinity_Ability );
            for ( int i = 0; i < abilityAffinities.Count; i++ )
            {
                stats.SetStat( abilityAffinities[i], 100, Stats.Range.Normal );
            }
        }

        /// <summary>
        /// Caps total XP at the progression maximum. A stored value already above the cap is
        /// trimmed to it. Otherwise the gain is clamped to the remaining headroom, and negative
        /// gains count as 0. The level is recomputed only when XP actually rose. Example: cap 1000,
        /// current 950, +100 adds 50.
        /// </summary>
        public void AddXP( int exp )
        {
            int maxExperience = character.GetMaxXP();
            int currentExperience = stats.GetStat( Stats.Static.Experience, Stats.Range.Current );
            if( currentExperience > maxExperience )
            {
                SetStat( Stats.Static.Experience, maxExperience, Stats.Range.Current );
                return;
            }

            exp = Mathf.Clamp( exp, 0, maxExperience - currentExperience );
            if ( exp > 0 )
            {
                ModifyStat( Stats.Static.Experience, exp, Stats.Range.Current );
                level = character.LevelForXP( stats.GetStat( Stats.Static.Experience, Stats.Range.Current ) );
            }
        }

        public void AddSkillPoints( int skillPoints )
        {
            stats.ModStat( Stats.Utility.SkillPoints, skillPoints, Stats.Range.Current );
        }

        public bool GetProgressionStat( Stats.StatRef info, int level, out int stat )
        {
            return character.StatProgression.GetStat( info, level, out stat );
        }

        /// <summary>
        /// Same as GetProgressionStat, but at the stored level.
        /// </summary>
        public bool GetCurrentProgressionStat( Stats.StatRef info, out int stat )
        {
            return character.StatProgression.GetStat( info, level, out stat );
        }

        /// <summary>
        /// Range.Normal starts from the progression value at the current level, while other ranges
        /// start at 0. The stored value for the range is added if present. False means neither
        /// source had the stat and stat is 0. Example: progression Health 120 plus stored Normal 10
        /// gives 130.
        /// </summary>
        public bool GetStat( Stats.StatRef statInfo, out int stat, Stats.Range range = Stats.Range.Normal )
        {
            bool anyStat = false;
            stat = 0;
            if ( range == Stats.Range.Normal )
            {
                if ( GetCurrentProgressionStat( statInfo, out stat ) )
                {
                    anyStat = true;
                }
            }

            int chkStat;
            if ( stats.GetStat( statInfo, range, out chkStat ) )
            {
                stat += chkStat;
                anyStat = true;
            }
            return anyStat;
        }

        public bool ModifyStat( Stats.StatRef info, int mod, Stats.Range range = Stats.Range.Normal )
        {
            return stats.ModStat( info, mod, range );
        }

        public bool SetStat( Stats.StatRef info, int set, Stats.Range range = Stats.Range.Normal )
        {
            return stats.SetStat( info, set, range );
        }

        /// <summary>
        /// GUILayout calls are only valid during an OnGUI pass.
        /// </summary>
        public void Debug()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label( "HP: " + stats.GetStat( Stats.Main.Health, Stats.Range.Current ) );
            GUILayout.Label( "MP: " + stats.GetStat( Stats.Main.Amri, Stats.Range.Current ) );
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label( "LV: " + level );
            GUILayout.Label( "XP: " + stats.GetStat( Stats.Static.Experience, Stats.Range.Current ) );
            GUILayout.EndHorizontal();
        }
    }

    /// <summary>
    /// Tracks passive statuses by status ID in two maps. Perks with requirements, or with end
    /// conditions when applied in battle, start inactive, and UpdateStatuses moves them as
    /// requirements change. m_activeStatuses is a cached list of active controllers sorted by
    /// priority and rebuilt whenever the active set changes.
    /// </summary>
    public class GamePerks
    {
        private Dictionary<int, GamePerksList> m_activePerksDictionary;
        private Dictionary<int, GamePerksList> m_inActivePerksDictionary;
        private List<GameStatuses.ActiveStatusController> m_activeStatuses;

        private GameCharacter m_gameCharacter;

        public GamePerks( GameCharacter gameCharacter )
        {
            m_gameCharacter = gameCharacter;
            m_activePerksDictionary = new Dictionary<int, GamePerksList>();
            m_inActivePerksDictionary = new Dictionary<int, GamePerksList>();
            m_activeStatuses = new List<GameStatuses.ActiveStatusController>();
        }

        public void ApplyPerk( int statusID, bool inBattle = false )
        {
            ApplyAbility( DatabaseLoader.ActiveStatuses.GetAsset( statusID ), inBattle );
        }

        /// <summary>
        /// Removes one stacked instance from whichever map holds the ID, checking the active map
        /// first. The entry leaves both maps once its last instance is gone. An unknown ID only
        /// rebuilds the cache.
        /// </summary>
        public void RemoveOnePerk( int statusID )
        {
            GamePerksList list;
            if ( !m_activePerksDictionary.TryGetValue( statusID, out list ) )
            {
                m_inActivePerksDictionary.TryGetValue( statusID, out list );
            }
            if ( list != null )
            {
                if ( list.RemoveOne( statusID ) )
                {
                    m_activePerksDictionary.Remove( statusID );
                    m_inActivePerksDictionary.Remove( statusID );
                }
            }
            UpdateActiveStatuses();
        }

        /// <summary>
        /// On first sight of an ID, a status that needs requirements (or end conditions in battle)
        /// gets a list in the inactive map, reusing one already there; any other status goes
        /// straight into the active map. A new controller instance is added in every case, so
        /// applying the same perk twice stacks two instances.
        /// </summary>
        public void ApplyAbility( ActiveStatus activeStatus, bool inBattle = false )
        {
            if ( activeStatus )
            {
                GamePerksList list;
                if ( !m_activePerksDictionary.TryGetValue( activeStatus.ID, out list ) ) // first time we hear about this perk
                {
                    if ( activeStatus.HasRequirements() || ( inBattle && activeStatus.HasEndConditions() ) ) // needs requirements
                    {
                        if ( !m_inActivePerksDictionary.TryGetValue( activeStatus.ID, out list ) ) // not already added
                        {
                            list = new GamePerksList( activeStatus, m_gameCharacter );
                            m_inActivePerksDictionary[activeStatus.ID] = list;
                        }
                    }
                    else
                    {
                        list = new GamePerksList( activeStatus, m_gameCharacter );
                        m_activePerksDictionary[activeStatus.ID] = list;
                    }
                }
                list.ApplyNew();
                UpdateActiveStatuses();
            }
        }

        /// <summary>
        /// Collects the moves in both directions first and applies them afterwards, because a
        /// Dictionary cannot be changed while it is being enumerated. Only perks that have
        /// requirements are considered.
        /// </summary>
        public void UpdateStatuses()
        {
            List<GamePerksList> removeThese = new List<GamePerksList>();
            foreach ( GamePerksList g in m_activePerksDictionary.Values )
            {
                if ( g.m_status.HasRequirements() && !g.m_status.IsRequirementMet( m_gameCharacter ) )
                {
                    removeThese.Add( g );
                }
            }

            List<GamePerksList> addThese = new List<GamePerksList>();
            foreach ( GamePerksList g in m_inActivePerksDictionary.Values )
            {
                if ( g.m_status.HasRequirements() && g.m_status.IsRequirementMet( m_gameCharacter ) )
                {
                    addThese.Add( g );
                }
            }

            // Adds come before removes. No ID appears in both lists, since each list was gathered
            // from a different map.
            for ( int a = 0; a < addThese.Count; a++ )
            {
                m_activePerksDictionary.Add( addThese[a].m_status.ID, addThese[a] );
                m_inActivePerksDictionary.Remove( addThese[a].m_status.ID );
            }

            for ( int a = 0; a < removeThese.Count; a++ )
            {
                m_inActivePerksDictionary.Add( removeThese[a].m_status.ID, removeThese[a] );
                m_activePerksDictionary.Remove( removeThese[a].m_status.ID );
            }
            if ( addThese.Count > 0 || removeThese.Count > 0 )
            {
                UpdateActiveStatuses();
            }
        }

        /// <summary>
        /// Forwards the event to every active list, then ticks end conditions in a second pass.
        /// </summary>
        public void BattleEventUpdate( BattleCharacter character, BattleEvent battleEvent )
        {
            foreach ( GamePerksList i in m_activePerksDictionary.Values )
            {
                i.BattleEventUpdate( character, battleEvent );
            }

            UpdateEndCondition( character, battleEvent );
        }

        /// <summary>
        /// Ticks every active list without stopping early and rebuilds the cache if any of them
        /// reported a change.
        /// </summary>
        public void UpdateEndCondition( BattleCharacter character, BattleEvent battleEvent )
        {
            bool update = false;
            foreach ( GamePerksList i in m_activePerksDictionary.Values )
            {
                if ( i.TickEndCondition( character, battleEvent ) )
                {
                    update = true;
                }
            }
            if ( update )
            {
                UpdateActiveStatuses();
            }
        }

        /// <summary>
        /// Gathers active controllers from the active lists and sorts them by ascending priority.
        /// List.Sort is unstable, so statuses with equal priority can come out in any order.
        /// </summary>
        private void UpdateActiveStatuses()
        {
            m_activeStatuses.Clear();
            foreach ( GamePerksList i in m_activePerksDictionary.Values )
            {
                m_activeStatuses.AddRange( i.GetActiveStatuses() );
            }
            m_activeStatuses.Sort( delegate ( GameStatuses.ActiveStatusController x, GameStatuses.ActiveStatusController y )
            {
                return x.status.priority.CompareTo( y.status.priority );
            } );
        }

        /// <summary>
        /// Returns the cached list itself, which the next rebuild clears and refills in place.
        /// </summary>
        public List<GameStatuses.ActiveStatusController> GetActiveStatuses()
        {
            return m_activeStatuses;
        }

        /// <summary>
        /// Active perks first, then inactive ones, with one entry per ID however many instances are
        /// stacked.
        /// </summary>
        public List<ActiveStatus> GetAllPerks()
        {
            List<ActiveStatus> list = new List<ActiveStatus>();
            foreach ( KeyValuePair<int, GamePerksList> g in m_activePerksDictionary )
            {
                list.Add( g.Value.m_status );
            }
            foreach ( KeyValuePair<int, GamePerksList> g in m_inActivePerksDictionary )
            {
                list.Add( g.Value.m_status );
            }
            return list;
        }

        /// <summary>
        /// Only perks in the active map contribute.
        /// </summary>
        public void GetStatMods( Stats.StatRef stat, List<IStatContainer> statmods )
        {
            foreach ( GamePerksList i in m_activePerksDictionary.Values )
            {
                i.GetStatMods( stat, statmods );
            }
        }

        /// <summary>
        /// Every active perk that has requirements goes back to the inactive map and must qualify
        /// again next battle. Then every controller in both maps is reinitialised.
        /// </summary>
        public void BattleFinished()
        {
            List<GamePerksList> removeTheseMaybe = new List<GamePerksList>();
            foreach ( GamePerksList g in m_activePerksDictionary.Values )
            {
                if ( g.m_status.HasRequirements() )
                {
                    removeTheseMaybe.Add( g );
                }
            }

            for ( int a = 0; a < removeTheseMaybe.Count; a++ )
            {
                m_activePerksDictionary.Remove( removeTheseMaybe[a].m_status.ID );
                m_inActivePerksDictionary.Add( removeTheseMaybe[a].m_status.ID, removeTheseMaybe[a] );
            }

            foreach ( GamePerksList i in m_activePerksDictionary.Values )
            {
                i.ReInit();
            }
            foreach ( GamePerksList i in m_inActivePerksDictionary.Values )
            {
                i.ReInit();
            }
        }

        public void Clear()
        {
            m_activePerksDictionary.Clear();
            m_inActivePerksDictionary.Clear();
            m_activeStatuses.Clear();
        }
    }

    /// <summary>
    /// All applied instances of one status, one controller each. Stackable statuses use every
    /// instance; others use only the first or the first active one.
    /// </summary>
    public class GamePerksList
    {
        public ActiveStatus m_status;
        public List<GameStatuses.ActiveStatusController> m_controllers;
        GameCharacter m_source;

        public GamePerksList( ActiveStatus status, GameCharacter source )
        {
            m_status = status;
            m_source = source;
            m_controllers = new List<GameStatuses.ActiveStatusController>();
        }

        public void ReInit()
        {
            for ( int a = 0; a < m_controllers.Count; a++ )
            {
                m_controllers[a].ReInit();
            }
        }

        public void ApplyNew()
        {
            m_controllers.Add( new GameStatuses.ActiveStatusController( m_status, m_source ) );
        }

        /// <summary>
        /// Drops the oldest instance, at index 0. It returns true once none remain, including when
        /// the list was already empty.
        /// </summary>
        public bool RemoveOne( int statusID )
        {
            if ( m_controllers.Count > 0 )
            {
                m_controllers.RemoveAt( 0 );
            }
            return m_controllers.Count == 0;
        }

        /// <summary>
        /// Stackable statuses forward to every instance; otherwise only the first controller
        /// receives the event.
        /// </summary>
        public void BattleEventUpdate( BattleCharacter character, BattleEvent battleEvent )
        {
            if ( m_status.stackable )
            {
                for ( int a = 0; a < m_controllers.Count; a++ )
                {
                    m_controllers[a].BattleEventUpdate( character, battleEvent );
                }
            }
            else if ( m_controllers.Count > 0 )
            {
                m_controllers[0].BattleEventUpdate( character, battleEvent );
            }
        }

        /// <summary>
        /// Every controller is ticked even after one has reported a change.
        /// </summary>
        public bool TickEndCondition( BattleCharacter character, BattleEvent battleEvent )
        {
            bool update = false;
            for ( int a = 0; a < m_controllers.Count; a++ )
            {
                if ( m_controllers[a].TickEndCondition( character, battleEvent ) )
                {
                    update = true;
                }
            }
            return update;
        }

        /// <summary>
        /// Stackable statuses add a modifier from every instance that changes the stat. Others look
        /// only at the first active instance, which contributes nothing if it does not touch this
        /// stat.
        /// </summary>
        public void GetStatMods( Stats.StatRef stat, List<IStatContainer> statmods )
        {
            if ( m_status.stackable )
            {
                for ( int a = 0; a < m_controllers.Count; a++ )
                {
                    if ( m_controllers[a].status.statModification.DoesModStat( stat ) )
                    {
                        statmods.Add( m_controllers[a].status.statModification.GetStatMod( stat ) );
                    }
                }
            }
            else
            {
                for ( int a = 0; a < m_controllers.Count; a++ )
                {
                    if ( m_controllers[a].isActive )
                    {
                        if ( m_controllers[a].status.statModification.DoesModStat( stat ) )
                        {
                            statmods.Add( m_controllers[a].status.statModification.GetStatMod( stat ) );
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Non-stackable statuses stop after the first active controller, so they show at most one
        /// entry.
        /// </summary>
        public List<GameStatuses.ActiveStatusController> GetActiveStatuses()
        {
            List<GameStatuses.ActiveStatusController> list = new List<GameStatuses.ActiveStatusController>();
            for ( int a = 0; a < m_controllers.Count; a++ )
            {
                if ( m_controllers[a].isActive )
                {
                    list.Add( m_controllers[a] );
                    if ( !m_status.stackable )
                    {
                        break;
                    }
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Runtime stances in the same order as the character's start stance settings. It tracks the
    /// current index, the previous index (-1 until the first change) and the special stance index
    /// taken from the settings.
    /// </summary>
    public class GameStances
    {
        public List<GameStance> stances;
        public int currentStanceIndex = 0;

        private int m_specialStanceIndex;

        private int m_previousStanceIndex = -1;
        public int PreviousStance
        {
            get
            {
                return m_previousStanceIndex;
            }
        }

        public int SpecialStanceIndex
        {
            get
            {
                return m_specialStanceIndex;
            }
        }

        public bool IsInSpecialStance
        {
            get
            {
                return currentStanceIndex == m_specialStanceIndex;
            }
        }

        /// <summary>
        /// Builds one GameStance per start setting before choosing the start stance, because the
        /// weighted choice reads both lists at the same index.
        /// </summary>
        public GameStances( GameCharacter character, int startStance )
        {
            m_specialStanceIndex = character.character.startStances.m_specialStanceIndex;
            stances = new List<GameStance>();
            for ( int a = 0; a < character.character.startStances.stances.Count; a++ )
            {
                stances.Add( new GameStance( character, character.character.startStances.stances[a] ) );
            }
            SelectValidStartStance( startStance, character );
        }

        /// <summary>
        /// Restores the current index from the save without validating it; the previous index stays
        /// -1.
        /// </summary>
        public GameStances( GameCharacter character, CharacterSave save )
        {
            m_specialStanceIndex = character.character.startStances.m_specialStanceIndex;
            currentStanceIndex = save.CurrentStanceIndex;

            stances = new List<GameStance>();
            for ( int a = 0; a < save.Stances.Length; a++ )
            {
                stances.Add( new GameStance( character, save.Stances[a] ) );
            }
        }

        /// <summary>
        /// A non-negative request takes that stance if it is valid, or else the first valid one. A
        /// negative request picks by weight. If nothing valid is found, the index falls back to 0.
        /// </summary>
        private void SelectValidStartStance( int requestedStartStance, GameCharacter character )
        {
            if ( requestedStartStance >= 0 )
            {
                currentStanceIndex = GetRequestedStartStance( requestedStartStance );
            }
            else
            {
                currentStanceIndex = GetWeightedStartStance( character.character.startStances );
            }

            if( currentStanceIndex == -1 )
            {
                currentStanceIndex = 0; // safe side of things, this index may not be valid 
            }
        }

        private int GetRequestedStartStance( int requestedStartStance )
        {
            if ( requestedStartStance >= 0 && requestedStartStance < stances.Count )
            {
                if ( stances[requestedStartStance].IsValid() )
                {
                    return requestedStartStance;
                }
            }
            for ( int a = 0; a < stances.Count; a++ )
            {
                if ( stances[a].IsValid() )
                {
                    return a;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sums the weights of valid stances, rolls in [0, sum) and walks the valid stances, adding
        /// weights until the roll falls below the running total. Weights 3 and 1 with both valid:
        /// rolls 0-2 pick stance 0 and roll 3 picks stance 1. A total of 0 returns -1.
        /// </summary>
        private int GetWeightedStartStance( CharacterStanceSettings stanceSettings )
        {
            int weight = 0;
            for ( int a = 0; a < stanceSettings.stances.Count; a++ )
            {
                if ( stances[a].IsValid() )
                {
                    weight += stanceSettings.stances[a].m_weight;
                }
            }
            int roll = Random.Range( 0, weight );
            int increment = 0;

            for ( int a = 0; a < stanceSettings.stances.Count; a++ )
            {
                if ( stances[a].IsValid() )
                {
                    increment += stanceSettings.stances[a].m_weight;
                    if ( roll < increment )
                    {
                        return a;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Wraps to 0 after the last stance; neither validity nor the special stance is checked.
        /// </summary>
        public GameStance GetNextStance()
        {
            int nextStance = currentStanceIndex + 1;
            int max = stances.Count - 1;

            if ( nextStance > max )
            {
                nextStance = 0;
            }

            return stances[nextStance];
        }

        public GameStance GetStance()
        {
            return stances[currentStanceIndex];
        }

        /// <summary>
        /// Null until SetStance has succeeded at least once.
        /// </summary>
        public GameStance GetPreviousStance()
        {
            if( PreviousStance != -1 )
            {
                return stances[ PreviousStance ];
            }
            return null;
        }

        public GameStance GetStanceByIndex( int stanceIndex )
        {
            if ( stanceIndex >= 0 && stanceIndex < stances.Count )
            {
                return stances[stanceIndex];
            }
            return null;
        }

        /// <summary>
        /// Matches the stance asset ID, not the list index; null when no stance matches.
        /// </summary>
        public GameStance GetStance( int stanceID )
        {
            return stances.Find( ( GameStance x ) =>
            {
                return ( x.stanceInfo.ID == stanceID );
            } );
        }

        public LocalizationInfo GetStanceName()
        {
            GameStance stance = GetStance();
            return stance.stanceInfo.GetLocalizationSelectionName();
        }

        /// <summary>
        /// An empty LocalizationInfo for an index out of range.
        /// </summary>
        public LocalizationInfo GetStanceName( int stanceIndex )
        {
            GameStance stance = GetStanceByIndex( stanceIndex );
            if ( stance != null )
            {
                return stance.stanceInfo.GetLocalizationSelectionName();
            }
            return new LocalizationInfo();
        }

        public bool CanShowStance( int stanceIndex )
        {
            GameStance stance = GetStanceByIndex( stanceIndex );
            if ( stance != null )
            {
                return stance.IsValid() && !stance.IsHidden();
            }
            return false;
        }

        /// <summary>
        /// Only in-range, valid stances are accepted. The old index becomes the previous one even
        /// when the same stance is selected again.
        /// </summary>
        public bool SetStance( int newStanceIndex )
        {
            if( newStanceIndex >= 0 && newStanceIndex < stances.Count )
            {
                if( stances[newStanceIndex].IsValid() )
                {
                    m_previousStanceIndex = currentStanceIndex;
                    currentStanceIndex = newStanceIndex;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IndexOf gives -1 for a stance not in the list, and SetStance rejects -1.
        /// </summary>
        public bool SetStance( GameStance newStance )
        {
            int index = stances.IndexOf( newStance );
            return SetStance( index );
        }

        public int Stance
        {
            get
            {
                return currentStanceIndex;
            }
        }

        /// <summary>
        /// True when some stance other than the current and special ones is valid and not hidden.
        /// </summary>
        public bool HasValidSwitchStance()
        {
            for ( int a = 0; a < stances.Count; a++ )
            {
                if( a != currentStanceIndex && a != m_specialStanceIndex && stances[a].IsValid() && !stances[a].IsHidden() )
                {
                    return true;
                }
            }
            return false;
        }

        public void GetStatMods( Stats.StatRef stat, List<IStatContainer> statmods ) // no need to check other stances
        {
            GetStance().GetStatMods( stat, statmods );
        }

        /// <summary>
        /// Equips the weapon in every stance that accepts it, not only the current one.
        /// </summary>
        public void EquipWeapon( BaseWeapon weapon )
        {
            for ( int a = 0; a < stances.Count; a++ )
            {
                if ( stances[a].CanEquip( weapon ) ) //are we allowed to equip
                {
                    stances[a].Equip( weapon );
                }
            }
        }

        /// <summary>
        /// Leaves the special stance by selecting stance 0, which only works if stance 0 is valid,
        /// and then tells every stance the battle is over.
        /// </summary>
        public void BattleFinished()
        {
            if ( IsInSpecialStance && stances.Count > 0 )
            {
                SetStance( 0 );
            }
            for ( int a = 0; a < stances.Count; a++ )
            {
                stances[a].BattleFinished();
            }
        }

        public void BattleEventUpdate( BattleCharacter battleCharacter, BattleEvent battleEvent )
        {
            GetStance().BattleEventUpdate( battleCharacter, battleEvent );
        }

        public void UpdateStatuses()
        {
            for ( int a = 0; a < stances.Count; a++ )
            {
                stances[a].UpdateStatuses();
            }
        }

        /// <summary>
        /// Concatenates the lists of every stance, so an ability shared by two stances appears
        /// twice.
        /// </summary>
        public List<BaseAbility> GetAllAvailableAbilities()
        {
            List<BaseAbility> list = new List<BaseAbility>();
            for ( int a = 0; a < stances.Count; a++ )
            {
                list.AddRange( stances[a].GetAvailableAbilities() );
            }
            return list;
        }

        public bool HasValidSpecialStance()
        {
            if ( m_specialStanceIndex >= 0 && m_specialStanceIndex < stances.Count )
            {
                GameStance stance = stances[m_specialStanceIndex];
                if ( stance.IsValid() )
                {
                    return true;
                }
            }
            return false;
        }

        public void UnlockAmmoAbilities( GameItem item )
        {
            for ( int a = 0; a < stances.Count; a++ )
            {
                stances[a].UnlockAmmoAbilities( item );
            }
        }

        /// <summary>
        /// Returns to the previous stance; when there is none, SetStance(-1) fails and the stance
        /// stays as it is.
        /// </summary>
        public void ExitSpecialMode()
        {
            SetStance( PreviousStance );
        }

        /// <summary>
        /// Looks only at the first two stances. A single stance counts as individual equipment.
        /// </summary>
        public bool HasIndividualStanceEquipment()
        {
            if ( stances.Count > 1 )
            {
                // if the weapontypes are the same then it is using common equipment
                BaseWeapon.WeaponType type = stances[0].stanceInfo.weaponTypes;
                return type != stances[1].stanceInfo.weaponTypes;
            }
            return true;
        }
    }

    /// <summary>
    /// Ability ID plus the level it has been upgraded to, which starts at 1 unless the constructor
    /// is given another.
    /// </summary>
    public class AbilityInfo
    {
        public int abilityID { get; private set; }
        public int abilityLevel { get; private set; }

        public AbilityInfo( int abilityID ) : this( abilityID, 1 ) { }
        public AbilityInfo( int abilityID, int abilityLevel )
        {
            this.abilityID = abilityID;
            this.abilityLevel = abilityLevel;
        }

        /// <summary>
        /// Looked up on every access; Unity's bool test returns null for a missing or destroyed
        /// asset.
        /// </summary>
        public BaseAbility Ability
        {
            get
            {
                if ( BaseAbilityAsset )
                {
                    return BaseAbilityAsset;
                }
                return null;
            }
        }

        BaseAbility BaseAbilityAsset
        {
            get
            {
                return DatabaseLoader.Abilities.GetAsset( abilityID );
            }
        }

        /// <summary>
        /// Only raises the level and never past the ability's level count. At level 2 of 3,
        /// Upgrade(3) applies, while 2 or 4 is ignored.
        /// </summary>
        public void Upgrade( int upgradeLevel )
        {
            if ( upgradeLevel > abilityLevel && upgradeLevel <= BaseAbilityAsset.GetLevels() )
            {
                abilityLevel = upgradeLevel;
            }
        }
    }

    public BaseCharacter character;
    /// <summary>
    /// Set by InitBattle and cleared by BattleFinished; stat reads and writes use it only while it
    /// is set.
    /// </summary>
    public BattleCharacter battleCharacter;
    public GamePair pairing;
    public SlotManager.Slots slot;
    public BattleSide currentSide;
    /// <summary>
    /// Side the character started under; InitialControl returns it only for player-controllable
    /// characters.
    /// </summary>
    public BattleSide m_initialController;
    public GameStats gameStats;
    public GameEquipment equipment;
    public GameInventory inventory;
    public GameStatuses statuses;
    public GameStances stances;
    public GamePerks m_passiveAbilities;
    /// <summary>
    /// Perks unlocked by the friendship, rebuilt from scratch by UpdateFriendPerks.
    /// </summary>
    public GamePerks m_friendPassiveAbilities;
    private GameRuneGrid m_runeGrid;
    private bool m_isGhost;
    public VisualUpdate OnVisualUpdateEvent;
    private LocalizationInfo m_customName;

    /// <summary>
    /// Level 0 is replaced by the asset's startLevel before any part is built. The parts are built
    /// in order, with GameStances after statuses, and each part receives either this character or
    /// the resolved level.
    /// </summary>
    public GameCharacter( BaseCharacter character, int level, int startStance, SlotManager.Slots slot, BattleSide side = BattleSide.Player )
    {
        this.character = character;
        this.slot = slot;
        currentSide = side;
        m_initialController = currentSide;

        if ( level == 0 )
        {
            level = character.startLevel;
        }
        gameStats = new GameStats( character, level );
        equipment = new GameEquipment( this );
        inventory = new GameInventory( character.inventoryData, level );
        statuses = new GameStatuses( this );
        stances = new GameStances( this, startStance );
        m_passiveAbilities = new GamePerks( this );
        m_friendPassiveAbilities = new GamePerks( this );
        m_runeGrid = new GameRuneGrid( this );
    }

    /// <summary>
    /// Rebuilds the parts from the save; the inventory starts empty, and perk maps start empty
    /// until perks are applied again.
    /// </summary>
    public GameCharacter( CharacterSave save )
    {
        character = DatabaseLoader.PlayerCharacters.GetAsset( save.ID );
        slot = save.Slot;

        currentSide = save.Side;
        m_initialController = currentSide;
        gameStats = new GameStats( save );
        equipment = new GameEquipment( this, save.EquipmentSave );

        statuses = new GameStatuses( this, save );
        inventory = new GameInventory( save );

        stances = new GameStances( this, save );
        m_passiveAbilities = new GamePerks( this );
        m_friendPassiveAbilities = new GamePerks( this );

        m_runeGrid = new GameRuneGrid( this, save.RuneGrid );
    }

    public GameRuneGrid RuneGrid
    {
        get
        {
            return m_runeGrid;
        }
    }

    public bool IsGhost
    {
        get
        {
            return m_isGhost;
        }
    }

    /// <summary>
    /// A custom name set through SetCustomName takes priority over the visual actor's name.
    /// </summary>
    public LocalizationInfo DisplayName
    {
        get
        {
            if ( m_customName != null )
            {
                return m_customName;
            }
            return character.Visual.GetLocalizationSelectionName();
        }
    }

    public bool HasCustomName
    {
        get
        {
            return m_customName != null;
        }
    }

    public void SetCustomName( LocalizationInfo customName )
    {
        m_customName = customName;
    }

    public void SetIsGhost( bool isGhost )
    {
        m_isGhost = isGhost;
    }

    public void SetInitialControl( BattleSide side )
    {
        m_initialController = side;
    }

    public GameStance Stance
    {
        get
        {
            return stances.GetStance();
        }
    }

    /// <summary>
    /// Asks BattleCharacter which index counts as the other stance; null if that index is out of
    /// range.
    /// </summary>
    public GameStance OtherStance
    {
        get
        {
            int otherStance = BattleCharacter.GetOtherStance( BattleStance );
            GameStance other = GetStanceByIndex( otherStance );
            return other;
        }
    }

    public int BattleStance
    {
        get
        {
            return stances.Stance;
        }
    }

    public GameStance GetStanceByIndex( int stanceIndex )
    {
        return stances.GetStanceByIndex( stanceIndex );
    }

    public GameStance GetStance( int stanceID )
    {
        return stances.GetStance( stanceID );
    }

    public LocalizationInfo CurrentStanceName
    {
        get
        {
            return stances.GetStanceName();
        }
    }

    public LocalizationInfo GetStanceName( int stanceIndex )
    {
        return stances.GetStanceName( stanceIndex );
    }

    public bool CanShowChangeStance
    {
        get
        {
            if ( !stances.HasValidSwitchStance() )
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Blocked when no other stance can be shown, when a trait forces a stance, or when a status
    /// restricts stance changes, checked in that order.
    /// </summary>
    public bool CanChangeStance
    {
        get
        {
            if ( !CanShowChangeStance )
            {
                return false;
            }
            if ( GetForcedStance() != null )
            {
                return false;
            }
            if ( statuses.IsRestricted( BaseStatus.Restrictions.Stance ) )
            {
                return false;
            }
            return true;
        }
    }

    public bool IsInSpecialMode
    {
        get
        {
            return stances.IsInSpecialStance;
        }
    }

    public Sprite UtilitySwitchIcon
    {
        get
        {
            return character.m_characterUtilitySwitchIcon;
        }
    }

    /// <summary>
    /// Uses the override icon of the visual actor that GetVisualActorID returns (which may come
    /// from a rune), and falls back to the base character's sprite.
    /// </summary>
    public Sprite PartyMenuIcon
    {
        get
        {
            Sprite icon = null;
            int visualID = GetVisualActorID();
            DatabaseCharacter visual = DatabaseLoader.VisualCharacters.GetAsset( visualID );
            if ( visual )
            {
                icon = visual.m_characterPartyIconOverride;
            }
            if ( !icon )
            {
                icon = character.m_partyMenuIcon;
            }
            return icon;
        }
    }

    /// <summary>
    /// Same fallback pattern as PartyMenuIcon, using the turn-queue override and the base Icon.
    /// </summary>
    public Sprite TurnQueueIcon
    {
        get
        {
            Sprite icon = null;
            int visualID = GetVisualActorID();
            DatabaseCharacter visual = DatabaseLoader.VisualCharacters.GetAsset( visualID );
            if ( visual )
            {
                icon = visual.m_characterIconOverride;
            }
            if ( !icon )
            {
                icon = character.Icon;
            }
            return icon;
        }
    }


    /// <summary>
    /// Ensures the forced rune talents and each stance's default weapon are present in the
    /// inventory.
    /// </summary>
    public void ValidateCharacter()
    {
        ForceTalents();
        AddDefaultWeaponsToInventory();
    }

    /// <summary>
    /// Adds one copy of a stance's weapon only when the current inventory holds none of it.
    /// </summary>
    private void AddDefaultWeaponsToInventory()
    {
        for ( int a = 0; a < stances.stances.Count; a++ )
        {
            GameWeapon w = stances.stances[a].weapon;
            if ( GameManager.InventoryManager.GetItemQuantity( InventoryManager.ItemType.Weapon, w.WeaponID, false, InventoryManager.InventoryType.Current ) == 0 )
            {
                GameManager.InventoryManager.AddItem( InventoryManager.ItemType.Weapon, w.WeaponID, 1, false, InventoryManager.InventoryType.Current );
            }
        }
    }

    /// <summary>
    /// Adds one copy of each forced rune that the inventory does not hold.
    /// </summary>
    private void ForceTalents()
    {
        for ( int a = 0; a < character.m_forceTalents.Count; a++ )
        {
            if ( GameManager.InventoryManager.GetItemQuantity( InventoryManager.ItemType.Rune, character.m_forceTalents[a], true ) <= 0 )
            {
                GameManager.InventoryManager.AddItem( InventoryManager.ItemType.Rune, character.m_forceTalents[a], 1, true );
            }
        }
    }

    /// <summary>
    /// False with no pairing; the pairing decides otherwise.
    /// </summary>
    public bool IsFriend( GameCharacter target )
    {
        if( pairing == null )
        {
            return false;
        }
        return pairing.IsFriend( target );
    }

    public bool IsPaired( GameCharacter target )
    {
        if ( pairing == null )
        {
            return false;
        }
        return pairing.IsInPair( target );
    }

    /// <summary>
    /// False without a friend, before the pairing is asked.
    /// </summary>
    public bool IsFriendshipAlive()
    {
        if ( !HasFriend() )
        {
            return false;
        }
        return pairing.IsFriendshipAlive();
    }

    public bool IsFriendshipActive()
    {
        if ( !HasFriend() )
        {
            return false;
        }
        return pairing.IsFriendshipActive();
    }

    public GameFriendship GetFriendship()
    {
        if ( HasFriend() )
        {
            return pairing.friendship;
        }
        return null;
    }

    public bool ChangeStance( int newStanceIndex )
    {
        return stances.SetStance( newStanceIndex );
    }

    public bool ChangeStance( GameStance newStance )
    {
        return stances.SetStance( newStance );
    }

    /// <summary>
    /// battleCharacter is set before the status refreshes, so they run with the battle actor in
    /// place.
    /// </summary>
    public void InitBattle( BattleCharacter battleCharacter )
    {
        this.battleCharacter = battleCharacter;
        statuses.UpdateStatuses();
        stances.UpdateStatuses();
        m_passiveAbilities.UpdateStatuses();
        m_friendPassiveAbilities.UpdateStatuses();
    }

    /// <summary>
    /// Clears the battle actor first, then resets stances and moves requirement-based perks back to
    /// inactive.
    /// </summary>
    public void BattleFinished()
    {
        battleCharacter = null;
        stances.BattleFinished();
        m_passiveAbilities.BattleFinished();
        m_friendPassiveAbilities.BattleFinished();
    }

    public bool HasFinalAttack( FinalAttack.Timing timing )
    {
        return statuses.HasFinalAttack( timing );
    }

    public GameStatuses.ActiveStatusController GetFinalAttack( FinalAttack.Timing timing )
    {
        return statuses.GetFinalAttack( timing );
    }

    public string Name
    {
        get
        {
            return character.Name;
        }
    }

    public bool HasDeath
    {
        get
        {
            return statuses.HasDeath();
        }
    }

    public bool HasWeak
    {
        get
        {
            return statuses.HasWeak();
        }
    }

    public bool IsDead
    {
        get
        {
            return  statuses.IsDead();
        }
    }

    /// <summary>
    /// Dead or totally restricted characters are not active.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return  !( IsDead || statuses.TotalRestriction() );
        }
    }

    /// <summary>
    /// Side after statuses with toggleSide are applied; Side returns the unmodified value.
    /// </summary>
    public BattleSide AllySide
    {
        get
        {
            return GetModifiedSide();
        }
    }

    public BattleSide Side
    {
        get
        {
            return currentSide;
        }
    }

    /// <summary>
    /// Characters that are not player-controllable always report Enemy, whatever was stored.
    /// </summary>
    public BattleSide InitialControl
    {
        get
        {
            if ( character.m_playerControllable )
            {
                return m_initialController;
            }
            return BattleSide.Enemy;
        }
    }

    private BattleSide GetModifiedSide()
    {
        BattleSide current = currentSide;
        for ( int a = 0; a < statuses.m_activeStatuses.Count; a++ )
        {
            if ( statuses.m_activeStatuses[a].status.toggleSide )
            {
                current = ( BattleSide ) ( current == BattleSide.Player ? 0 : 1 );
            }
        }
        return current;
    }

    public void TryAutoEquip( BaseItem item )
    {
        TryAutoEquipWeapon( item );
    }

    /// <summary>
    /// Only weapons are auto-equipped, and only when the character asset allows them; each
    /// accepting stance receives the weapon.
    /// </summary>
    private void TryAutoEquipWeapon( BaseItem item )
    {
        BaseWeapon weapon = item as BaseWeapon;
        if ( weapon != null )
        {
            if ( character.CanEquip( weapon ) )
            {
                stances.EquipWeapon( weapon );
            }
        }
    }

    public bool CanEquip( BaseAbility ability )
    {
        return Stance.CanEquip( ability );
    }

    public bool CanEquip( BaseGear gear )
    {
        return true;
    }

    /// <summary>
    /// Requires both the character's own check and the check of the stance at that index.
    /// </summary>
    public bool CanEquipInStance( BaseWeapon weapon, int stanceIndex )
    {
        if ( weapon != null )
        {
            return character.CanEquip( weapon ) && stances.GetStanceByIndex( stanceIndex ).CanEquip( weapon );
        }
        return false;
    }

    public void EquipGear( BaseGear gearItem, int socketIndex = 0 )
    {
    }

    /// <summary>
    /// Self is set for the same object, Ally or Enemy by comparing the unmodified Side, and Friend
    /// through the pairing. Self therefore always comes with Ally, and a null target gives 0.
    /// </summary>
    public CharacterType GetRelationship( GameCharacter target )
    {
        CharacterType type = 0;
        if ( target != null )
        {
            if ( this == target )
            {
                type = CharacterType.Self;
            }
            if ( Side == target.Side )
            {
                type |= CharacterType.Ally;
            }
            else if ( Side != target.Side )
            {
                type |= CharacterType.Enemy;
            }
            if ( IsFriend( target ) )
            {
                type |= CharacterType.Friend;
            }
        }
        return type;
    }

    /// <summary>
    /// Null when the current stance is not valid.
    /// </summary>
    public CharacterWeaponSets.WeaponSet GetWeaponSet()
    {
        DatabaseCharacter visual = DatabaseLoader.VisualCharacters.GetAsset( character.visualActor );
        if ( Stance.IsValid() )
        {
            return visual.weaponSets.GetWeaponSet( Stance.stanceInfo.m_animationType );
        }

        return null;
    }

    /// <summary>
    /// Cures statuses first. Health below max gets the percentage of max health, rounded to
    /// nearest, or is filled at 100% and above; ModifyStat clamps at max. Weak is cured whenever
    /// health recovery is requested. SP recovery sets current Amri to its full Normal value.
    /// Example: max 200, 25% adds 50.
    /// </summary>
    public void RestCharacter( ActionRecoverHealth.RestoreInfo restoreInfo )
    {
        if ( restoreInfo.recoverStatusEffects )
        {
            statuses.CureAll();
        }

        if ( restoreInfo.recoverHealth )
        {
            int maxHealth = GetStat( Stats.Main.Health );
            int currentHealth = GetStat( Stats.Main.Health, Stats.Range.Current );
            if ( currentHealth < maxHealth )
            {
                if ( restoreInfo.m_healthPercentage < 100 )
                {
                    int healthMod = Mathf.RoundToInt( restoreInfo.m_healthPercentage / 100f * maxHealth );
                    ModifyStat( Stats.Main.Health, healthMod, Stats.Range.Current );
                }
                else
                {
                    SetStat( Stats.Main.Health, maxHealth, Stats.Range.Current );
                }
            }
            statuses.CureWeak();
        }

        if ( restoreInfo.recoverSP )
        {
            SetStat( Stats.Main.Amri, GetStat( Stats.Main.Amri ), Stats.Range.Current );
        }
    }

    public void Recover()
    {
        RestCharacter( new ActionRecoverHealth.RestoreInfo( true, true, true ) );
    }

    /// <summary>
    /// Reverse progression lookup: the level that a value reaches for the given stat.
    /// </summary>
    public int GetProgressionLevel( Stats.StatRef info, int value )
    {
        int result = 0;
        character.StatProgression.GetLevel( info, value, out result );
        return result;
    }

    public int GetProgressionStat( Stats.StatRef info, int level )
    {
        int result = 0;
        gameStats.GetProgressionStat( info, level, out result );
        return result;
    }

    /// <summary>
    /// Clamps the result into [MinValue, cap], turns mod into the delta actually applied, and
    /// writes it to the first store that accepts it: battle stats, friendship stats, then
    /// gameStats. Player Health under the immune debug mode, and any stat in BattleTest, report
    /// success with no change. Example: Health 90 of 100, +30 becomes +10.
    /// </summary>
    public bool ModifyStat( Stats.StatRef info, int mod, Stats.Range range = Stats.Range.Normal )
    {
        if( info == Stats.Main.Health && GameManager.DebugManager.IsBattleModeOn( DebugManager.BattleModes.Immune ) && Side == BattleSide.Player )
        {
            return true;
        }
        if ( GameManager.CurrentGameState == GameManager.GameState.BattleTest )
        {
            return true;
        }


        // Reads through GetStat, so Current Health and Amri are capped by the fully modified
        // Normal value.
        int stat = GetStat( info, range );
        int maxStat = GetMaxStat( info, range );
        int newStat = Mathf.Clamp( stat + mod, info.MinValue, maxStat );
        mod = newStat - stat;

        if ( battleCharacter != null )
        {
            if ( battleCharacter.battleStats.ModStat( info, mod, range ) )
            {
                return true;
            }
        }
        if( HasFriend() )
        {
            if( pairing.friendship.stats.ModStat( info, mod, range ) )
            {
                return true;
            }
        }

        if ( gameStats.ModifyStat( info, mod, range ) )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clamps, then writes to battle stats if they accept it, else to gameStats; friendship stats
    /// are not written.
    /// </summary>
    public bool SetStat( Stats.StatRef info, int set, Stats.Range range = Stats.Range.Normal )
    {
        set = ClampStat( set, info, range );

        if ( battleCharacter != null )
        {
            if ( battleCharacter.battleStats.SetStat( info, set, range ) )
            {
                return true;
            }
        }

        if ( gameStats.SetStat( info, set, range ) )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For Range.Normal, the base value gets stance and battle additions, then every collected
    /// modifier, then the clamp. Other ranges only clamp. Because GetMaxStat may call GetStat, a
    /// Current Health read performs a full Normal read to find its cap.
    /// </summary>
    public int GetStat( Stats.StatRef info, Stats.Range range = Stats.Range.Normal )
    {
        int stat = GetBaseStat( info, range );

        if ( range == Stats.Range.Normal ) // only check stat mod for Range.Normal
        {
            stat = GetBaseModifiedStat( info, stat );
            stat = StatModSystem.GetModifiedStat( GetStatMods( info ), this, stat );
        }
        stat = ClampStat( stat, info, range );

        return stat;
    }

    /// <summary>
    /// Prefers gameStats, then the friendship's base when a friend exists. If neither has the stat,
    /// the 0 left by gameStats.GetStat is returned.
    /// </summary>
    public int GetBaseStat( Stats.StatRef info, Stats.Range range = Stats.Range.Normal )
    {
        int stat;
        if ( gameStats.GetStat( info, out stat, range ) ) // is from gameStats
        {
            if ( info == Stats.Ability.Speed ) // FAKING THE INVOLVMENT of TACTIC
            {
                stat += 30;
            }
            return stat;
        }
        else if( HasFriend() )
        {
            if( pairing.friendship.GetBaseStat( info, out stat, range ) ) // from friendship
            {
                return stat;
            }
        }
        
        return stat; // is default stat
    }

    private int ClampStat( int stat, Stats.StatRef info, Stats.Range range )
    {
        return Mathf.Clamp( stat, info.MinValue, GetMaxStat( info, range ) );
    }

    private int GetMaxStat( Stats.StatRef info, Stats.Range range )
    {
        // For current health and Amri, the cap is the fully modified Normal value from GetStat.
        // For every other range except Max, the cap is the stat's own MaxValue. For Max, the cap
        // is the fully modified Normal value from GetStat.
        if ( range == Stats.Range.Current && ( info == Stats.Main.Health || info == Stats.Main.Amri ) )
        {
            return GetStat( info );
        }
        if( range == Stats.Range.Normal || range != Stats.Range.Max )
        {
            return info.MaxValue; 
        }
        return GetStat( info );
    }

    private int GetBaseModifiedStat( Stats.StatRef info, int stat )
    {
        stat = Stance.GetBaseModifiedStat( info, stat );
        stat = BattleCharacterGetBaseModifiedStat( info, stat ); // has to be last to override whatever is going to define the stat that is going to be in the fight
        return stat;
    }

    private int FriendshipGetBaseModifiedStat( Stats.StatRef info, int stat )
    {
        if ( HasFriend() )
        {
            int friendship;
            if ( pairing.friendship.stats.GetStat( info, Stats.Range.Current, out friendship ) ) // Add the friend stats to it
            {
                stat += friendship;
            }
        }
        return stat;
    }

    /// <summary>
    /// Adds the battle actor's Current-range value for the stat when it has one.
    /// </summary>
    private int BattleCharacterGetBaseModifiedStat( Stats.StatRef info, int stat )
    {
        if ( battleCharacter != null )
        {
            int battleModifiedStat;
            if ( battleCharacter.battleStats.GetStat( info, Stats.Range.Current, out battleModifiedStat ) )
            {
                return stat + battleModifiedStat;
            }
        }
        return stat;
    }


    /// <summary>
    /// One list reused by every GetStatMods call. The returned list is overwritten by the next
    /// call, so callers must use it before asking again.
    /// </summary>
    List<IStatContainer> m_cachedStatModsList = new List<IStatContainer>( 100 );
    /// <summary>
    /// Collects modifiers in a fixed order: traits, current stance, own passives, then friend perks
    /// and pairing when a friend exists, the current era's friends, and statuses last.
    /// </summary>
    public List<IStatContainer> GetStatMods( Stats.StatRef stat )
    {
        m_cachedStatModsList.Clear();

        character.GetStatMods( stat, m_cachedStatModsList );
        stances.GetStatMods( stat, m_cachedStatModsList );
        m_passiveAbilities.GetStatMods( stat, m_cachedStatModsList );

        if( HasFriend() )
        {
            
            m_friendPassiveAbilities.GetStatMods( stat, m_cachedStatModsList );
            pairing.GetStatMods( stat, this, m_cachedStatModsList );
        }

        if ( GameManager.PartyManager.CurrentEra != null )
        {
            GameManager.PartyManager.CurrentEra.GetFriendsStatMods( character.ID, stat, m_cachedStatModsList );
        }
        statuses.GetStatMods( stat, m_cachedStatModsList );

        return m_cachedStatModsList;
    }

    public int GetAbilityPowerBoost( int abilityID, CharacterType targetRelationship, StatusBoostSystem.Type type )
    {
        return statuses.GetAbilityPowerBoost( abilityID, targetRelationship, type );
    }

    public int GetStatusPowerBoost( int statusID, CharacterType targetRelationship, StatusBoostSystem.Type type )
    {
        return statuses.GetStatusPowerBoost( statusID, targetRelationship, type );
    }

    /// <summary>
    /// Scales spValue by Amri_Cost as a percentage, rounds up and clamps to 0-100. spValue 30 with
    /// Amri_Cost 150 costs 45.
    /// </summary>
    public int GetSPCost( BaseAbility ability )
    {
        int cost = Mathf.CeilToInt( ability.spValue * ( GetStat( Stats.Utility.Amri_Cost ) / 100f ) );
        return Mathf.Clamp( cost, 0, 100 );
    }

    public int GetDefenseAffinity( AbilityComponent.ModInfo.Element element )
    {
        return GetStat( Stats.ElementalAffinity.GetDefenseElement( element ) );
    }

    public int GetAttackAffinity( AbilityComponent.ModInfo.Element element )
    {
        return GetStat( Stats.ElementalAffinity.GetAttackElement( element ) );
    }

    public int GetDefenseAffinity( AbilityComponent.ModInfo.AbilityAffinity abilityTrait )
    {
        return GetStat( Stats.AbilityAffinity.GetDefenseAbility( abilityTrait ) );
    }

    public int GetAttackAffinity( AbilityComponent.ModInfo.AbilityAffinity abilityTrait )
    {
        return GetStat( Stats.AbilityAffinity.GetAttackAbility( abilityTrait ) );
    }

    public int GetAttackTraitModification( int traitID, int value, StatModSystem.ModType mod )
    {
        return statuses.GetAttackTraitModification( traitID, value, mod );
    }

    public List<IStatContainer> GetAttackTraitModifications( int traitID )
    {
        return statuses.GetAttackTraitModifications( traitID );
    }

    /// <summary>
    /// Character traits followed by the current stance's traits; duplicates are kept.
    /// </summary>
    public List<int> GetTraits()
    {
        List<int> list = new List<int>();
        list.AddRange( character.characterTraits );
        list.AddRange( Stance.stanceInfo.m_traitSettings.m_traits );
        return list;
    }

    /// <summary>
    /// Picks the element with the strictly highest defense affinity. Ties keep the lower enum
    /// value, and if no value exceeds 0 the result stays Non_Elemental.
    /// </summary>
    public AbilityComponent.ModInfo.Element GetElement()
    {
        int high = 0;
        AbilityComponent.ModInfo.Element element = AbilityComponent.ModInfo.Element.Non_Elemental;
        var elements = System.Enum.GetValues( typeof( AbilityComponent.ModInfo.Element ) );
        foreach ( AbilityComponent.ModInfo.Element a in elements )
        {
            int defValue = GetDefenseAffinity( a );
            if ( defValue > high )
            {
                high = defValue;
                element = a;
            }
        }
        return element;
    }

    /// <summary>
    /// Snapshots refreshed only by GetMaxHealth, GetHealth and GetMana; the GetLastAquired getters
    /// return them without recomputing.
    /// </summary>
    int m_lastAquiredMaxHealth;
    public int GetMaxHealth()
    {
        m_lastAquiredMaxHealth = GetStat( Stats.Main.Health );
        return m_lastAquiredMaxHealth;
    }

    public int GetLastAquiredMaxHealth()
    {
        return m_lastAquiredMaxHealth;
    }

    int m_lastAquiredHealth;
    public int GetHealth()
    {
        m_lastAquiredHealth = GetStat( Stats.Main.Health, Stats.Range.Current );
        return m_lastAquiredHealth;
    }

    public int GetLastAquiredHealth()
    {
        return m_lastAquiredHealth;
    }

    int m_lastAquiredMana;
    public int GetMana()
    {
        m_lastAquiredMana = GetStat( Stats.Main.Amri, Stats.Range.Current );
        return m_lastAquiredMana;
    }

    public int GetLastAquiredMana()
    {
        return m_lastAquiredMana;
    }

    public int GetLevel()
    {
        return gameStats.level;
    }

    public int GetMaxSP()
    {
        return GetStat( Stats.Main.Amri );
    }

    public float GetLevelUpProgress()
    {
        int xp = GetStat(Stats.Static.Experience, Stats.Range.Current);
        return character.GetLevelProgress( xp );
    }

    /// <summary>
    /// Uses the raw stored XP. Next threshold 500 with 420 stored returns 80.
    /// </summary>
    public int GetXPUntilNextLevel()
    {
        int currentXP = gameStats.stats.GetStat( Stats.Static.Experience, Stats.Range.Current );
        int level = GetLevel();

        int nextLevelXP = character.XPForLevel( ( level + 1 ) );

        return nextLevelXP - currentXP;
    }

    public GameCharacter GetFriend()
    {
        if ( HasFriend() )
        {
            return pairing.GetFriend( this );
        }
        return null;
    }

    public GameCharacter GetNeighbour()
    {
        if ( pairing != null )
        {
            return pairing.GetNeighbour( this );
        }
        return null;
    }

    /// <summary>
    /// Requires a pairing whose GetFriend returns someone other than null.
    /// </summary>
    public bool HasFriend()
    {
        return pairing != null && pairing.GetFriend( this ) != null;
    }

    /// <summary>
    /// The pairing is set before UpdateFriendPerks so the perks come from the new friend. With
    /// inBattle true, battleCharacter must already be set.
    /// </summary>
    public void SetPairing( GamePair pair, bool inBattle = false )
    {
        pairing = pair;
        UpdateFriendPerks( inBattle );
        if ( inBattle )
        {
            battleCharacter.UpdateFriendship();
        }
    }

    public bool HasRune( int runeID )
    {
        if ( HasEquippedRune( runeID ) )
        {
            return true;
        }
        return GameManager.InventoryManager.GetItemQuantity( InventoryManager.ItemType.Rune, runeID, true) > 0;
    }

    public bool HasEquippedRune( int runeID )
    {
        return m_runeGrid.HasRune( runeID );
    }

    public int GetRuneQuantity( int runeID )
    {
        return m_runeGrid.GetRuneQuantity( runeID );
    }

    /// <summary>
    /// Clears all friend perks and re-applies the unlocked ones; unpaired characters end up with
    /// none. Every stance then refreshes its equipped abilities.
    /// </summary>
    public void UpdateFriendPerks( bool inBattle = false )
    {
        m_friendPassiveAbilities.Clear();
        if ( HasFriend() )
        {
            List<ActiveStatus> l = pairing.friendship.GetUnlockedPerks();
            for ( int a = 0; a < l.Count; a++ )
            {
                m_friendPassiveAbilities.ApplyAbility( l[a], inBattle ); // we add it like this because of the effects affected in battle
            }
        }

        for ( int a = 0; a < stances.stances.Count; a++ )
        {
            stances.stances[a].UpdateEquippedAbilities();
        }
    }

    public List<BaseAbility> GetAllAvailableAbilities()
    {
        return stances.GetAllAvailableAbilities();
    }

    /// <summary>
    /// Awards exactly the XP still missing to the next threshold, 80 for 420 of 500. AddXP's cap
    /// can stop this at the maximum level.
    /// </summary>
    public void LevelUpCharacter()
    {
        int currentXP = GetStat( Stats.Static.Experience, Stats.Range.Current );
        int nextLevelXP = character.XPForLevel( ( GetLevel() + 1 ) );
        int award = nextLevelXP - currentXP;
        AwardXP( award );
    }

    /// <summary>
    /// Grants the progression's SkillPoints for each level gained; going from level 4 to 6 adds the
    /// amounts for levels 5 and 6.
    /// </summary>
    public void AwardXP( int xpReward )
    {
        int oldLevel = gameStats.level;

        gameStats.AddXP( xpReward );

        int newLevel = gameStats.level;
        int dif = newLevel - oldLevel;

        if ( dif > 0 )
        {
            for ( int a = 0; a < dif; a++ )
            {
                gameStats.AddSkillPoints( GetProgressionStat( Stats.Utility.SkillPoints, ( oldLevel + ( a + 1 ) ) ) );
            }
        }
    }

    public bool AwardFriendshipExperience( int fxpAward )
    {
        if ( HasFriend() )
        {
        }
        return false;
    }

    /// <summary>
    /// Order matters: statuses, stances and perks update before the bond gain, the visual callback
    /// and the special-mode check.
    /// </summary>
    public void BattleEventUpdate( BattleCharacter battleCharacter, BattleEvent battleEvent )
    {
        statuses.BattleEventUpdate( battleCharacter, battleEvent );
        stances.BattleEventUpdate( battleCharacter, battleEvent );
        m_passiveAbilities.BattleEventUpdate( battleCharacter, battleEvent );
        m_friendPassiveAbilities.BattleEventUpdate( battleCharacter, battleEvent );
        BondRateUpdate( battleEvent );

        if ( OnVisualUpdateEvent != null )
        {
            OnVisualUpdateEvent();
        }

        OnSpecialBattleEventUpdate( battleCharacter, battleEvent );
    }

    /// <summary>
    /// Counts only when this character performed the ability and the friendship is alive. An
    /// ability not flagged apply-on-self earns nothing when its single target is the user. The bond
    /// is scaled by BondRate as a percentage and truncated: 20 at BondRate 75 gives 15.
    /// </summary>
    void BondRateUpdate( BattleEvent battleEvent )
    {
        if ( battleEvent.mainEvent == BattleEvent.MainEvent.Action_Performed && battleEvent.actionEvent == BattleEvent.ActionEvent.Ability )
        {
            if ( BitmaskHelper.IsSet( GetRelationship( battleEvent.character.gameCharacter ), CharacterType.Self ) )
            {
                if ( !IsFriendshipAlive() )
                {
                    return;
                }

                if ( !battleEvent.ability.m_battleBondGeneration.m_applyOnSelf && battleEvent.targetResults.Count == 1 && BitmaskHelper.IsSet( GetRelationship( battleEvent.targetResults[0].target.gameCharacter ), CharacterType.Self ) )
                {
                    return; // add onlty if result is at someelse than self
                }
                int bonded = GetBattleBond( battleEvent.ability, battleEvent.targetResults.SuccessRate );
                if ( bonded > 0 )
                {
                    int bondMeter = GetStat( Stats.FriendStats.BondRate );
                    bonded = (int)( bonded * ( bondMeter / 100.0f ) );

                    if ( bonded > 0 )
                    {
                        ModifyStat( Stats.Friend.BattleBond, bonded, Stats.Range.Current );
                    }
                }
            }
        }
    }

    /// <summary>
    /// BasedOnSuccess scales the value by the success percentage and truncates, so 20 at 50% gives
    /// 10; None gives 0.
    /// </summary>
    private int GetBattleBond( BaseAbility ability, int success )
    {
        int generation = 0;
        if ( ability.m_battleBondGeneration.m_generationType != BattleBondGeneration.GenerationType.None )
        {
            generation = ability.m_battleBondGeneration.m_generationValue;
            if ( ability.m_battleBondGeneration.m_generationType == BattleBondGeneration.GenerationType.BasedOnSuccess )
            {
                generation = (int)( generation * success / 100.0f );
            }
        }
        return generation;
    }

    public bool IsRestricted( BaseStatus.Restrictions restriction, bool permanently = false )
    {
        return statuses.IsRestricted( restriction, permanently );
    }

    /// <summary>
    /// Immune if either the character's traits or the current stance grant immunity.
    /// </summary>
    public bool IsImmune( ActiveStatus status )
    {
        return character.IsImmune( status ) || Stance.IsImmune( status );
    }

    /// <summary>
    /// Refused if the target has any restricted status, or if the ability lists required statuses
    /// and the target has none of them. An empty requirement list imposes nothing.
    /// </summary>
    public bool CanBeHit( BaseAbility ability )
    {
        if ( statuses.ContainsAny( ability.statusTargetRestriction ) )
        {
            return false;
        }
        if ( ability.statusTargetRequirement.Count > 0 && !statuses.ContainsAny( ability.statusTargetRequirement ) )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts from Normal; character traits adjust it first, then the current stance.
    /// </summary>
    public TargetRestrictions.TargetRestriction.Restriction GetTargetRestriction( BaseAbility.AbilityType actionType )
    {
        TargetRestrictions.TargetRestriction.Restriction restriction = TargetRestrictions.TargetRestriction.Restriction.Normal;
        restriction = character.GetTargetRestriction( restriction, actionType );
        restriction = Stance.GetTargetRestriction( restriction, actionType );
        return restriction;
    }

    /// <summary>
    /// A miss skips the stat, status and modifier effects but still reaches the death and
    /// friendship steps. The hit value goes to Range.Current and modifiers to Range.Normal. Death
    /// without leaveCorpse marks the result, and the battle actor if present, as destroyed.
    /// </summary>
    public void ApplyResult( AbilityResult result )
    {
        if ( result.type != AbilityResult.HitType.Miss )
        {
            if ( result.statTarget != Stats.empty )
            {
                ModifyStat( result.statTarget, result.value, Stats.Range.Current );
            }

            if ( result.statusesInflicted.Count > 0 )
            {
                statuses.ApplyStatuses( result );
            }

            if ( result.statusesCured.Count > 0 )
            {
                statuses.CureStatuses( result.statusesCured );
            }

            if ( result.statModification != null )
            {
                foreach ( KeyValuePair<Stats.StatRef, StatModSystem.SimpleStatMod> i in result.statModification )
                {
                    ModifyStat( i.Key, i.Value.mod, Stats.Range.Normal );
                }
            }
        }
        if ( result.DoesApplyDeath() )
        {
            if ( !character.leaveCorpse )
            {
                result.destroyed = true;
                if ( battleCharacter != null )
                {
                    battleCharacter.SetDestroyed();
                }
            }
        }

        if( HasFriend() )
        {
            GetFriendship().OnHitByAbility( result );
        }

    }

    /// <summary>
    /// Applies only the stats, and only on nodes whose requirements include Stat or Origin.
    /// Stance-bound runes give each content's stats to the stance that content names, skipping
    /// unknown indices. Stance-independent runes change the character's own stats.
    /// </summary>
    public void RuneStatAdded( RuneItem rune, DatabaseRuneNode node )
    {
        if ( rune == null )
        {
            return;
        }
        if ( !rune.m_stanceIndependent )
        {
            for ( int stanceIndex = 0; stanceIndex < rune.m_stances.m_stanceContents.Count; stanceIndex++ )
            {
                RuneItem.RuneContent contents = rune.m_stances.m_stanceContents[stanceIndex];
                GameStance stance = stances.GetStanceByIndex( contents.m_stance );
                if ( stance != null )
                {
                    if ( BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Stat ) ||
                         BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Origin ) )
                    {
                        for ( int statIndex = 0; statIndex < contents.m_stats.Count; statIndex++ )
                        {
                            stance.LearnStat( contents.m_stats[statIndex] );
                        }
                    }
                }
            }
        }
        else
        {
            if ( BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Stat ) ||
                BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Origin ) )
            {
                for ( int statIndex = 0; statIndex < rune.m_content.m_stats.Count; statIndex++ )
                {
                    LearnStat( rune.m_content.m_stats[statIndex] );
                }
            }
        }
    }

    /// <summary>
    /// Mirror of RuneStatAdded that subtracts the same values.
    /// </summary>
    public void RuneStatRemoved( RuneItem rune, DatabaseRuneNode node )
    {
        if ( rune == null )
        {
            return;
        }
        if ( !rune.m_stanceIndependent )
        {
            for ( int stanceIndex = 0; stanceIndex < rune.m_stances.m_stanceContents.Count; stanceIndex++ )
            {
                RuneItem.RuneContent contents = rune.m_stances.m_stanceContents[stanceIndex];
                GameStance stance = stances.GetStanceByIndex( contents.m_stance );
                if ( stance != null )
                {
                    if ( BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Stat ) ||
                         BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Origin ) )
                    {
                        for ( int statIndex = 0; statIndex < contents.m_stats.Count; statIndex++ )
                        {
                            stance.UnLearnStat( contents.m_stats[statIndex] );
                        }
                    }
                }
            }
        }
        else
        {
            if ( BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Stat ) ||
                BitmaskHelper.IsSet( node.m_runeTypeRequirements, GameRuneNode.RuneType.Origin ) )
            {
                for ( int statIndex = 0; statIndex < rune.m_content.m_stats.Count; statIndex++ )
                {
                    UnLearnStat( rune.m_content.m_stats[statIndex] );
                }
            }
        }
    }


    /// <summary>
    /// Each content type is gated by ShouldAddType. Abilities go to the named stance, or to every
    /// stance for stance-independent runes. Perks go to that stance or to the character's passives,
    /// and stats the same way. Origin runes then refresh the player's visual.
    /// </summary>
    public void RuneAdded( RuneItem rune, DatabaseRuneNode node )
    {
        if ( rune == null )
        {
            return;
        }
        if ( !rune.m_stanceIndependent )
        {
            for ( int stanceIndex = 0; stanceIndex < rune.m_stances.m_stanceContents.Count; stanceIndex++ )
            {
                RuneItem.RuneContent contents = rune.m_stances.m_stanceContents[stanceIndex];
                GameStance stance = stances.GetStanceByIndex( contents.m_stance );
                if ( stance != null )
                {
                    if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Ability ) )
                    {
                        for ( int abilityIndex = 0; abilityIndex < contents.m_abilities.Count; abilityIndex++ )
                        {
                            stance.LearnAbility( contents.m_abilities[abilityIndex] );
                        }
                    }
                    if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Perk ) )
                    {
                        for ( int perkIndex = 0; perkIndex < contents.m_perks.Count; perkIndex++ )
                        {
                            stance.LearnPerk( contents.m_perks[perkIndex] );
                        }
                    }
                    if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Stat ) )
                    {
                        for ( int statIndex = 0; statIndex < contents.m_stats.Count; statIndex++ )
                        {
                            stance.LearnStat( contents.m_stats[statIndex] );
                        }
                    }
                }
            }
        }
        else
        {
            if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Ability ) )
            {
                for ( int stanceIndex = 0; stanceIndex < stances.stances.Count; stanceIndex++ )
                {
                    for ( int abilityIndex = 0; abilityIndex < rune.m_content.m_abilities.Count; abilityIndex++ )
                    {
                        stances.stances[stanceIndex].LearnAbility( rune.m_content.m_abilities[abilityIndex] );
                    }
                }
            }
            if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Perk ) )
            {
                for ( int perkIndex = 0; perkIndex < rune.m_content.m_perks.Count; perkIndex++ )
                {
                    LearnPerk( rune.m_content.m_perks[perkIndex] );
                }
            }
            if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Stat ) )
            {
                for ( int statIndex = 0; statIndex < rune.m_content.m_stats.Count; statIndex++ )
                {
                    LearnStat( rune.m_content.m_stats[statIndex] );
                }
            }
        }
        if ( rune.m_originRune )
        {
            GameManager.PlayerManager.UpdateCurrentVisual();
        }
    }

    /// <summary>
    /// Mirror of RuneAdded that unlearns the same content; it does not refresh the visual.
    /// </summary>
    public void RuneRemoved( RuneItem rune, DatabaseRuneNode node )
    {
        if ( !rune.m_stanceIndependent )
        {
            for ( int stanceIndex = 0; stanceIndex < rune.m_stances.m_stanceContents.Count; stanceIndex++ )
            {
                RuneItem.RuneContent contents = rune.m_stances.m_stanceContents[stanceIndex];
                GameStance stance = stances.GetStanceByIndex( contents.m_stance );
                if ( stance != null )
                {
                    if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Ability ) )
                    {
                        for ( int abilityIndex = 0; abilityIndex < contents.m_abilities.Count; abilityIndex++ )
                        {
                            stance.UnLearnAbility(contents.m_abilities[abilityIndex]);
                        }
                    }
                    if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Perk ) )
                    {
                        for ( int perkIndex = 0; perkIndex < contents.m_perks.Count; perkIndex++ )
                        {
                            stance.UnLearnPerk(contents.m_perks[perkIndex]);
                        }
                    }
                    if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Stat ) )
                    {
                        for ( int statIndex = 0; statIndex < contents.m_stats.Count; statIndex++ )
                        {
                            stance.UnLearnStat(contents.m_stats[statIndex]);
                        }
                    }
                }
            }
        }
        else
        {
            if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Ability ) )
            {
                for ( int stanceIndex = 0; stanceIndex < stances.stances.Count; stanceIndex++ )
                {
                    for ( int abilityIndex = 0; abilityIndex < rune.m_content.m_abilities.Count; abilityIndex++ )
                    {
                        stances.stances[stanceIndex].UnLearnAbility(rune.m_content.m_abilities[abilityIndex]);
                    }
                }
            }
            if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Perk ) )
            {
                for ( int perkIndex = 0; perkIndex < rune.m_content.m_perks.Count; perkIndex++ )
                {
                    UnLearnPerk( rune.m_content.m_perks[perkIndex] );
                }
            }
            if ( rune.ShouldAddType( node, GameRuneNode.RuneType.Stat ) )
            {
                for ( int statIndex = 0; statIndex < rune.m_content.m_stats.Count; statIndex++ )
                {
                    UnLearnStat( rune.m_content.m_stats[statIndex] );
                }
            }
        }
    }

    private void LearnPerk( int id )
    {
        m_passiveAbilities.ApplyPerk( id );
    }

    /// <summary>
    /// Rune stats change the Normal range through ModifyStat; UnLearnStat passes the negated value.
    /// </summary>
    private void LearnStat( RuneItem.RuneStat stat )
    {
        ModifyStat( stat.m_stat, stat.m_statValue, Stats.Range.Normal );
    }

    private void UnLearnPerk( int id )
    {
        m_passiveAbilities.RemoveOnePerk( id );
    }

    private void UnLearnStat( RuneItem.RuneStat stat )
    {
        ModifyStat( stat.m_stat, -stat.m_statValue, Stats.Range.Normal );
    }

    /// <summary>
    /// Same refresh as InitBattle, without touching battleCharacter.
    /// </summary>
    public void UpdateCharacterAfterResult()
    {
        statuses.UpdateStatuses();
        stances.UpdateStatuses();
        m_passiveAbilities.UpdateStatuses();
        m_friendPassiveAbilities.UpdateStatuses();
    }

    public void UnlockAmmoAbilities( GameItem item )
    {
        stances.UnlockAmmoAbilities( item );
    }

    /// <summary>
    /// Only characters that use the rune grid unlock anything.
    /// </summary>
    public void UnlockAllAbilities()
    {
        if ( character.m_useRuneGrid )
        {
            RuneGrid.UnlockEntireGrid();
        }
    }

    /// <summary>
    /// The first trait, in list order, that returns a stance wins; no status is passed in.
    /// </summary>
    public GameStance GetForcedStance()
    {
        List<int> traits = character.characterTraits;
        for ( int a = 0; a < traits.Count; a++ )
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset( traits[a] );
            if ( trait != null )
            {
                GameStance forcedStance = trait.GetForcedStance( this, null );
                if ( forcedStance != null )
                {
                    return forcedStance;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Considers only traits flagged forceStanceImmediate and passes them the triggering status.
    /// </summary>
    public GameStance GetImmediateForcedStance( ActiveStatus status )
    {
        List<int> traits = character.characterTraits;
        for ( int a = 0; a < traits.Count; a++ )
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset( traits[a] );
            if ( trait != null && trait.forceStanceImmediate )
            {
                GameStance forcedStance = trait.GetForcedStance( this, status );
                if ( forcedStance != null )
                {
                    return forcedStance;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only for a character in its special stance that is no longer allowed there and is still
    /// active; dead or fully restricted characters report false.
    /// </summary>
    public bool ShouldExitSpecialStance()
    {
        if ( IsInSpecialMode && !CanBeInSpecialMode() )
        {
            if ( IsActive )
            {
                return true;
            }
        }
        return false;
    }

    private bool CanBeInSpecialMode()
    {
        if ( !HasFriend() )
        {
            return false;
        }
        if ( !GetFriendship().IsSpecialActive() )
        {
            return false;
        }
        return true;
    }

    private bool FriendshipInSpecialMode()
    {
        return ( HasFriend() && GetFriendship().IsSpecialActive() );
    }

    /// <summary>
    /// Runs after the other event handlers. On a performed action, when special mode is not
    /// allowed, it queues a BattleActionExitSpecialMode on the turn manager instead of changing
    /// stance directly.
    /// </summary>
    private void OnSpecialBattleEventUpdate( BattleCharacter battleCharacter, BattleEvent battleEvent )
    {
        if ( battleEvent.mainEvent == BattleEvent.MainEvent.Action_Performed && !CanBeInSpecialMode() )
        {
            if( FriendshipInSpecialMode() )
            {
                GameManager.BattleManager.turnManager.AddAction( new BattleActionExitSpecialMode( battleCharacter, true ) );
            }
            else if ( IsInSpecialMode )
            {
                GameManager.BattleManager.turnManager.AddAction( new BattleActionExitSpecialMode( battleCharacter ) );
            }
        }
    }

    public bool IsValidForBattle()
    {
        if ( !Stance.IsValid() )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The origin rune's override is preferred over the current weapon's. Either one counts only
    /// when its visual-override flag is set.
    /// </summary>
    public RuneItem.RuneOverrideContent GetValidPlayerOverrideContent()
    {
        RuneItem.RuneOverrideContent overrideContent =  GetOriginPlayerOverrideContent();
        if ( overrideContent != null && overrideContent.m_overrideCharacterVisual )
        {
            return overrideContent;
        }

        overrideContent = GetWeaponPlayerOverrideContent();
        if ( overrideContent != null && overrideContent.m_overrideCharacterVisual )
        {
            return overrideContent;
        }

        return null;
    }

    /// <summary>
    /// The rune or weapon override's visual ID when present, otherwise the asset's visualActor.
    /// </summary>
    public int GetVisualActorID()
    {
        RuneItem.RuneOverrideContent overrideContent = GetValidPlayerOverrideContent();
        if ( overrideContent != null )
        {
            return overrideContent.GetVisualCharacterOverride();
        }
        return character.visualActor;
    }

    RuneItem.RuneOverrideContent GetWeaponPlayerOverrideContent()
    {
        GameStance currentStance = stances.GetStance();
        if ( currentStance != null )
        {
            if ( currentStance.weapon != null && currentStance.weapon.m_weapon != null )
            {
                return currentStance.weapon.m_weapon.m_playerVisualOverrideContent;
            }
        }
        return null;
    }

    RuneItem.RuneOverrideContent GetOriginPlayerOverrideContent()
    {
        if ( character.m_useRuneGrid )
        {
            RuneItem originRune = m_runeGrid.GetAttachedOriginRune();
            if( originRune)
            {
                return originRune.m_overrideContent;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads the learned abilities and stance perks of every stance, then the character's own
    /// perks, then the base visual actor.
    /// </summary>
    public void LoadCharacter()
    {
        for ( int i = 0; i < stances.stances.Count; i++ )
        {
            List<AbilityInfoStat> learnedAbilities = stances.stances[i].learnedAbilities;
            for ( int y = 0; y < learnedAbilities.Count; y++ )
            {
                if ( learnedAbilities[y].Ability )
                {
                    learnedAbilities[y].Ability.Load();
                }
            }

            List<ActiveStatus> passives = stances.stances[i].m_passiveAbilities.GetAllPerks();
            for ( int y = 0; y < passives.Count; y++ )
            {
                passives[y].Load();
            }
        }

        List<ActiveStatus> characterPassives = m_passiveAbilities.GetAllPerks();
        for ( int i = 0; i < characterPassives.Count; i++ )
        {
            characterPassives[i].Load();
        }

        character.Visual.Load();
    }

    public void OnDebugGUI()
    {
        GUILayout.BeginVertical( GUI.skin.box );
        GUILayout.BeginHorizontal();
        GUILayout.Label( "Character: " + character.Name );
        GUILayout.Label( "Slot: " +slot );
        GUILayout.Label( "LV: " + gameStats.level );
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}
