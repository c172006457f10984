/*
 * Tracks roaming critters that have noticed the player and turns them into a battle.
 * CritterAlerted adds a critter with its own timer and switches to Active, opening the engage
 * prompt and engage music; each Update in Active advances every timer by frame time times its
 * multiplier, and once any timer passes the global engage time an ambush battle starts.
 * RequestEngage and CritterAttacked start a battle sooner, while CritterGiveUp removing the last
 * critter returns to Deactive. EngageBattle gathers the critters into an EngageSetup for
 * GameManager.InitBattle. Flee pause, temporary disable, game pause and view-range modifiers gate
 * or tune the process.
 */
using System.Collections.Generic;
using UnityEngine;

public class EngageManager : BaseGameManager
{
    /// <summary>
    /// Prompt instance opened lazily by ShowEngangeGUI; its null check there stops a second prompt
    /// from being opened while one exists.
    /// </summary>
    private GUITemplate m_engagePrompt;

    private float m_engageTimer;

    private float m_pauseTimer;

    private float m_pauseTime;

    private bool m_isFleePaused;

    /// <summary>
    /// Set by TempDisable and cleared by ReEnable or Reset; it is read only through IsActive, so it
    /// blocks chasing, sneak attacks and CritterAttacked.
    /// </summary>
    private bool m_isTempDisabled;

    /// <summary>
    /// Database ID of the material effect that FleePause applies to, and EndFleePause removes from,
    /// the player's meshes; Reset sets it to 0, replacing the serialized value.
    /// </summary>
    [SerializeField]
    [DatabaseList("Abilities/Effects/MaterialEffects/", false, false)]
    private int m_pauseEffect;

    /// <summary>
    /// View-range modifiers used by GetModifiedCritterViewRange; -1 for the absolute value means
    /// unset, and none of them apply until a setter has raised m_shouldModifyViewRange.
    /// </summary>
    private float m_critterViewRangeFactor = 1f;

    private float m_critterViewRangeOffset;

    private float m_critterViewRangeAbsolute = -1f;

    private bool m_shouldModifyViewRange;

    /// <summary>
    /// Cap on critters in one battle, read by CanIChase and EngageBattle.
    /// </summary>
    private const int m_maximumEngagedEnemies = 8;

    /// <summary>
    /// Invoked on every SetActive call, so subscribers hear each alert, not only the first one.
    /// </summary>
    public System.Action m_onBeingEngaged;

    private EngageManager.State m_state = EngageManager.State.Deactive;

    private Rect debugWindow = new Rect(200f, 0f, 200f, 400f);

    private List<BaseCritter> alertedCritters = new List<BaseCritter>();

    /// <summary>
    /// Player-proximity set kept free of duplicates by PlayerCloseToCritter and PlayerOutOfRange;
    /// cleared when a battle starts, on level unload and on Reset.
    /// </summary>
    private List<BaseCritter> closeCritters = new List<BaseCritter>();

    /// <summary>
    /// One entry per alerted critter with its own timer; this list drives the engage state, the
    /// prompt and the battle roster.
    /// </summary>
    private List<EngageManager.AlertedCritters> m_alertedCritters = new List<EngageManager.AlertedCritters>();

    public int PauseEffect
    {
        get
        {
            return this.m_pauseEffect;
        }
    }

    /// <summary>
    /// Largest per-critter timer, or 0 when none are alerted, so the prompt follows whichever
    /// critter is closest to triggering.
    /// </summary>
    public float GetHighestTimer()
    {
        float highestTime = 0f;
        for (int i = 0; i < this.m_alertedCritters.Count; i++)
        {
            if (this.m_alertedCritters[i].m_alertedTime > highestTime)
            {
                highestTime = this.m_alertedCritters[i].m_alertedTime;
            }
        }
        return highestTime;
    }

