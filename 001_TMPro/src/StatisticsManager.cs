/*
 * Keeps running gameplay totals at three scopes (whole game, current level, current battle), plus
 * a progress record of unique enemies defeated, items crafted, plants, treasure maps and
 * tournament ranks. Inventory callbacks, battle events and direct calls from other managers enter
 * through StatisticsManager. It forwards each event to all three MainStatistics objects, then
 * reports the updated global total to GameEventsManager and, for some events, to
 * AchievementsManager. Each MainStatistics also keeps per-character CharacterStatistics, which in
 * turn count ability and action uses. InitLoad must run before any event arrives, because every
 * handler dereferences the statistics objects; Reset sets them back to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatisticsManager : BaseGameManager
{
    /// <summary>
    /// Position and size of the draggable debug window; GUI.Window returns the moved rect each
    /// frame, which is stored back here.
    /// </summary>
    private Rect debugWindow = new Rect(50, 50, 250, 800);

    /// <summary>
    /// Assigned nowhere in this class and read nowhere, so it stays null.
    /// </summary>
    private MainStatistics m_baseStats = null;
    /// <summary>
    /// Lifetime totals; restored from the save and written back by Save.
    /// </summary>
    private MainStatistics m_globalStatistics = null;
    /// <summary>
    /// Per-battle totals; replaced by a fresh instance on every BattleBegun and never saved, so a
    /// load always starts it empty.
    /// </summary>
    private MainStatistics m_combatStatistics = null;
    /// <summary>
    /// Per-level totals; restored from the save but replaced by a fresh instance on every
    /// LevelLoaded.
    /// </summary>
    private MainStatistics m_areaStatistics = null;
    /// <summary>
    /// Unique-ID progress lists and tournament ranks, restored from and written to the save.
    /// </summary>
    private ProgressStatistics m_gameProgress = null;

    /// <summary>
    /// Debug toggles for which sections the debug window draws; only progress is shown by default.
    /// </summary>
    private bool m_showGlobalStats = false;
    private bool m_showAreaStats = false;
    private bool m_showCombatStats = false;
    private bool m_showCharacterStats = false;
    private bool m_showProgressStats = true;

    public MainStatistics    GlobalStats      { get { return m_globalStatistics; }}
    public MainStatistics    CombatStats      { get { return m_combatStatistics; }}
    public MainStatistics    AreaStats        { get { return m_areaStatistics; }}
    public ProgressStatistics GameProgress    { get { return m_gameProgress; } }

    /// <summary>
    /// Subscribes to inventory events here, but the handlers need the statistics objects created by
    /// InitLoad, so no item or currency event may fire between InitStart and InitLoad.
    /// </summary>
    public override void InitStart()
    {
        base.InitStart();

        // Both handlers push the value into global, combat and area stats, then report the new
        // global total.
        GameManager.InventoryManager.m_onItemsAdded += OnItemsAdded;
        GameManager.InventoryManager.currencyUpdated += OnMoneyAdded;
    }

    public override void InitLoad()
    {
        base.InitLoad();

        // Builds the statistics from the statistics part of the current save slot.
        InitLoad(GameManager.SaveGame.CurrentSave.StatisticsSave);
    }

    /// <summary>
    /// A save with content restores global, area and progress data. An empty one falls back to
    /// fresh objects, so after this call all four fields are non-null either way.
    /// </summary>
    private void InitLoad(StatisticsSave statisticsSave)
    {
        if (statisticsSave.HasContent)
        {
            m_globalStatistics = new MainStatistics(statisticsSave.GlobalStats);
            m_areaStatistics = new MainStatistics(statisticsSave.AreaStats);
            m_gameProgress = new ProgressStatistics(statisticsSave.ProgressStats);

            // Combat statistics are not part of the save, so a loaded game always starts with an
            // empty battle tally.
            m_combatStatistics = new MainStatistics();
        }
        else
        {
            InitDefault();
        }
    }

    private void InitDefault()
    {
        m_globalStatistics = new MainStatistics();
        m_areaStatistics = new MainStatistics();
        m_combatStatistics = new MainStatistics();
        m_gameProgress = new ProgressStatistics();
    }

    /// <summary>
    /// Only global, area and progress data go into the save object; combat statistics are left out,
    /// matching InitLoad.
    /// </summary>
    public StatisticsSave Save()
    {
        return new StatisticsSave(m_globalStatistics, m_areaStatistics, m_gameProgress);
    }

    /// <summary>
    /// Clears all statistics; any event handled after this and before the next InitLoad would
    /// dereference null.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_globalStatistics = null;
        m_combatStatistics = null;
        m_areaStatistics = null;
        m_gameProgress = null;
    }


    public void OnDebugGUI()
    {
        // The window is drawn through OnDebugGUIHandler, which receives the id passed here.
        debugWindow = GUI.Window(524288, debugWindow, OnDebugGUIHandler, "Statistics");
    }

    public void OnDebugGUIHandler(int id)
    {
        // Only the top 20-pixel strip across the window's 250-pixel width acts as the drag handle;
        // the rest stays clickable.
        GUI.DragWindow(new Rect(0, 0, 250, 20));

        // The close button toggles the Statistics debug mode in DebugManager instead of hiding the
        // window directly.
        if (GUILayout.Button("X", GUILayout.Width(25)))
        {
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Statistics);
        }

        // Immediate-mode GUI: each toggle returns its new state every frame, so the fields must be
        // reassigned or clicks would be lost.
        m_showGlobalStats       = GUILayout.Toggle(m_showGlobalStats,     "Show Global Stats", new GUILayoutOption[] { });
        m_showAreaStats         = GUILayout.Toggle(m_showAreaStats,       "Show Area Stats", new GUILayoutOption[] { });
        m_showCombatStats       = GUILayout.Toggle(m_showCombatStats,     "Show Combat Stats", new GUILayoutOption[] { });
        m_showCharacterStats    = GUILayout.Toggle(m_showCharacterStats,  "Show Character Stats", new GUILayoutOption[] { });
        m_showProgressStats     = GUILayout.Toggle(m_showProgressStats,  "Show Progress Stats", new GUILayoutOption[] { });

        GUILayout.Space(5);

        if (m_showGlobalStats)
        {
            GUILayout.Space(10);
            // The character-stats toggle is passed down so each MainStatistics section decides
            // whether to list its per-character entries.
            m_globalStatistics.OnDebugGUI("Global", m_showCharacterStats);
        }

        if (m_showAreaStats)
        {
            GUILayout.Space(10);
            m_areaStatistics.OnDebugGUI("Area", m_showCharacterStats);
        }

        if (m_showCombatStats)
        {
            GUILayout.Space(10);
            m_combatStatistics.OnDebugGUI("Combat", m_showCharacterStats);
        }

        if (m_showProgressStats)
        {
            GUILayout.Space(10);
            m_gameProgress.OnDebugGUI();
        }
    }

    /// <summary>
    /// Starts a new area tally for the level just loaded, then reports the level ID to
    /// GameEventsManager.
    /// </summary>
    public override void LevelLoaded()
    {
        base.LevelLoaded();

        // Replacing the object also resets its start time, so the area's TotalGameTime counts from
        // this load.
        m_areaStatistics = new MainStatistics();

        GameManager.GameEventsManager.LevelLoaded(GameManager.LevelManager.CurrentLevelID);
    }

    /// <summary>
    /// Called at the start of a battle. It hooks into the battle event stream and starts a fresh
    /// combat tally.
    /// </summary>
    public void BattleBegun()
    {
        // The handler is added with += on each call; this class contains no matching removal.
        GameManager.BattleManager.battleEventCallback += OnBattleEvent;
        // The start time of this new object is what BattleEnded later reads as the battle's
        // duration.
        m_combatStatistics = new MainStatistics();
    }

    /// <summary>
    /// Every battle event first goes to all three scopes, which record per-character action,
    /// ability, steal, kill and damage counts. Hits are then also handled here for the scope-wide
    /// totals.
    /// </summary>
    private void OnBattleEvent(BattleEvent battleEvent)
    {
        m_globalStatistics.OnBattleEvent(battleEvent);
        m_combatStatistics.OnBattleEvent(battleEvent);
        m_areaStatistics.OnBattleEvent(battleEvent);

        // Only hit events carry an AbilityResult; other event types stop after the per-character
        // forwarding.
        if(battleEvent.mainEvent == BattleEvent.MainEvent.Action_Hit)
        {
            ActionHitTarget(battleEvent.result);
        }
    }

    /// <summary>
    /// Turns one hit result into scope-wide counts. Steals are counted only when the character hit
    /// is on the player side. A kill on the player side counts as a player death, and any other
    /// kill counts as an enemy death. Damage is counted only when the hit character is on the
    /// player side.
    /// </summary>
    private void ActionHitTarget(AbilityResult result)
    {
        // Results that involve no steal have no stealData, so both steal checks sit inside this
        // null test.
        if (result.stealData != null)
        {
            if (result.stealData.currency > 0)
            {
                // Currency is counted only when taken from a player-side character.
                if (result.hitCharacter.Side == BattleSide.Player)
                {
                    MoneyStolen(result.stealData.currency);
                }
            }
            // The number of item stacks can differ from the number of items, so the quantities are
            // summed. For example, stacks of 2 and 3 give 5 items stolen, not 2.
            if (result.stealData.m_items.m_items.Count > 0)
            {
                int totalItemsStolen = 0;

                for(int i=0; i < result.stealData.m_items.m_items.Count; i++)
                {
                    totalItemsStolen += result.stealData.m_items.m_items[i].Quantity;
                }

                if (result.hitCharacter.Side == BattleSide.Player)
                {
                    ItemsStolen(totalItemsStolen);
                }            
            }

        }

        // A killed player-side character raises PlayerDeath. Anything else goes to the
        // GameCharacter overload of EnemyDeath, which also checks for ghosts.
        if (result.IsKilled())
        {
            if (result.hitCharacter.Side == BattleSide.Player)
            {
                PlayerDeath();
            }
            else
            {
                EnemyDeath(result.hitCharacter);
            }
        }

        if(result.IsMode(AbilityResult.Mode.Damage))
        {
            if (result.hitCharacter.Side == BattleSide.Player)
            {
                // The result value is taken as an absolute magnitude. For example, a value of -35
                // records 35 damage.
                DamageDealt(Mathf.Abs(result.value));
            }
        }
    }

    /// <summary>
    /// Adds the passed amount to all three scopes, which ignore values of zero or below. It then
    /// reports the amount with the updated global money total.
    /// </summary>
    private void OnMoneyAdded(int currentCurrency)
    {
        m_globalStatistics.OnMoneyAdded(currentCurrency);
        m_combatStatistics.OnMoneyAdded(currentCurrency);
        m_areaStatistics.OnMoneyAdded(currentCurrency);

        // Runs after the scopes are updated, so TotalMoney already includes this amount.
        GameManager.GameEventsManager.MoneyAdded(currentCurrency, m_globalStatistics.TotalMoney);
    }

    /// <summary>
    /// The item type and ID are passed on, but MainStatistics only uses quantity, clamped to be
    /// non-negative.
    /// </summary>
    private void OnItemsAdded(InventoryManager.ItemType type, int itemID, int quantity)
    {
        m_globalStatistics.OnItemsAdded(type, itemID, quantity);
        m_combatStatistics.OnItemsAdded(type, itemID, quantity);
        m_areaStatistics.OnItemsAdded(type, itemID, quantity);

        GameManager.GameEventsManager.ItemsAdded(quantity, m_globalStatistics.TotalItems);
    }

    /// <summary>
    /// Totals are updated before the event and the achievement check, so both see the new lifetime
    /// XP.
    /// </summary>
    public void XPAwarded(int amount)
    {
        m_globalStatistics.XPAwarded(amount);
        m_combatStatistics.XPAwarded(amount);
        m_areaStatistics.XPAwarded(amount);

        GameManager.GameEventsManager.XPAwarded(amount, m_globalStatistics.TotalXP);
        GameManager.AchievementsManager.UpdateAchievement_18();
    }

    public void FPAwarded(int amount)
    {
        m_globalStatistics.FPAwarded(amount);
        m_combatStatistics.FPAwarded(amount);
        m_areaStatistics.FPAwarded(amount);

        GameManager.GameEventsManager.FPAwarded(amount, m_globalStatistics.TotalFP);
        GameManager.AchievementsManager.UpdateAchievement_19();
    }

    /// <summary>
    /// Victory, Defeat and Flee share one shape: count the outcome in each scope, add the battle's
    /// duration through BattleEnded, then report the new global count.
    /// </summary>
    public void Victory()
    {
        m_globalStatistics.Victory();
        m_combatStatistics.Victory();
        m_areaStatistics.Victory();
        // Runs after the outcome is counted but before the event, so combat time is already
        // included by the time listeners react.
        BattleEnded();

        GameManager.GameEventsManager.BattleVictory(m_globalStatistics.TotalVictories);
    }

    public void Defeat()
    {
        m_globalStatistics.Defeat();
        m_combatStatistics.Defeat();
        m_areaStatistics.Defeat();
        BattleEnded();

        GameManager.GameEventsManager.BattleDefeat(m_globalStatistics.TotalDefeats);
    }

    public void Flee()
    {
        m_globalStatistics.Flee();
        m_combatStatistics.Flee();
        m_areaStatistics.Flee();
        BattleEnded();

        GameManager.GameEventsManager.BattleFlee(m_globalStatistics.TotalFlees);
    }

    /// <summary>
    /// The combat tally's TotalGameTime is the unscaled time since it was created in BattleBegun.
    /// For example, created at 100.0 s and ended at 145.5 s, this adds 45.5 s of combat time to
    /// every scope, including the combat tally itself.
    /// </summary>
    private void BattleEnded()
    {
        // If BattleBegun was not called for this battle, the duration runs from when the combat
        // tally was last created, which could be the load.
        CombatTime(m_combatStatistics.TotalGameTime);
    }

    public void DamageDealt(int amount)
    {
        m_globalStatistics.DamageDealt(amount);
        m_combatStatistics.DamageDealt(amount);
        m_areaStatistics.DamageDealt(amount);

        GameManager.GameEventsManager.DamageDealt(amount, m_globalStatistics.TotalDamageDealt);
    }

    /// <summary>
    /// Unlike the integer counters, combat time is added without clamping, so a negative amount
    /// would reduce the totals.
    /// </summary>
    public void CombatTime(float amount)
    {
        m_globalStatistics.CombatTime(amount);
        m_combatStatistics.CombatTime(amount);
        m_areaStatistics.CombatTime(amount);

        GameManager.GameEventsManager.CombatTime(amount, m_globalStatistics.TotalCombatTime);
    }

    /// <summary>
    /// Progress only moves forward; see ReportGameStatesProgress.
    /// </summary>
    public void GameStatesProgress(float progress)
    {
        m_gameProgress.ReportGameStatesProgress(progress);
    }

    public void PlayerDeath()
    {
        m_globalStatistics.PlayerDeath();
        m_combatStatistics.PlayerDeath();
        m_areaStatistics.PlayerDeath();

        GameManager.GameEventsManager.PlayerDeath(m_globalStatistics.TotalDeaths);
    }

    /// <summary>
    /// A null character is ignored. Otherwise the kill is counted through the BaseCharacter
    /// overload, and a ghost also raises the ghost counter, so one ghost kill increments both kills
    /// and ghosts defeated.
    /// </summary>
    public void EnemyDeath(GameCharacter character)
    {
        if(character != null)
        {
            EnemyDeath(character.character);

            if (character.IsGhost)
            {
                DefeatedGhost();
            }
        }
    }

    /// <summary>
    /// Counts a kill in every scope and passes the character's ID to the progress record, which
    /// tracks unique enemies.
    /// </summary>
    public void EnemyDeath(BaseCharacter character)
    {
        if (character != null)
        {
            m_globalStatistics.EnemyDeath();
            m_combatStatistics.EnemyDeath();
            m_areaStatistics.EnemyDeath();

            GameManager.GameEventsManager.EnemyKilled(m_globalStatistics.TotalKills);

            m_gameProgress.DefeatedEnemy(character.ID);
        }
    }

    public void DefeatedGhost()
    {
        m_globalStatistics.GhostDefeated();
        m_combatStatistics.GhostDefeated();
        m_areaStatistics.GhostDefeated();

        // The event receives both the lifetime ghost count and the total number of ghosts known to
        // GhostManager.
        GameManager.GameEventsManager.GhostsDefeated(m_globalStatistics.TotalGhostsDefeated, GameManager.GhostManager.TotalGhosts);
    }

    public void MoneyStolen(int amount)
    {
        m_globalStatistics.MoneyStolen(amount);
        m_combatStatistics.MoneyStolen(amount);
        m_areaStatistics.MoneyStolen(amount);

        GameManager.GameEventsManager.MoneyStolen(amount, m_globalStatistics.TotalMoneyStolen);
    }

    public void ItemsStolen(int quantity)
    {
        m_globalStatistics.ItemsStolen(quantity);
        m_combatStatistics.ItemsStolen(quantity);
        m_areaStatistics.ItemsStolen(quantity);

        GameManager.GameEventsManager.ItemsStolen(quantity, m_globalStatistics.TotalItemsStolen);
    }

    /// <summary>
    /// Fruits and chests are counted in global and area scope only; the combat tally is not
    /// touched.
    /// </summary>
    public void FruitsHarvested(int count)
    {
        m_globalStatistics.FruitsHarvested(count);
        m_areaStatistics.FruitsHarvested(count);

        GameManager.GameEventsManager.FruitsHarvested(count, m_globalStatistics.TotalFruitsHarvested);
    }

    /// <summary>
    /// Opening a chest adds one to the global and area totals, then reports the new global count.
    /// </summary>
    public void ChestOpened()
    {
        m_globalStatistics.ChestOpened();
        m_areaStatistics.ChestOpened();

        GameManager.GameEventsManager.ChestOpened(m_globalStatistics.TotalChestsOpened);
    }

    /// <summary>
    /// These progress methods record an ID once; repeats are ignored inside ProgressStatistics.
    /// </summary>
    public void PlantFullyLevelled(int plantID)
    {
        m_gameProgress.PlantFullyLevelled(plantID);
    }

    public void PlantPlanted(int id)
    {
        m_gameProgress.PlantPlanted(id);
    }

    public void TreasureCompleted(int id)
    {
        m_gameProgress.TrasureMapCompleted(id);
    }

    /// <summary>
    /// Only runes and weapons are tracked: runes as crafted talents, weapons as crafted weapons.
    /// Any other item type is ignored.
    /// </summary>
    public void CraftedItem(GameItem item)
    {
        if(item.type == InventoryManager.ItemType.Rune)
        {
            m_gameProgress.CraftedTalent(item.id);
        }else if(item.type == InventoryManager.ItemType.Weapon)
        {
            m_gameProgress.CraftedWeapon(item.id);
        }
    }

    /// <summary>
    /// A set of counters for one scope (global, area or combat), plus per-character statistics
    /// created on demand. The integer counters never decrease, because negative inputs are clamped
    /// to zero.
    /// </summary>
    public class MainStatistics
    {
        private int     m_totalItems            = 0;
        private int     m_totalMoney            = 0;
        private int     m_totalItemsStolen      = 0;
        private int     m_totalMoneyStolen      = 0;
        private int     m_totalXP               = 0;
        private int     m_totalFP               = 0;
        private int     m_totalVictories        = 0;
        private int     m_totalDefeats          = 0;
        private int     m_totalDeaths           = 0;
        private int     m_totalKills            = 0;
        private int     m_totalFlees            = 0;
        private int     m_totalDamageDealt      = 0;
        private float   m_totalCombatTime       = 0;
        private int     m_totalChestsOpened     = 0;
        private int     m_totalFruitsHarvests   = 0;
        private int     m_totalGhostsDefeated   = 0;
        /// <summary>
        /// The unscaled time when this object was built; TotalGameTime adds the time elapsed since
        /// then to the saved total.
        /// </summary>
        private float   m_startGameTime         = 0;
        /// <summary>
        /// The game time restored from a save; it stays zero for a fresh object.
        /// </summary>
        private float   m_totalGameTime         = 0;
        /// <summary>
        /// One entry per distinct character, found through IsCharacter and appended when first
        /// seen.
        /// </summary>
        private List<CharacterStatistics> m_characterStatistics = null;

        public int   TotalItems             { get { return m_totalItems; }}
        public int   TotalMoney             { get { return m_totalMoney; } }
        public int   TotalItemsStolen       { get { return m_totalItemsStolen; } }
        public int   TotalMoneyStolen       { get { return m_totalMoneyStolen; } }
        public int   TotalXP                { get { return m_totalXP; } }
        public int   TotalFP                { get { return m_totalFP; } }
        public int   TotalVictories         { get { return m_totalVictories; } }
        public int   TotalDefeats           { get { return m_totalDefeats; } }
        public int   TotalDeaths            { get { return m_totalDeaths; } }
        public int   TotalKills             { get { return m_totalKills; } }
        public int   TotalFlees             { get { return m_totalFlees; } }
        public int   TotalDamageDealt       { get { return m_totalDamageDealt; } }
        public float TotalCombatTime        { get { return m_totalCombatTime; }}
        public int   TotalChestsOpened      { get { return m_totalChestsOpened; }}
        public int   TotalFruitsHarvested   { get { return m_totalFruitsHarvests; }}
        public int   TotalGhostsDefeated    { get { return m_totalGhostsDefeated; }}
        /// <summary>
        /// Uses unscaled time, so pauses or slow motion done through timeScale still count. For
        /// example, with 3600 saved and construction at 10 s, reading at 70 s gives 3660.
        /// </summary>
        public float TotalGameTime          { get { return m_totalGameTime + (Time.unscaledTime - m_startGameTime); } }
        public List<CharacterStatistics> CharacterStatistics { get { return m_characterStatistics; } }

        /// <summary>
        /// A fresh tally: every counter is zero and the clock starts now.
        /// </summary>
        public MainStatistics()
        {
            m_startGameTime         = Time.unscaledTime;
            m_characterStatistics   = new List<CharacterStatistics>();
        }

        /// <summary>
        /// Restores all counters from the save and rebuilds each character entry. The clock is
        /// restarted, so time while the game was not running is not added.
        /// </summary>
        public MainStatistics(MainStatisticsSave save)
        {
            // Basic values
            m_totalItemsStolen      = save.TotalItemsStolen;
            m_totalMoneyStolen      = save.TotalMoneyStolen;
            m_totalItems            = save.TotalItems;
            m_totalMoney            = save.TotalMoney;
            m_totalXP               = save.TotalXP;
            m_totalFP               = save.TotalFP;
            m_totalVictories        = save.TotalVictories;
            m_totalDefeats          = save.TotalDefeats;
            m_totalFlees            = save.TotalFlees;
            m_totalDeaths           = save.TotalDeaths;
            m_totalKills            = save.TotalKills;
            m_totalDamageDealt      = save.TotalDamageDealt;
            // TotalGameTime is stored here and extended from the restart point set at the end of
            // this constructor.
            m_totalGameTime         = save.TotalGameTime;
            m_totalCombatTime       = save.TotalCombatTime;
            m_totalFruitsHarvests   = save.TotalFruitsHarvested;
            m_totalChestsOpened     = save.TotalChestsOpened;
            m_totalGhostsDefeated   = save.TotalGhostsDefeated;

            m_characterStatistics   = new List<CharacterStatistics>();
            // save.CharacterStatistics must be a non-null array; an empty array simply gives no
            // entries.
            for(int i = 0; i < save.CharacterStatistics.Length; i++)
            {
                m_characterStatistics.Add(new CharacterStatistics(save.CharacterStatistics[i]));
            }

            m_startGameTime         = Time.unscaledTime;
        }

        // Battle Events
        public void OnBattleEvent(BattleEvent battleEvent)
        {
            // Action_Performed counts the acting character's action kind, and also its ability
            // when the action is an ability. Action_Hit records per-character steal, kill and
            // damage data.
            if(battleEvent.mainEvent == BattleEvent.MainEvent.Action_Performed)
            {
                // GetCharacterStat creates the entry on first sight, so characterStat is non-null
                // whenever the acting character is non-null.
                CharacterStatistics characterStat = GetCharacterStat(battleEvent.character.gameCharacter);

                characterStat.ActionPerformed(battleEvent.actionEvent);

                if (battleEvent.actionEvent == BattleEvent.ActionEvent.Ability)
                {
                    characterStat.AbilityPerformed(battleEvent.ability);
                }
            }else if(battleEvent.mainEvent == BattleEvent.MainEvent.Action_Hit)
            {
                ActionHitTarget(battleEvent.result);
            }
        }

        // Apply action to combat
        private void ActionHitTarget(AbilityResult result)
        {
            // Target stats
            CharacterStatistics hitStat = GetCharacterStat(result.hitCharacter);

            // Source stats
            CharacterStatistics sourceStat = GetCharacterStat(result.source);

            // Steal
            if (sourceStat != null)
            {
                // Stolen goods are credited to the source character; unlike the scope-wide
                // counters in the manager, this does not depend on which side was hit.
                if (result.stealData != null)
                {
                    if (result.stealData.currency > 0)
                    {
                        sourceStat.StoleMoney(result.stealData.currency);
                    }

                    // The quantity summing matches StatisticsManager.ActionHitTarget, so
                    // per-character and scope-wide item counts agree for the same hit.
                    if (result.stealData.m_items.m_items.Count > 0)
                    {
                        int totalItemsStolen = 0;

                        for (int i = 0; i < result.stealData.m_items.m_items.Count; i++)
                        {
                            totalItemsStolen += result.stealData.m_items.m_items[i].Quantity;
                        }

                        sourceStat.StoleItems(totalItemsStolen);
                    }
                }
            }

            // Killed in combat
            if (result.IsKilled())
            {
                // Death
                if (hitStat != null)
                {
                    // A killed character gets a death on its own entry; this is separate from the
                    // scope-wide death and kill counters.
                    hitStat.Died();
                }

                // Kill
                if (sourceStat != null)
                {
                    // The source's relationship to the target is a bitmask; a set Ally bit makes
                    // this a friendly kill, and any other relationship counts as an enemy kill.
                    if (BitmaskHelper.IsSet(result.source.GetRelationship(result.hitCharacter), GameCharacter.CharacterType.Ally))
                    {
                        sourceStat.AllyKilled();
                    }
                    else
                    {
                        sourceStat.EnemyKilled();
                    }
                }
            }

            // Damage
            if (sourceStat != null)
            {
                // Damage uses the same Ally-bit test to split friendly from enemy damage, taking
                // the absolute value of the result.
                if (result.IsMode(AbilityResult.Mode.Damage))
                {
                    if (BitmaskHelper.IsSet(result.source.GetRelationship(result.hitCharacter), GameCharacter.CharacterType.Ally))
                    {
                        sourceStat.DamageDealtAlly(Mathf.Abs(result.value));
                    }
                    else
                    {
                        sourceStat.DamageDealtEnemy(Mathf.Abs(result.value));
                    }
                }
            }
        }

        public void OnMoneyAdded(int currentCurrency)
        {
            // ClampPositive keeps the total from shrinking: a value of -20 adds 0, and 15 adds 15.
            m_totalMoney += ClampPositive(currentCurrency);
        }

        public void OnItemsAdded(InventoryManager.ItemType type, int itemID, int quantity)
        {
            m_totalItems += ClampPositive(quantity);
        }

        public void XPAwarded(int amount)
        {
            m_totalXP += ClampPositive(amount);
        }

        public void FPAwarded(int amount)
        {
            m_totalFP += ClampPositive(amount);
        }

        public void Victory()
        {
            m_totalVictories++;
        }

        public void Defeat()
        {
            m_totalDefeats++;
        }

        public void Flee()
        {
            m_totalFlees++;
        }

        public void DamageDealt(int amount)
        {
            m_totalDamageDealt += ClampPositive(amount);
        }

        /// <summary>
        /// No clamping here, unlike the integer counters.
        /// </summary>
        public void CombatTime(float amount)
        {
            m_totalCombatTime += amount;
        }

        public void PlayerDeath()
        {
            m_totalDeaths++;
        }

        public void EnemyDeath()
        {
            m_totalKills++;
        }

        public void GhostDefeated()
        {
            m_totalGhostsDefeated++;
        }

        public void FruitsHarvested(int count)
        {
            // Same effect as ClampPositive; a count of zero or below is ignored.
            if(count > 0)
            {
                m_totalFruitsHarvests += count;
            }
        }

        public void ChestOpened()
        {
            m_totalChestsOpened++;
        }

        public void MoneyStolen(int amount)
        {
            m_totalMoneyStolen += ClampPositive(amount);
        }

        public void ItemsStolen(int quantity)
        {
            m_totalItemsStolen += ClampPositive(quantity);
        }

        /// <summary>
        /// Returns the value when it is above zero and 0 otherwise, so the totals built from it
        /// never decrease.
        /// </summary>
        private int ClampPositive(int value)
        {
            if(value > 0)
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Returns null only for a null character. Otherwise it returns the existing entry or
        /// appends a new one, so a single hit can add entries for both the target and the source.
        /// </summary>
        private CharacterStatistics GetCharacterStat(GameCharacter character)
        {
            if(character != null)
            {
                // A linear search through the list, which grows by one entry for each distinct
                // character seen in this scope.
                for (int i = 0; i < m_characterStatistics.Count; i++)
                {
                    if (m_characterStatistics[i].IsCharacter(character))
                    {
                        return m_characterStatistics[i];
                    }
                }

                // Generate if it doesn't exist
                CharacterStatistics newStat = new CharacterStatistics(character);
                m_characterStatistics.Add(newStat);

                return newStat;
            }else
            {
                return null;
            }
            
        }

        // Debug
        public void OnDebugGUI(string title, bool showCharacterStats)
        {
            // Chests, fruits and ghosts are not listed here; ProgressStatistics.OnDebugGUI shows
            // them from the global scope.
            GUILayout.Label(title, new GUILayoutOption[] { });

            GUILayout.Label(string.Format("{0}: {1}", "Items", m_totalItems), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Money", m_totalMoney), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Items Stolen", m_totalItemsStolen), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Money Stolen", m_totalMoneyStolen), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "XP", m_totalXP), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "FP", m_totalFP), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Victories", m_totalVictories), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Defeates", m_totalDefeats), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Deaths", m_totalDeaths), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Kills", m_totalKills), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Flees", m_totalFlees), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Damage Dealt", m_totalDamageDealt), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Combat Time", m_totalCombatTime), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Game Time", TotalGameTime), new GUILayoutOption[] { });

            // Per-character entries are listed only when the manager's character-stats toggle is
            // on.
            if (showCharacterStats)
            {
                GUILayout.Space(10);

                GUILayout.Label("Character Statistics", new GUILayoutOption[] { });

                for (int c = 0; c < m_characterStatistics.Count; c++)
                {
                    m_characterStatistics[c].OnDebugGUI();
                    GUILayout.Space(5);
                }
            }
        }
    }

    /// <summary>
    /// Records unique IDs for enemies, crafted talents and weapons, plants and treasure maps, along
    /// with the best tournament ranks and the highest game progress. Each list is checked with
    /// Contains before an add, so an ID appears at most once and its achievement update fires only
    /// the first time.
    /// </summary>
    public class ProgressStatistics
    {
        /// <summary>
        /// The highest progress value reported so far; it never decreases.
        /// </summary>
        private float           m_progress                      = 0;
        /// <summary>
        /// Not saved; it is rebuilt from the enemy list when loading, and DefeatedEnemy adds to it
        /// afterwards.
        /// </summary>
        private int             m_achievementsEnemiesDefeated   = 0;
        private List<int>       m_enemiesDefeated               = new List<int>();
        private List<int>       m_talentsCrafted                = new List<int>();
        private List<int>       m_plantsLevelled                = new List<int>();
        private List<int>       m_plantsPlanted                 = new List<int>();
        private List<int>       m_treasureMapsCompleted         = new List<int>();
        private List<int>       m_weaponsCrafted                = new List<int>();
        /// <summary>
        /// Ranks are compared with &gt;, so they can only improve; a fresh object starts at the
        /// enum's default value.
        /// </summary>
        private TournamentManager.Ranking    m_zaberRanking;
        private TournamentManager.Ranking    m_suviaRanking;

        public float            Progress            { get { return m_progress; }}
        public List<int>        EnemiesDefeated     { get { return m_enemiesDefeated;  }}
        public List<int>        TalentsCrafted      { get { return m_talentsCrafted; } }
        public List<int>        PlantsLevelled      { get { return m_plantsLevelled; } }
        public List<int>        PlantsPlanted       { get { return m_plantsPlanted; } }
        public List<int>        TreasureMapsCompleted { get { return m_treasureMapsCompleted; } }
        public List<int>        WeaponsCrafted      { get { return m_weaponsCrafted; } }
        public TournamentManager.Ranking ZaberRanking { get { return m_zaberRanking; } }
        public TournamentManager.Ranking SuviaRanking { get { return m_suviaRanking; } }

        /// <summary>
        /// Relies on the field initializers, so every list starts empty and the rankings take the
        /// enum default.
        /// </summary>
        public ProgressStatistics()
        {
        }

        /// <summary>
        /// EnemiesDefeated, TalentsCrafted and PlantsLevelled must be non-null arrays.
        /// PlantsPlanted, TreasuresCompleted and WeaponsCrafted may be null and then give empty
        /// lists.
        /// </summary>
        public ProgressStatistics(ProgressStatisticsSave save)
        {
            m_progress = save.Progress;

            // Elements are copied into new lists, so later additions do not write into the save's
            // arrays.
            m_enemiesDefeated = new List<int>();
            for (int i = 0; i < save.EnemiesDefeated.Length; i++)
            {
                m_enemiesDefeated.Add(save.EnemiesDefeated[i]);
            }

            m_talentsCrafted = new List<int>();
            for (int i = 0; i < save.TalentsCrafted.Length; i++)
            {
                m_talentsCrafted.Add(save.TalentsCrafted[i]);
            }

            m_plantsLevelled = new List<int>();
            for (int i = 0; i < save.PlantsLevelled.Length; i++)
            {
                m_plantsLevelled.Add(save.PlantsLevelled[i]);
            }

            m_plantsPlanted = new List<int>();
            if(save.PlantsPlanted != null)
            {
                for (int i = 0; i < save.PlantsPlanted.Length; i++)
                {
                    m_plantsPlanted.Add(save.PlantsPlanted[i]);
                }
            }

            m_treasureMapsCompleted = new List<int>();
            if(save.TreasuresCompleted != null)
            {
                for (int i = 0; i < save.TreasuresCompleted.Length; i++)
                {
                    m_treasureMapsCompleted.Add(save.TreasuresCompleted[i]);
                }
            }

            m_weaponsCrafted = new List<int>();
            if(save.WeaponsCrafted != null)
            {
                for (int i = 0; i < save.WeaponsCrafted.Length; i++)
                {
                    m_weaponsCrafted.Add(save.WeaponsCrafted[i]);
                }
            }
            m_zaberRanking = save.ZaberRanking;
            m_suviaRanking = save.SuviaRanking;

            // Must run after the enemy list is filled, since it counts over that list; the counter
            // starts at zero here.
            UpdateAchivementsEnemies();
        }

        /// <summary>
        /// Stores and reports progress only when it rises. For example, with 0.4 stored, 0.3 and
        /// 0.4 change nothing, while 0.55 is stored and raises the GameProgress event.
        /// </summary>
        public void ReportGameStatesProgress(float progress)
        {
            // A lower value falls into this empty branch and is ignored.
            if(progress < m_progress)
            {
            }else if(progress > m_progress)
            {
                m_progress = progress;
                GameManager.GameEventsManager.GameProgress(progress);
            }
        }

        /// <summary>
        /// Draws the progress section of the debug window.
        /// </summary>
        public void OnDebugGUI()
        {
            GUILayout.Label(string.Format("{0}: {1}", "Game Progress", Progress), new GUILayoutOption[] { });

            // These rows read the global scope through the GameManager's StatisticsManager, so
            // that instance must be loaded.
            GUILayout.Label(string.Format("{0}: {1}", "Chests Opened", GameManager.StatisticsManager.GlobalStats.TotalChestsOpened), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Fruits Harvested", GameManager.StatisticsManager.GlobalStats.TotalFruitsHarvested), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Enemies Defeated", GameManager.StatisticsManager.GlobalStats.TotalKills), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Ghosts Defeated", GameManager.StatisticsManager.GlobalStats.TotalGhostsDefeated), new GUILayoutOption[] { });

            // Shows unique counts against the size of the related achievement lists in
            // AchievementSettings.
            GUILayout.Label(string.Format("{0}: {1} / {2}", "Unique Talents Crafted", TalentsCrafted.Count, DatabaseLoader.AchievementSettings.m_craftablePerks.Count), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Unique Enemies Defeated", EnemiesDefeated.Count), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1} / {2}", "Achievements Enemies Defeated", m_achievementsEnemiesDefeated, DatabaseLoader.AchievementSettings.m_enemies.Count), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1} / {2}", "Unique Plants Levelled", PlantsLevelled.Count, DatabaseLoader.AchievementSettings.m_plants.Count), new GUILayoutOption[] { });

            GUILayout.Label(string.Format("{0}: {1}", "Zaber Rank", ZaberRanking), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Suvia Rank", SuviaRanking), new GUILayoutOption[] { });
        }

        /// <summary>
        /// Works only the first time an ID is seen. An ID with a bestiary entry raises the
        /// achievement enemy count and may flag the enemy as new; a boss ID is flagged as new
        /// directly. In either case the ID is recorded and achievement 12 is updated.
        /// </summary>
        public void DefeatedEnemy(int ID)
        {
            if (!m_enemiesDefeated.Contains(ID))
            {
                // A bestiary entry groups several enemy IDs under one main ID, which is what gets
                // flagged as new.
                AchievementSettings.BestiaryEntry bestiaryEntry = DatabaseLoader.AchievementSettings.m_enemies.GetEntryWithID(ID);
                if(bestiaryEntry != null)
                {
                    // Counted once per new ID that has an entry, so two different IDs in one entry
                    // add 2.
                    m_achievementsEnemiesDefeated++;

                    // Despite its name, this flag is set when some ID of the same entry was
                    // already defeated, and then the new-entry flag is skipped. For example, if
                    // entry {7, 8} already has 7 recorded, defeating 8 does not mark the entry as
                    // new again.
                    bool addNewEntry = false;
                    for (int b = 0; b < bestiaryEntry.Count; b++)
                    {
                        if (m_enemiesDefeated.Contains(bestiaryEntry[b]))
                        {
                            addNewEntry = true;
                            break;
                        }
                    }

                    if (!addNewEntry)
                    {
                        GameManager.NewEntryManager.SetEnemyNew(bestiaryEntry.GetMainID());
                    }
                }
                else if(DatabaseLoader.AchievementSettings.m_bosses.Contains(ID))
                {
                    GameManager.NewEntryManager.SetEnemyNew(ID);
                }

                // The ID is added after the entry check, so the check above does not find the
                // current ID.
                m_enemiesDefeated.Add(ID);
                GameManager.AchievementsManager.UpdateAchievement_12();
            }
        }

        /// <summary>
        /// Counts recorded IDs that appear in the achievement enemy list, adding to the current
        /// counter value.
        /// </summary>
        private void UpdateAchivementsEnemies()
        {
            for (int i = 0; i < m_enemiesDefeated.Count; i++)
            {
                if (DatabaseLoader.AchievementSettings.m_enemies.Contains(m_enemiesDefeated[i]))
                {
                    m_achievementsEnemiesDefeated++;
                }
            }
        }

        /// <summary>
        /// Plants, planting, treasure maps and crafted items follow the same pattern: record a new
        /// ID, then update the matching achievement; a repeated ID does nothing.
        /// </summary>
        public void PlantFullyLevelled(int plantID)
        {
            if (!m_plantsLevelled.Contains(plantID))
            {
                m_plantsLevelled.Add(plantID);
                GameManager.AchievementsManager.UpdateAchievement_15();
            }
        }

        public void PlantPlanted(int plantID)
        {
            if (!m_plantsPlanted.Contains(plantID))
            {
                m_plantsPlanted.Add(plantID);
                GameManager.AchievementsManager.UpdateAchievement_26();
            }
        }

        public void TrasureMapCompleted(int treasureMapID)
        {
            if (!m_treasureMapsCompleted.Contains(treasureMapID))
            {
                m_treasureMapsCompleted.Add(treasureMapID);
                GameManager.AchievementsManager.UpdateAchievement_29();
            }
        }

        public void CraftedTalent(int talentID)
        {
            if (!m_talentsCrafted.Contains(talentID))
            {
                m_talentsCrafted.Add(talentID);
                GameManager.AchievementsManager.UpdateAchievement_17();
            }
        }

        public void CraftedWeapon(int weaponID)
        {
            if(!m_weaponsCrafted.Contains(weaponID))
            {
                m_weaponsCrafted.Add(weaponID);
                GameManager.AchievementsManager.UpdateAchievement_30();
            }
        }

        /// <summary>
        /// Keeps only the best rank reached for each tournament and updates achievement 23 when a
        /// rank improves; tournaments not listed in the switch are ignored.
        /// </summary>
        public void SetTournamentRanking(TournamentManager.Tournament tournament, TournamentManager.Ranking ranking)
        {
            switch (tournament)
            {
                case TournamentManager.Tournament.Zaber:
                    // Enum ordering decides what counts as better, so a greater underlying value
                    // is a better rank.
                    if (ranking > m_zaberRanking)
                    {
                        m_zaberRanking = ranking;
                        GameManager.AchievementsManager.UpdateAchievement_23();
                    }
                    break;
                case TournamentManager.Tournament.Suvia:
                    if (ranking > m_suviaRanking)
                    {
                        m_suviaRanking = ranking;
                        GameManager.AchievementsManager.UpdateAchievement_23();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Per-character battle counters inside one MainStatistics scope, keyed by the character's ID,
    /// with per-ability and per-action use counts created on demand.
    /// </summary>
    public class CharacterStatistics
    {
        /// <summary>
        /// Holds the ID of the underlying BaseCharacter, not of the GameCharacter wrapper, so all
        /// battle instances of one character share an entry.
        /// </summary>
        private int         m_characterID       = 0;
        private int         m_deaths            = 0;
        private int         m_alliesKilled      = 0;
        private int         m_enemiesKilled     = 0;
        private int         m_alliedDamageDealt = 0;
        private int         m_enemyDamageDealt  = 0;
        private int         m_moneyStolen       = 0;
        private int         m_itemsStolen       = 0;
        private int         m_itemsUsed         = 0;

        /// <summary>
        /// Each list holds at most one entry per ability ID or action kind, because the lookup
        /// methods search before creating.
        /// </summary>
        private List<AbilityStatistics>     m_abilitiesUsed = null;
        private List<ActionStatistics>      m_actionsUsed   = null;

        public int                      ID                  { get { return m_characterID; } }
        /// <summary>
        /// Looked up in the player-character database on every access, so only the ID is stored.
        /// </summary>
        public BaseCharacter            Character           { get { return DatabaseLoader.PlayerCharacters.GetAsset(m_characterID); } }
        public int                      Deaths              { get { return m_deaths; }}
        public int                      AlliesKilled        { get { return m_alliesKilled; }}
        public int                      EnemiesKilled       { get { return m_enemiesKilled; }}
        public int                      AlliedDamageDealt   { get { return m_alliedDamageDealt; }}
        public int                      EnemyDamageDealt    { get { return m_enemyDamageDealt; }}
        public int                      MoneyStolen         { get { return m_moneyStolen;  }}
        public int                      ItemsStolen         { get { return m_itemsStolen; } }
        public int                      ItemsUsed           { get { return m_itemsUsed; }}

        public List<AbilityStatistics>  AbilitiesUsed       { get { return m_abilitiesUsed; }}
        public List<ActionStatistics>   ActionsUsed         { get { return m_actionsUsed; } }

        public CharacterStatistics(GameCharacter character)
        {
            m_characterID   = character.character.ID;
            m_abilitiesUsed = new List<AbilityStatistics>();
            m_actionsUsed   = new List<ActionStatistics>();
        }

        /// <summary>
        /// save.AbilitiesUsed and save.ActionsUsed must be non-null arrays.
        /// </summary>
        public CharacterStatistics(CharacterStatisticsSave save)
        {
            m_characterID = save.ID;
            m_deaths = save.Deaths;
            m_alliesKilled = save.AlliesKilled;
            m_enemiesKilled = save.EnemiesKilled;
            m_alliedDamageDealt = save.AlliedDamageDealt;
            m_enemyDamageDealt = save.EnemyDamageDealt;
            m_moneyStolen = save.MoneyStolen;
            m_itemsStolen = save.ItemsStolen;
            m_itemsUsed = save.ItemsUsed;

            m_abilitiesUsed = new List<AbilityStatistics>();
            for(int i = 0; i < save.AbilitiesUsed.Length; i++)
            {
                m_abilitiesUsed.Add(new AbilityStatistics(save.AbilitiesUsed[i]));
            }

            m_actionsUsed = new List<ActionStatistics>();
            for(int i = 0; i < save.ActionsUsed.Length; i++)
            {
                m_actionsUsed.Add(new ActionStatistics(save.ActionsUsed[i]));
            }
        }

        public bool IsCharacter(GameCharacter character)
        {
            // Matching is delegated to FoMGUID.IsID against the BaseCharacter ID held by the
            // wrapper.
            return FoMGUID.IsID(m_characterID, character.character.ID);
        }

        /// <summary>
        /// Finds or creates the counter for this action kind and adds one use.
        /// </summary>
        public void ActionPerformed(BattleEvent.ActionEvent action)
        {
            ActionStatistics actionStat = GetActionStatistics(action);
            actionStat.Use();
        }

        /// <summary>
        /// Action kinds are compared with ==, unlike ability and character IDs, which go through
        /// FoMGUID.IsID.
        /// </summary>
        private ActionStatistics GetActionStatistics(BattleEvent.ActionEvent action)
        {
            for(int i = 0; i < m_actionsUsed.Count; i++)
            {
                if (m_actionsUsed[i].Action == action)
                {
                    return m_actionsUsed[i];
                }
            }

            // Generate if it doesn't exist
            ActionStatistics newStat = new ActionStatistics(action);
            m_actionsUsed.Add(newStat);

            return newStat;
        }

        /// <summary>
        /// Finds or creates the ability's entry by its ID and adds one use.
        /// </summary>
        public void AbilityPerformed(BaseAbility ability)
        {
            AbilityStatistics abilityStat = GetAbilityStatistics(ability.ID);
            abilityStat.Use();
        }

        private AbilityStatistics GetAbilityStatistics(int id)
        {
            for (int i = 0; i < m_abilitiesUsed.Count; i++)
            {
                if (FoMGUID.IsID(m_abilitiesUsed[i].ID, id))
                {
                    return m_abilitiesUsed[i];
                }
            }

            // Generate if it doesn't exist
            AbilityStatistics newStat = new AbilityStatistics(id);
            m_abilitiesUsed.Add(newStat);

            return newStat;
        }

        /// <summary>
        /// These add the amount as given. The callers in MainStatistics pass positive sums or
        /// absolute values, so the totals do not shrink.
        /// </summary>
        public void StoleMoney(int amount)
        {
            m_moneyStolen += amount;
        }

        public void StoleItems(int amount)
        {
            m_itemsStolen += amount;
        }

        public void Died()
        {
            m_deaths ++;
        }

        public void AllyKilled()
        {
            m_alliesKilled++;
        }

        public void EnemyKilled()
        {
            m_enemiesKilled++;
        }

        public void DamageDealtAlly(int amount)
        {
            m_alliedDamageDealt += amount;
        }

        public void DamageDealtEnemy(int amount)
        {
            m_enemyDamageDealt += amount;
        }

        /// <summary>
        /// Draws this character's counters, then one line per used ability and per action kind.
        /// </summary>
        public void OnDebugGUI()
        {
            GUILayout.Label(string.Format("{0}: {1}", "Name", Character.Name), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Deaths", Deaths), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Allies Killed", AlliesKilled), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Enemies Killed", EnemiesKilled), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Allied Damage Dealt", AlliedDamageDealt), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Enemy Damage Dealt", EnemyDamageDealt), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Money Stolen", MoneyStolen), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Items Stolen", ItemsStolen), new GUILayoutOption[] { });
            GUILayout.Label(string.Format("{0}: {1}", "Items Used", ItemsUsed), new GUILayoutOption[] { });

            GUILayout.Space(20);
            GUILayout.Label("Ability Stats", new GUILayoutOption[] { });
            for(int i = 0; i < m_abilitiesUsed.Count; i++)
            {
                m_abilitiesUsed[i].OnDebugGUI();
            }

            GUILayout.Space(20);
            GUILayout.Label("Action Stats", new GUILayoutOption[] { });
            for (int i = 0; i < m_actionsUsed.Count; i++)
            {
                m_actionsUsed[i].OnDebugGUI();
            }
        }
    }

    /// <summary>
    /// The use count for one ability ID within one character's statistics.
    /// </summary>
    public class AbilityStatistics
    {
        private int     m_abilityID     = 0;
        private int     m_totalUses     = 0;

        public int      ID              { get { return m_abilityID; }}
        public int      TotalUses       { get { return m_totalUses; }}

        public AbilityStatistics(int id)
        {
            m_abilityID = id;
        }

        public AbilityStatistics(AbilityStatisticsSave save)
        {
            m_abilityID = save.ID;
            m_totalUses = save.TotalUses;
        }

        public void Use()
        {
            m_totalUses++;
        }

        /// <summary>
        /// Abilities not found in the database are skipped, so the debug list can show fewer rows
        /// than there are entries.
        /// </summary>
        public void OnDebugGUI()
        {
            BaseAbility ability = DatabaseLoader.Abilities.GetAsset(m_abilityID);

            if(ability != null)
            {
                GUILayout.Label(string.Format("{0}: {1}", ability.Name, TotalUses), new GUILayoutOption[] { });
            }
        }
    }

    /// <summary>
    /// The use count for one kind of battle action within one character's statistics.
    /// </summary>
    public class ActionStatistics
    {
        private BattleEvent.ActionEvent m_action;
        private int                     m_totalUses     = 0;

        public BattleEvent.ActionEvent  Action          { get { return m_action; }}
        public int                      TotalUses       { get { return m_totalUses; }}

        public ActionStatistics(BattleEvent.ActionEvent action)
        {
            m_action = action;
        }

        public ActionStatistics(ActionStatisticsSave save)
        {
            m_action = save.Action;
            m_totalUses = save.TotalUses;
        }

        public void Use()
        {
            m_totalUses++;
        }

        public void OnDebugGUI()
        {
            // The action enum is formatted by its name, followed by its use count.
            GUILayout.Label(string.Format("{0}: {1}", Action, TotalUses), new GUILayoutOption[] { });
        }
    }
}