    /// <summary>
    /// Fraction of the engage time used by the leading critter, not clamped: a timer of 1.5 with an
    /// engage time of 3 gives 0.5.
    /// </summary>
    public float GetHighestNormalizedEngageTime()
    {
        return this.GetHighestTimer() / DatabaseLoader.GlobalSettings.battle.m_battleEngageTime;
    }

    public bool ContainsCritter(BaseCritter critter)
    {
        for (int i = 0; i < this.m_alertedCritters.Count; i++)
        {
            if (this.m_alertedCritters[i].m_allertedCritter == critter)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes only the first matching entry; CritterAlerted never adds a critter twice, so there
    /// is no second one to miss.
    /// </summary>
    public void RemoveCritter(BaseCritter critter)
    {
        for (int i = 0; i < this.m_alertedCritters.Count; i++)
        {
            if (this.m_alertedCritters[i].m_allertedCritter == critter)
            {
                this.m_alertedCritters.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Each timer grows by frame time times its own multiplier: with delta 0.02 and multiplier 1.5
    /// it gains 0.03, and a multiplier of 0 freezes it.
    /// </summary>
    public void UpdateAlertedCrittersTimers(float delta)
    {
        for (int i = 0; i < this.m_alertedCritters.Count; i++)
        {
            this.m_alertedCritters[i].m_alertedTime += delta * this.m_alertedCritters[i].m_alertedTimeMod;
        }
    }

    /// <summary>
    /// Strictly greater than, so a timer exactly equal to the limit has not yet expired.
    /// </summary>
    public bool HaveAnyTimersExpired(float Time)
    {
        for (int i = 0; i < this.m_alertedCritters.Count; i++)
        {
            if (this.m_alertedCritters[i].m_alertedTime > Time)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Changes the rate of an already alerted critter; for a critter not in the list nothing
    /// happens, and new entries always start at 1.
    /// </summary>
    public void SetTimeMultilper(BaseCritter critter, float TimeMod)
    {
        for (int i = 0; i < this.m_alertedCritters.Count; i++)
        {
            if (this.m_alertedCritters[i].m_allertedCritter == critter)
            {
                this.m_alertedCritters[i].m_alertedTimeMod = TimeMod;
            }
        }
    }

    /// <summary>
    /// A sneak attack needs at least one alerted critter as well as an active manager.
    /// </summary>
    public bool CanEngage
    {
        get
        {
            return this.m_alertedCritters.Count > 0 && this.CanChase;
        }
    }

    public bool CanChase
    {
        get
        {
            return this.IsActive;
        }
    }

    /// <summary>
    /// With 8 critters already alerted this refuses a ninth chaser.
    /// </summary>
    public bool CanIChase(BaseCritter critter)
    {
        return this.CanChase && this.m_alertedCritters.Count < m_maximumEngagedEnemies;
    }

    public bool IsActive
    {
        get
        {
            // Any one of flee pause, a disabled component (as during a game pause), a running
            // battle or TempDisable makes the manager inactive.
            return !this.m_isFleePaused && this.enabled && !GameManager.BattleManager.IsBattleActive() && !this.m_isTempDisabled;
        }
    }

    public float CritterViewRangeFactor
    {
        get
        {
            return this.m_critterViewRangeFactor;
        }
        set
        {
            // Every view-range setter also turns modification on; only
            // ResetCritterViewRangeModification or Reset turns it off again.
            this.m_shouldModifyViewRange = true;
            this.m_critterViewRangeFactor = value;
        }
    }

    public float CritterViewRangeOffset
    {
        get
        {
            return this.m_critterViewRangeOffset;
        }
        set
        {
            this.m_shouldModifyViewRange = true;
            this.m_critterViewRangeOffset = value;
        }
    }

    public float CritterViewRangeAbsolute
    {
        get
        {
            return this.m_critterViewRangeAbsolute;
        }
        set
        {
            this.m_shouldModifyViewRange = true;
            this.m_critterViewRangeAbsolute = value;
        }
    }

    public override void PreInit()
    {
        base.PreInit();
        // Sets the inherited pause level to Soft after the base initialisation has run.
        this.m_pauseLevel = PauseManager.PauseLevel.Soft;
    }

    public override void InitStart()
    {
        base.InitStart();
        // Starts Deactive, with the engage prompt and its Cancel binding closed.
        this.SetInactive();
    }

    private void Update()
    {
        // Flee pause freezes everything, including the critter timers, until EndFleePause or
        // FleePause with false.
        if (this.m_isFleePaused)
        {
            return;
        }
        switch (this.m_state)
        {
            case EngageManager.State.Active:
                this.UpdateActiveState();
                return;
            case EngageManager.State.Deactive:
                this.UpdateDeactiveState();
                return;
            default:
                return;
        }
    }

    private void UpdateActiveState()
    {
        // Timers advance before the expiry test, so the frame that crosses the engage time starts
        // the ambush at once and skips the prompt update.
        this.UpdateAlertedCrittersTimers(Time.deltaTime);
        if (this.HaveAnyTimersExpired(DatabaseLoader.GlobalSettings.battle.m_battleEngageTime))
        {
            this.EngageBattle(TurnQueueManager.BattleInitialiseContext.Ambushed, null);
            return;
        }
        this.UpdateEngageGUI();
    }

    /// <summary>
    /// Nothing to do while no critter is alerted; leaving this state comes only from
    /// CritterAlerted.
    /// </summary>
    private void UpdateDeactiveState()
    {
    }

    public float GetNormalizedEngageTime()
    {
        if (this.m_state == EngageManager.State.Active && this.alertedCritters.Count > 0)
        {
            return Mathf.Clamp01(this.m_engageTimer / DatabaseLoader.GlobalSettings.battle.m_battleEngageTime);
        }
        return 0f;
    }

    /// <summary>
    /// pauseengagement is assigned either way, so passing false also ends a flee pause; the
    /// material effect is touched only when fadeplayer is true.
    /// </summary>
    public void FleePause(bool pauseengagement, bool fadeplayer)
    {
        this.m_isFleePaused = pauseengagement;
        if (fadeplayer)
        {
            GameManager.PlayerManager.fomPlayer.VisualCharacter.VisualPart.MeshesSetMaterialEffect(this.m_pauseEffect);
        }
    }

    /// <summary>
    /// Stops the fade effect only when fadeplayer is true, so a caller that faded the player in
    /// FleePause must pass true here to remove it.
    /// </summary>
    public void EndFleePause(bool fadeplayer = false)
    {
        this.m_isFleePaused = false;
        if (fadeplayer)
        {
            GameManager.PlayerManager.fomPlayer.VisualCharacter.VisualPart.MeshesStopMaterialEffect(this.m_pauseEffect);
        }
    }

    public void TempDisable()
    {
        this.m_isTempDisabled = true;
    }

    public void ReEnable()
    {
        this.m_isTempDisabled = false;
    }

    /// <summary>
    /// Adds a new critter with timer 0 and multiplier 1, ignoring duplicates. The count is positive
    /// after that, so every call, even for a critter already listed, runs SetActive again: existing
    /// timers are kept, but the music start and m_onBeingEngaged fire once more.
    /// </summary>
    public void CritterAlerted(BaseCritter critter)
    {
        if (!this.ContainsCritter(critter))
        {
            this.m_alertedCritters.Add(new EngageManager.AlertedCritters(critter, 0f, 1f));
        }
        if (this.m_alertedCritters.Count > 0)
        {
            this.SetActive();
        }
    }

    /// <summary>
    /// Zeroes m_engageTimer, switches to Active, opens or refreshes the prompt, starts the engage
    /// music, leaves treasure search mode and then notifies m_onBeingEngaged.
    /// </summary>
    private void SetActive()
    {
        this.m_engageTimer = 0f;
        this.m_state = EngageManager.State.Active;
        this.UpdateEngageGUI();
        GameManager.MusicManager.EngageBegun();
        GameManager.PlayerManager.DeActivateTreasureSearchMode();
        if (this.m_onBeingEngaged != null)
        {
            this.m_onBeingEngaged();
        }
    }

    /// <summary>
    /// Does nothing when no critters are alerted. Going Deactive and cancelling the music happen
    /// only when this removal empties the list; with critters left the countdown goes on.
    /// </summary>
    public void CritterGiveUp(BaseCritter critter)
    {
        if (this.m_alertedCritters.Count > 0)
        {
            this.RemoveCritter(critter);
            if (this.m_alertedCritters.Count == 0)
            {
                this.SetInactive();
                GameManager.MusicManager.EngageCanceled();
            }
        }
    }

    private void SetInactive()
    {
        this.m_state = EngageManager.State.Deactive;
        this.CloseEngageGUI();
    }

    public void PlayerCloseToCritter(BaseCritter critter)
    {
        if (!this.closeCritters.Contains(critter))
        {
            this.closeCritters.Add(critter);
        }
    }

    /// <summary>
    /// Removing a critter that is not in the list changes nothing.
    /// </summary>
    public void PlayerOutOfRange(BaseCritter critter)
    {
        this.closeCritters.Remove(critter);
    }

    /// <summary>
    /// Player-started battle: it requires alerted critters and uses the SneakAttack context;
    /// otherwise it returns false with no side effects.
    /// </summary>
    public bool RequestEngage()
    {
        if (this.CanEngage)
        {
            this.EngageBattle(TurnQueueManager.BattleInitialiseContext.SneakAttack, null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike RequestEngage this needs no alerted critters, since the attacked critter itself joins
    /// the battle, with the Standard context.
    /// </summary>
    public bool CritterAttacked(BaseCritter critter)
    {
        if (this.IsActive)
        {
            this.EngageBattle(TurnQueueManager.BattleInitialiseContext.Standard, critter);
            return true;
        }
        return false;
    }

    private bool IsAlerted(BaseCritter critter)
    {
        return this.ContainsCritter(critter);
    }

    /// <summary>
    /// Goes Deactive first, closing the prompt, whatever the outcome. A battle starts only if
    /// critters are alerted or attackedCritter is set; the Unity object truth test treats a
    /// destroyed critter like null.
    /// </summary>
    private void EngageBattle(TurnQueueManager.BattleInitialiseContext initializeContext, BaseCritter attackedCritter = null)
    {
        this.SetInactive();
        bool hasAlertedCritters = (this.m_alertedCritters.Count > 0);
        if (hasAlertedCritters || attackedCritter)
        {
            List<BaseCritter> list = new List<BaseCritter>();
            // Copies the roster into a new list, so clearing m_alertedCritters below does not
            // empty the list handed to EngageSetup.
            for (int i = 0; i < this.m_alertedCritters.Count; i++)
            {
                list.Add(this.m_alertedCritters[i].m_allertedCritter);
                this.m_alertedCritters[i].m_allertedCritter.m_hasBeenConfusedByPlayerFleeing = true;
            }
            // An attacked critter that is not already listed replaces the entry at index 0, the
            // earliest alerted one, when the roster holds exactly the cap: 8 alerted plus a new
            // target becomes the later 7 plus the target.
            if (attackedCritter && !list.Contains(attackedCritter))
            {
                if (list.Count == m_maximumEngagedEnemies)
                {
                    list.RemoveAt(0);
                }
                list.Add(attackedCritter);
            }
            // Marks every member, including a newly added attacked critter that the first loop did
            // not see.
            for (int j = 0; j < list.Count; j++)
            {
                list[j].m_hasBeenConfusedByPlayerFleeing = true;
            }
            // The setup is built before the lists are cleared; its constructor populates the
            // characters and raises the battle-started event.
            EngageManager.EngageSetup engageSetup = new EngageManager.EngageSetup(initializeContext, list);
            this.closeCritters.Clear();
            this.alertedCritters.Clear();
            this.m_alertedCritters.Clear();
            // Spawner defeat actions are subscribed before InitBattle, so they are already in
            // place when the battle ends.
            this.SetUpBattleActions(list);
            GameManager.Instance.InitBattle(engageSetup, null, true);
        }
    }

    /// <summary>
    /// Collects distinct spawners so that each one's ActivateOnPartyDefeat is subscribed once per
    /// call, even when several critters share a spawner; spawners with no defeat actions are
    /// skipped.
    /// </summary>
    private void SetUpBattleActions(List<BaseCritter> engagedCritters)
    {
        List<BaseCritterSpawner> list = new List<BaseCritterSpawner>();
        for (int i = 0; i < engagedCritters.Count; i++)
        {
            if (!list.Contains(engagedCritters[i].m_spawner))
            {
                list.Add(engagedCritters[i].m_spawner);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_actionsActivateOnPartyDefeat.Count > 0)
            {
                GameManager.BattleManager.m_onBattleDefeat += new BattleManager.BattleEndAction(list[i].ActivateOnPartyDefeat);
            }
        }
    }

    private void DeactivateCritters(List<BaseCritter> engagedCritters)
    {
        for (int i = 0; i < engagedCritters.Count; i++)
        {
            engagedCritters[i].Deactivate();
        }
    }

    protected override void Pause()
    {
        base.Pause();
        // Disabling the component stops Unity from calling Update, so the timers stand still
        // during a game pause, and IsActive reports false.
        base.enabled = false;
        this.CloseEngageGUI();
    }

    protected override void UnPause()
    {
        base.UnPause();
        base.enabled = true;
        // The prompt is reopened only if an engagement was running when the pause began.
        if (this.m_state == EngageManager.State.Active)
        {
            this.UpdateEngageGUI();
        }
    }

    public override void LevelUnloading()
    {
        base.LevelUnloading();
        // The music is cancelled before SetInactive because SetInactive overwrites the state this
        // check reads.
        if (this.m_state == EngageManager.State.Active)
        {
            GameManager.MusicManager.EngageCanceled();
        }
        this.SetInactive();
        this.closeCritters.Clear();
        this.alertedCritters.Clear();
        this.m_alertedCritters.Clear();
    }

    /// <summary>
    /// Precedence: an absolute value above -1 wins and caps the range at the smaller of absolute
    /// and current; otherwise a non-zero offset is added; otherwise the factor multiplies. With
    /// current 10: absolute 4 gives 4; offset -12 gives -2, clamped to 0; factor 0.5 gives 5.
    /// Offset and factor are never applied together.
    /// </summary>
    public float GetModifiedCritterViewRange(float currentViewRange)
    {
        if (this.m_shouldModifyViewRange)
        {
            // -1 is the unset marker, so an absolute value of 0 counts as set and yields 0.
            if (this.m_critterViewRangeAbsolute > -1f)
            {
                return Mathf.Min(this.m_critterViewRangeAbsolute, currentViewRange);
            }
            if (this.m_critterViewRangeOffset != 0f)
            {
                currentViewRange += this.m_critterViewRangeOffset;
                currentViewRange = Mathf.Clamp(currentViewRange, 0f, float.MaxValue);
            }
            else
            {
                currentViewRange *= this.m_critterViewRangeFactor;
                currentViewRange = Mathf.Clamp(currentViewRange, 0f, float.MaxValue);
            }
        }
        return currentViewRange;
    }

    public void ResetCritterViewRangeModification()
    {
        this.m_critterViewRangeAbsolute = -1f;
        this.m_critterViewRangeFactor = 1f;
        this.m_critterViewRangeOffset = 0f;
        this.m_shouldModifyViewRange = false;
    }

    /// <summary>
    /// Restores the defaults of every field it touches, including the view-range modifiers and both
    /// disable flags, without closing the prompt or cancelling the music.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        this.m_state = EngageManager.State.Deactive;
        this.alertedCritters.Clear();
        this.closeCritters.Clear();
        this.m_alertedCritters.Clear();
        this.m_engageTimer = 0f;
        this.m_pauseEffect = 0;
        this.m_critterViewRangeFactor = 1f;
        this.m_critterViewRangeOffset = 0f;
        this.m_critterViewRangeAbsolute = -1f;
        this.m_shouldModifyViewRange = false;
        this.m_isTempDisabled = false;
        this.m_isFleePaused = false;
    }

    public void OnDebugGUI()
    {
        // Fixed window ID 8192; the returned rect is stored, so a drag carries over between
        // frames.
        this.debugWindow = GUI.Window(8192, this.debugWindow, new GUI.WindowFunction(this.OnDebugGUIHandler), "Engage Manager");
    }

    public void OnDebugGUIHandler(int id)
    {
        // Only the top 20-pixel strip acts as the drag handle.
        GUI.DragWindow(new Rect(0f, 0f, 200f, 20f));
        if (GUILayout.Button("X", new GUILayoutOption[]
            {
                GUILayout.Width(25f)
            }))
        {
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Engaging);
        }
        GUILayout.Label("Can Engage: " + this.CanEngage, new GUILayoutOption[0]);
        GUILayout.Space(20f);
        GUILayout.Label("EngageTime: " + DatabaseLoader.GlobalSettings.battle.m_battleEngageTime, new GUILayoutOption[0]);
        GUILayout.Label("Engage Timer: " + this.m_engageTimer, new GUILayoutOption[0]);
        GUILayout.Space(20f);
        GUILayout.Label("Alerted Critters", new GUILayoutOption[0]);
        for (int i = 0; i < this.alertedCritters.Count; i++)
        {
            GUILayout.Label(this.alertedCritters[i].name, new GUILayoutOption[0]);
        }
        GUILayout.Space(20f);
        GUILayout.Label("Close Critters", new GUILayoutOption[0]);
        for (int j = 0; j < this.closeCritters.Count; j++)
        {
            GUILayout.Label(this.closeCritters[j].name, new GUILayoutOption[0]);
        }
    }

    /// <summary>
    /// Opens the prompt once and binds the Cancel button tooltip with this manager as owner, which
    /// CloseEngageGUI uses to remove the binding again.
    /// </summary>
    private void ShowEngangeGUI()
    {
        if (this.m_engagePrompt != null)
        {
            return;
        }
        this.m_engagePrompt = GameManager.GUIManager.OpenPrompt(MenuID.EngagePrompt).GetComponent<GUITemplate>();
        LocalizationInfo tooltip = new LocalizationInfo(DatabaseLoader.GlobalConversationSettings.m_utilityLocalization.m_engagePrompt, new object[0]);
        GameManager.GUIManager.m_triggerPromptWindow.SetButton(InputManager.ButtonType.Cancel, tooltip, null, this, false);
    }

    /// <summary>
    /// Called on every SetInactive and Pause, whether or not a prompt is open.
    /// </summary>
    private void CloseEngageGUI()
    {
        GameManager.GUIManager.ClosePrompt(MenuID.EngagePrompt);
        GameManager.GUIManager.m_triggerPromptWindow.Disable(InputManager.ButtonType.Cancel, this);
    }

    public void SetTargetForCritters()
    {
        // Scans every active BaseCritter in the loaded scenes and points each one at the player
        // manager's current target.
        foreach (BaseCritter critter in Object.FindObjectsOfType<BaseCritter>())
        {
            critter.SetTarget(GameManager.PlayerManager.GetTarget());
        }
    }

    /// <summary>
    /// Opens the prompt on demand, then pushes the leading timer fraction and, when any critter is
    /// alerted, the alerted count as a string.
    /// </summary>
    private void UpdateEngageGUI()
    {
        if (this.m_engagePrompt == null)
        {
            this.ShowEngangeGUI();
        }
        this.m_engagePrompt.OnUpdateGUI(GUIStrings.EngageTimer, this.GetHighestNormalizedEngageTime());
        if (this.m_alertedCritters.Count > 0)
        {
            this.m_engagePrompt.OnUpdateGUI(GUIStrings.CritterCount, this.m_alertedCritters.Count.ToString());
        }
    }

    /// <summary>
    /// Reference type, so the index loops above can change m_alertedTime and m_alertedTimeMod in
    /// place through the list indexer.
    /// </summary>
    private class AlertedCritters
    {
        public BaseCritter m_allertedCritter;

        public float m_alertedTime;

        public float m_alertedTimeMod;

        public AlertedCritters(BaseCritter critter, float time, float TimeMod)
        {
            this.m_allertedCritter = critter;
            this.m_alertedTime = time;
            this.m_alertedTimeMod = TimeMod;
        }
    }

    /// <summary>
    /// Battle description passed to InitBattle. The battleID constructor builds a scripted party
    /// from the database; the critter constructor builds one from roaming critters. A non-null
    /// m_partySetup marks the first kind, and the properties below fall back to critter data when
    /// it is null.
    /// </summary>
    public class EngageSetup
    {
        private PartySetup m_partySetup;

        private float m_experienceMultiplier;

        private List<BaseCritter> m_critters;

        public List<GameCharacter> characters = new List<GameCharacter>();

        public List<GameCharacter> friendlies = new List<GameCharacter>();

        public BattleModifier m_modifier = new BattleModifier();

        /// <summary>
        /// Order: the context, then the spawned characters, then the boss-battle event; Critters is
        /// an empty list for this kind.
        /// </summary>
        public EngageSetup(int battleID, TurnQueueManager.BattleInitialiseContext initContext)
        {
            this.m_partySetup = DatabaseLoader.EnemyParties.GetAsset(battleID);
            this.SetContext(initContext);
            this.InitPartySetup();
            this.m_critters = new List<BaseCritter>();
            GameEventsManager.Instance.BattleStarted(this.m_partySetup);
        }

        /// <summary>
        /// Critters without a game character are skipped. When none remain, no context is set, no
        /// event is raised and the experience multiplier stays 0.
        /// </summary>
        public EngageSetup(TurnQueueManager.BattleInitialiseContext initContext, List<BaseCritter> critters)
        {
            this.characters = new List<GameCharacter>();
            this.m_critters = critters;
            for (int i = 0; i < this.m_critters.Count; i++)
            {
                if (this.m_critters[i].gameCharacter != null)
                {
                    this.characters.Add(this.m_critters[i].gameCharacter);
                }
            }
            if (this.characters.Count > 0)
            {
                this.characters = BattlePopulationManager.Populate(this.characters);
                // Scales with the extra enemies after population: with a factor of 0.25 and 3
                // characters it is 0.5, and a single enemy gives 0.
                this.m_experienceMultiplier = DatabaseLoader.GlobalSettings.battle.m_experienceFactor * (float)(this.characters.Count - 1);
                this.SetContext(initContext);
                GameEventsManager.Instance.BattleStarted(this);
            }
        }

        public PartySetup Party
        {
            get
            {
                return this.m_partySetup;
            }
        }

        public List<BaseCritter> Critters
        {
            get
            {
                return this.m_critters;
            }
        }

        public bool IsBossBattle
        {
            get
            {
                return this.m_partySetup != null;
            }
        }

        /// <summary>
        /// Spawns enemy teams into characters and player-side teams into friendlies, each with its
        /// database level, slot, stance and control type; scripted battles get no experience
        /// multiplier.
        /// </summary>
        private void InitPartySetup()
        {
            for (int i = 0; i < this.m_partySetup.teams.Count; i++)
            {
                GameCharacter gameCharacter = GameManager.BattleManager.characterManager.SpawnGameCharacter(this.m_partySetup.teams[i].setup, this.m_partySetup.teams[i].level, BattleSide.Enemy, this.m_partySetup.teams[i].slot, this.m_partySetup.teams[i].stance);
                gameCharacter.SetInitialControl(this.m_partySetup.teams[i].m_controlType);
                this.characters.Add(gameCharacter);
            }
            for (int i = 0; i < this.m_partySetup.m_playerTeams.Count; i++)
            {
                GameCharacter gameCharacter = GameManager.BattleManager.characterManager.SpawnGameCharacter(this.m_partySetup.m_playerTeams[i].setup, this.m_partySetup.m_playerTeams[i].level, BattleSide.Player, this.m_partySetup.m_playerTeams[i].slot, this.m_partySetup.m_playerTeams[i].stance);
                gameCharacter.SetInitialControl(this.m_partySetup.m_playerTeams[i].m_controlType);
                this.friendlies.Add(gameCharacter);
            }
            this.m_experienceMultiplier = 0f;
        }

        /// <summary>
        /// Only for critter battles: returns true as soon as a third large character is found, so
        /// two large characters still count as a normal setup.
        /// </summary>
        public bool IsLargeSetup()
        {
            if (this.m_partySetup == null)
            {
                int largeCount = 0;
                for (int i = 0; i < this.characters.Count; i++)
                {
                    if (this.characters[i].character.IsLarge)
                    {
                        largeCount++;
                        if (largeCount > 2)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public float GetExperienceMultiplier()
        {
            return this.m_experienceMultiplier;
        }

        public void SetContext(TurnQueueManager.BattleInitialiseContext initContext)
        {
            this.m_modifier.intialiseContext = initContext;
        }

        public string Name
        {
            get
            {
                if (this.m_partySetup)
                {
                    return this.m_partySetup.Name;
                }
                return "Engaged";
            }
        }

        public List<int> IntroCameras
        {
            get
            {
                if (this.m_partySetup)
                {
                    return this.m_partySetup.introCameras;
                }
                return null;
            }
        }

        public List<int> DefaultCameras
        {
            get
            {
                if (this.m_partySetup)
                {
                    return this.m_partySetup.defaultCameras;
                }
                return null;
            }
        }

        /// <summary>
        /// The scripted party's override, else the first character whose override is a valid
        /// connection, else null.
        /// </summary>
        public ArenaConnection Arena
        {
            get
            {
                if (this.m_partySetup)
                {
                    return this.m_partySetup.arenaOverride;
                }
                for (int i = 0; i < this.characters.Count; i++)
                {
                    if (this.characters[i].character.m_arenaOverride.ValidConnection())
                    {
                        return this.characters[i].character.m_arenaOverride;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same fallback order: the party override, then the first character with a non-empty music
        /// ID, else 0.
        /// </summary>
        public int BattleMusic
        {
            get
            {
                if (this.m_partySetup)
                {
                    return this.m_partySetup.battleMusicOverride;
                }
                for (int i = 0; i < this.characters.Count; i++)
                {
                    if (!FoMGUID.IsEmpty(this.characters[i].character.m_battleMusic))
                    {
                        return this.characters[i].character.m_battleMusic;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Critter battles can always be fled; scripted battles follow their party flag.
        /// </summary>
        public bool CanFlee
        {
            get
            {
                return this.m_partySetup == null || this.m_partySetup.m_canPlayerFlee;
            }
        }

        /// <summary>
        /// Never true for critter battles; a scripted party must allow it.
        /// </summary>
        public bool CanGetFullXpAwarded
        {
            get
            {
                return this.m_partySetup != null && this.m_partySetup.m_canApplyFullXp;
            }
        }

        /// <summary>
        /// Critter battles always run victory effects; scripted ones skip them when flagged to end
        /// without victory.
        /// </summary>
        public bool DoVictoryEffects
        {
            get
            {
                return this.m_partySetup == null || !this.m_partySetup.m_endWithoutVictory;
            }
        }
    }

    private enum State
    {
        Active,

        Deactive
    }
}
