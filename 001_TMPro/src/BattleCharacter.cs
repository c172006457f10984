/*
 * Wraps a GameCharacter for one battle, tracking its turn-queue wait, action counters, targeting
 * and ability-use checks, forced stance changes, and the routing of animation and movement through
 * a tree of battle parts. The constructor subscribes to battle events, sets the starting Amri
 * stat, instantiates any AI program, creates the visual manager and samples the Speed stat, in
 * that order. Queue time grows in ConsumeActionCost, drains in ConsumeTime and is rescaled by
 * UpdateSpeed whenever the Speed stat has changed. A part holds m_partInfo pointing at its parent:
 * Request* methods climb to the parent, and Play* or Move methods fan down through m_subParts.
 * Teardown goes DestroyCorpse, then Disable, each guarded by its own flag so it runs once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Stats;

public class BattleCharacter
{
    /// <summary>
    /// Stance indices as plain ints, with Ranged as 0 and Melee as 1; GetOtherStance switches
    /// between them.
    /// </summary>
    public class BattleStance
    {
        public static int Ranged { get { return 0; } }
        public static int Melee { get { return 1; } }
    }

	public delegate void OnHitTarget(AbilityResult result);

	public GameCharacter gameCharacter;
	public BattleCharacterVisual view;

	private CharacterVisualManager m_visualManager;

	public CharacterVisualManager VisualManager { get { return m_visualManager; } }

    /// <summary>
    /// Per-character affinity table keyed by other battle characters; GetCharacterAffinity reads it
    /// first and then lets statuses adjust the value.
    /// </summary>
    private BattleCharacterAffinity m_charactersAffinity = new BattleCharacterAffinity();
	public BattleAbilities BattleAbilities { get { return m_battleAbilities; } }

	/// <summary>
	/// Set true by InitTurn and false by FinishTurn; nothing else in this class changes it.
	/// </summary>
	public bool turnActive { get; private set; }
    /// <summary>
    /// Incremented only by CountEnemyAction while this character is alive, whereas m_totalActions
    /// below counts this character's own turns through PerformedTurn.
    /// </summary>
    public int m_activeActions { get; private set; }
    public int m_totalActions { get; private set; }

    private BattleAbilities m_battleAbilities = new BattleAbilities();

    public ArenaSlot currentSlot;

    /// <summary>
    /// Remaining wait in the turn queue: it grows by one speed delta per unit of action cost and
    /// shrinks as ConsumeTime passes, never below zero.
    /// </summary>
    private float m_currentQueueTime;
    /// <summary>
    /// When set, GetTargets skips this character and its parts unless includeDestroyed is passed,
    /// and CanBeHit returns false.
    /// </summary>
    public bool destroyed;
    /// <summary>
    /// Guards DestroyCorpse so parts and visuals are torn down only once.
    /// </summary>
    private bool m_corpseDestroyed = false;

    /// <summary>
    /// Guards Disable so the event unsubscription and visual disabling happen once, even though
    /// both DestroyCorpse and outside callers can reach it.
    /// </summary>
    private bool m_disabled = false;

    /// <summary>
    /// Refreshed by UpdateFriendship; null when there is no friend, in which case CountAction skips
    /// the friendship count.
    /// </summary>
    private BattleFriendship m_currentFriendship;

	public char Designation { get { return m_nameDesignation; } }
	/// <summary>
	/// A designation left at the default char '\0' gives an empty suffix; any other designation
	/// becomes a one-character string.
	/// </summary>
	public string Namesuffix { get { if(m_nameDesignation.ToString() != "\0") { return m_nameDesignation.ToString(); } else { return string.Empty; }} }
	private char m_nameDesignation;

	public AIProgramInstance m_program;

    public Stats.CharacterStatSystem.BattleStats battleStats = new Stats.CharacterStatSystem.BattleStats();

    /// <summary>
    /// Base control side; the ControlType getter returns it only after active statuses have had a
    /// chance to override or flip it.
    /// </summary>
    private BattleSide controlType;
    /// <summary>
    /// Speed stat as last sampled by InitSpeed or UpdateSpeed; queue deltas use this cached value,
    /// so a stat change takes effect only once UpdateSpeed runs.
    /// </summary>
    private int m_currentSpeed;

    /// <summary>
    /// Child parts of this character; targeting, abilities, stance changes and most Play* calls are
    /// forwarded to them.
    /// </summary>
    private BattleCharacterParts m_subParts = new BattleCharacterParts();

    /// <summary>
    /// Set through SetSubPart when this character is itself a part; gives access to the parent and
    /// the part's flags, and stays null for a root character.
    /// </summary>
    private BattlePartInfo m_partInfo;

    /// <summary>
    /// Swallows exactly one PlayHitReactionAnimation call, then clears itself; set only on the
    /// Death_Fall path in RequestHitReactionAnimation.
    /// </summary>
    private bool m_ignoreNextAnimationRequest = false;

    /// <summary>
    /// Status template; null until InitStatusGUI assigns it, and the update and sibling-index calls
    /// do nothing while it is null.
    /// </summary>
    private GUITemplate m_statusGUI;
    
    public BattleCharacterParts SubParts { get { return m_subParts; } }

    public BattleCharacter( GameCharacter character )
	{
		gameCharacter = character;
 		// The game character learns its battle wrapper before anything below reads stats or
 		// statuses through it.
 		gameCharacter.InitBattle(this);

		// Paired with the unsubscription in Disable; until Disable runs, this instance keeps
		// receiving battle events.
		GameManager.BattleManager.battleEventCallback += OnBattleEvent;

		// Every battle starts the current Amri value at the global beginning amount, whatever it
		// was before.
		gameCharacter.SetStat(Stats.Main.Amri, GlobalSettings.Instance.battle.beginningSP, Stats.Range.Current);

		controlType = character.InitialControl;

		AIProgram program = gameCharacter.character.aiSettings.Program;
		// m_program stays null when the character has no AI program, and ApplyResult checks for
		// that before notifying it.
		if(program != null)
		{
			m_program = program.Instantiate(this);
		}

        // The visual manager has to exist before anything reads VisualManager, for example
        // CanMove.
        InitManagers();
        InitSpeed();
    }

    public bool IsDead
    {
        get
        {
            return gameCharacter.IsDead;
        }
    }

    public bool IsActive
    {
        get
        {
            return gameCharacter.IsActive;
        }
    }

    public bool IsInSpecial
    {
        get
        {
            return gameCharacter.IsInSpecialMode;
        }
    }

    public bool CanMove
    {
        get
        {
            // Requires both an animation speed other than Freeze and an active game character.
            return VisualManager.currentAnimationSpeed != AnimationManager.AnimationSpeed.Freeze && IsActive;
        }
    }

    public bool CanFlee
    {
        get
        {
            return !gameCharacter.IsRestricted( BaseStatus.Restrictions.Flee );
        }
    }

    public int Stance
    {
        get
        {
            return gameCharacter.BattleStance;
        }
    }

    public bool IsInSpecialMode
    {
        get
        {
            return gameCharacter.IsInSpecialMode;
        }
    }

	/// <summary>
	/// For a non-custom name with designation 'B', the suffix becomes " B"; custom names and an
	/// unset designation leave the suffix alone.
	/// </summary>
	public LocalizationInfo DisplayName
	{
		get
		{
			LocalizationInfo info = gameCharacter.DisplayName;
			if(!gameCharacter.HasCustomName)
			{
				if(!string.IsNullOrEmpty(Namesuffix))
				{
					info.m_suffix = " " + Namesuffix;
				}
			}
			return info;
		}
	}

    public string Name
    {
        get
        {
            return gameCharacter.character.Name;
        }
    }

    public int CurrentHealth
    {
        get
		{
			return gameCharacter.GetStat( Stats.Main.Health, Stats.Range.Current );
		}
    }

    public int CurrentSP
    {
        get
		{
			return gameCharacter.GetStat( Stats.Main.Amri, Stats.Range.Current );
		}
    }

    public int CurrentLevel
    {
        get
        {
            return gameCharacter.GetLevel();
        }
    }

	/// <summary>
	/// Current health over the Normal-range health, for example 30 / 120 = 0.25; both operands are
	/// floats, so a maximum of zero gives Infinity or NaN rather than an exception.
	/// </summary>
	public float PercentHealth
	{
		get
		{
			return (float)CurrentHealth / (float)GetMaxHealth();
		}
	}

    public BattleSide Side
    {
        get
        {
            return gameCharacter.Side;
        }
    }
    
    public BattleSide AllySide
    {
        get
        {
            return gameCharacter.AllySide;
        }
    }

    /// <summary>
    /// The getter returns the status-modified side, while the setter changes only the base side
    /// underneath.
    /// </summary>
    public BattleSide ControlType
    {
    	get
    	{
			return GetModifiedControl();
    	}
    	set
    	{
    		controlType = value;
    	}
    }

    public void SetNameDesignation( char designation )
    {
        m_nameDesignation = designation;
    }

    /// <summary>
    /// Walks active statuses from last to first, and each relevant status overrides or flips the
    /// running value, so the first status in the list acts last. For example, with a Player base:
    /// [AI, Toggle] gives Toggle→Enemy then AI→Enemy, but [Toggle, AI] gives AI→Enemy then
    /// Toggle→Player. Two toggles cancel out.
    /// </summary>
    private BattleSide GetModifiedControl()
    {
    	BattleSide control = controlType;
	    for ( int i = gameCharacter.statuses.m_activeStatuses.Count - 1; i >= 0; --i )
	    {
	        ActiveStatus status = gameCharacter.statuses.m_activeStatuses[i].status;
	        if(status.m_setControl == BaseStatus.SetControlType.Player)
	        {
		        control = BattleSide.Player;
	        }
	        else
	        if(status.m_setControl == BaseStatus.SetControlType.AI)
	        {
		        control = BattleSide.Enemy;
	        }
	        else
	        if(status.m_setControl == BaseStatus.SetControlType.Toggle || status.toggleControl)
	        {
		        // A flip happens either when the control type is Toggle or when the status carries
		        // its own toggleControl flag.
		        control = control == BattleSide.Player ? BattleSide.Enemy : BattleSide.Player;
	        }
	    }
	    return control;
    }

    public override string ToString()
    {
        return Name;
    }

    public void InitTurn()
    {
		turnActive = true;
    }

    public void PerformedTurn()
    {
        CountAction();
	}

	/// <summary>
	/// Adds one speed delta scaled by the cost; at cached speed 20 the delta is 0.05, so a cost of
	/// 2 adds 0.1 to the wait.
	/// </summary>
	public void ConsumeActionCost( float cost )
	{
		m_currentQueueTime += GetTurnQueueDeltaTime() * cost;
	}

	public void FinishTurn()
	{
		turnActive = false;
	}

    private void CountAction()
    {
        m_totalActions++;

        if ( m_currentFriendship != null )
        {
            m_currentFriendship.CountAction();
        }
    }

    /// <summary>
    /// Reads the Speed stat fresh instead of m_currentSpeed, so a character whose speed is zero or
    /// negative does not drain its wait at all.
    /// </summary>
    public void ConsumeTime(float time)
    {
        int currentSpeed = gameCharacter.GetStat(Ability.Speed, Range.Normal);
        if (currentSpeed > 0)
        {
            m_currentQueueTime -= time;

            if (m_currentQueueTime < 0.0f)
            {
                m_currentQueueTime = 0.0f;
            }
        }
    }

    public void SetInitialQueueTime(float time)
    {
        m_currentQueueTime = time;
    }

    /// <summary>
    /// UpdateSpeed runs first so the returned wait already reflects any speed change since the last
    /// sample.
    /// </summary>
    public float GetCurrentTurnQueueTime()
    {
        UpdateSpeed();
        return m_currentQueueTime;
    }

    /// <summary>
    /// Delta for the cached speed only; it does not resample the stat.
    /// </summary>
    public float GetTurnQueueDeltaTime( bool updateSpeed = false )
    {
        return GetDeltaTime( m_currentSpeed );
    }

    /// <summary>
    /// One turn costs 1/speed, so speed 10 gives 0.1. Zero or negative speed gives float.MaxValue,
    /// a wait that never runs out.
    /// </summary>
    private float GetDeltaTime( float speed )
    {
        if ( speed > 0 )
        {
            float baseTime = 1.0f / speed;
            return baseTime;
        }

        return float.MaxValue;
    }

    private void InitSpeed()
    {
        m_currentSpeed = gameCharacter.GetStat( Ability.Speed, Range.Normal );
    }

    /// <summary>
    /// Rescales the remaining wait by the old/new speed ratio, so the share of progress already
    /// made is kept. For example, a wait of 0.1 at speed 10 becomes 0.05 at speed 20 (ratio 2). A
    /// new speed of zero or less makes the ratio non-positive, and the wait becomes float.MaxValue.
    /// </summary>
    private void UpdateSpeed()
    {
        int speed = gameCharacter.GetStat( Ability.Speed, Range.Normal );
        if ( speed != m_currentSpeed )
        {
            if ( m_currentSpeed > 0 )
            {
                float ratio = (float)speed / (float)m_currentSpeed;
                if ( ratio > 0.0f )
                {
                    m_currentQueueTime /= ratio;
                }
                else
                {
                    m_currentQueueTime = float.MaxValue;
                }
            }
            else
            {
                // Coming from zero or negative speed there is no progress to rescale, so the wait
                // restarts at one full delta at the new speed.
                m_currentQueueTime = GetDeltaTime( speed );
            }

            m_currentSpeed = speed;
        }
    }

    /// <summary>
    /// With no active statuses this returns the cached delta; otherwise it samples the Speed stat
    /// again, which already includes current status effects.
    /// </summary>
    public float GetFutureDeltaTime(int turns)
    {
        if (gameCharacter.statuses.m_activeStatuses.Count == 0)
        {
            return GetTurnQueueDeltaTime();
        }
        int speed = gameCharacter.GetStat(Ability.Speed, Range.Normal);

        return GetDeltaTime(speed);
    }

    /// <summary>
    /// Predicts the delta at a future turn under one status. The status's speed modifier applies if
    /// the status never ends on its own in battle, or if it is still running at that turn. For
    /// example, with 3 activations left, turns 2 gives 2-3&lt;0 and so the modified speed, while
    /// turns 3 gives the plain stat. A non-negative actionsLeft overrides the stored activation
    /// count.
    /// </summary>
    public float GetDeltaTimeWithStatus(int turns, ActiveStatus status, int actionsLeft = -1)
    {
        if (status == null)
        {
            return GetTurnQueueDeltaTime();
        }

        int speed = gameCharacter.GetStat(Ability.Speed, Range.Normal);

        int activations = status.endConditionSystem.m_numberOfActivations;
        if (actionsLeft >= 0)
        {
            activations = actionsLeft;
        }
        if (!status.endConditionSystem.WillAutoEndDuringBattle() || turns - activations < 0)
        {
            speed = status.GetModifiedStat(Ability.Speed, speed);
        }

        return GetDeltaTime(speed);
    }

    /// <summary>
    /// A status that does not totally restrict never blocks. A restricting status blocks if it
    /// never ends on its own during battle, or if it still has activations left at the given turn
    /// (turns &lt; activations); otherwise the character can act.
    /// </summary>
    public bool CanActWithStatus(int turns, ActiveStatus status, int actionsLeft = -1)
    {
        bool restricted = status.GetTotalRestriction();
        if (!restricted)
        {
            return true;
        }

        int activations = status.endConditionSystem.m_numberOfActivations;
        if (actionsLeft >= 0)
        {
            activations = actionsLeft;
        }
        if (!status.endConditionSystem.WillAutoEndDuringBattle())
        {
            return false;
        }
        else if (turns - activations < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only if every status controller allows acting at that turn; an empty status list gives
    /// true.
    /// </summary>
    public bool CanActInFutureTurn(int turns)
    {
        for (int i = 0; i < gameCharacter.statuses.CreateAllStatusList().Count; ++i)
        {
            GameStatuses.ActiveStatusController controller = gameCharacter.statuses.CreateAllStatusList()[i];

            if (!CanActWithStatus(turns, controller.status, controller.actionsLeft))
            {
                return false;
            }
        }

        return true;
    }

    public void UpdateFriendship()
    {
        if ( HasFriend() )
        {
            m_currentFriendship = GameManager.BattleManager.characterManager.GetBattleFriendship( GetFriendship() );
        }
        else
        {
            m_currentFriendship = null;
        }
    }

    public bool HasFriend()
    {
        return gameCharacter.HasFriend();
    }

    /// <summary>
    /// Maps the friend's GameCharacter back to its BattleCharacter through the character manager;
    /// returns null without a friend.
    /// </summary>
    public BattleCharacter GetFriend()
    {
        if ( HasFriend() )
        {
            GameCharacter character = gameCharacter.GetFriend();
            return GameManager.BattleManager.characterManager.GetCharacter( character );
        }

        return null;
    }

    public BattleCharacter GetNeighbour()
    {
        GameCharacter otherCharacter = gameCharacter.GetNeighbour();        
        if ( otherCharacter != null )
        {
            return otherCharacter.battleCharacter;
        }

        return null;
    }

    public GameFriendship GetFriendship()
    {
        return gameCharacter.GetFriendship();
    }

	public GameCharacter.CharacterType GetRelationship( BattleCharacter target )
	{
		return gameCharacter.GetRelationship (target.gameCharacter);
	}

    /// <summary>
    /// Checks run in order and the first failure returns false: the item must carry an ability, the
    /// character must not be item-restricted, and the ability needs a valid target.
    /// </summary>
    public bool CanUseItem( ConsumableItem item )
    {
        if ( !item.Ability )
        {
            return false;
        }

        if ( gameCharacter.statuses.IsRestricted( BaseStatus.Restrictions.Item ) )
        {
            return false;
        }

        if ( !AbilityManager.HasValidTargets( item.Ability, this ) )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks run cheapest-first and any failure returns false. A null source skips only the final
    /// CanBeHitBy check.
    /// </summary>
    public bool CanBeHit( BattleCharacter source, BaseAbility ability )
    {
        if ( ability == null )
        {
            return false;
        }

        if ( destroyed )
        {
            return false;
        }
        
        if ( gameCharacter.statuses.ContainsAny( ability.statusTargetRestriction ) )
        {
            return false;
        }

        if ( !gameCharacter.statuses.ContainsAll( ability.statusTargetRequirement ) )
        {
            return false;
        }

        // Group restriction: if any party member has any of the listed statuses, this character
        // cannot be hit.
        if ( ability.statusGroupRestriction.Count > 0 )
        {
	        List<BattleCharacter> party = Party;
	        for (int i = 0; i < party.Count; i++) 
	        {
                if ( party[i].gameCharacter.statuses.ContainsAny( ability.statusGroupRestriction ) )
                {
                    return false;
                }
	        }
        }

        // Group requirement: every party member must have all the listed statuses, otherwise no
        // hit.
        if ( ability.statusGroupRequirement.Count > 0 )
        {
	        List<BattleCharacter> party = Party;
	        for (int i = 0; i < party.Count; i++) 
	        {
                if ( !party[i].gameCharacter.statuses.ContainsAll( ability.statusGroupRequirement ) )
                {
                    return false;
                }
	        }
        }

        if ( gameCharacter.character.HasAnyTrait( ability.traitTargetRestriction ) )
        {
            return false;
        }
        
        if ( !gameCharacter.character.HasAllTraits( ability.traitTargetRequirement ) )
        {
            return false;
        }

		// The per-ability-type target restriction rules out the hit only when it is exactly
		// Illegal.
		if ( gameCharacter.GetTargetRestriction (ability.m_abilityType) == TargetRestrictions.TargetRestriction.Restriction.Illegal )
		{
			return false;
		}

		if (source != null && !gameCharacter.character.CanBeHitBy (source.gameCharacter))
		{
			return false;
		}

        return true;
    }

    public void InitManagers()
    {   
        m_visualManager = new CharacterVisualManager(this);
    }

    public void SetStartPosition( SlotManager.Slots slot, BattleSide side )
    {
        SetStartPosition( SlotManager.Instance.GetSlot( slot, side ) );
    }

    public void SetStartPosition( ArenaSlot slot )
    {
        currentSlot = slot;
    }

    public Vector3 GetStartPosition()
    {
        return currentSlot.transform.position;
    }

    /// <summary>
    /// The stance offset is in the slot's local space and is transformed to world space.
    /// </summary>
    public Vector3 GetSlotPosition()
    {
        return currentSlot.transform.TransformPoint( GetStancePositionOffset() );
    }

    public Vector3 GetSlotGroundPosition()
    {
        // Same point as GetSlotPosition, except that the height is replaced by the slot's own y,
        // so an offset (0, 1.5, -2) lands on the slot's ground level.
        Vector3 position = currentSlot.transform.TransformPoint( GetStancePositionOffset() );
        position.y = currentSlot.transform.position.y;

        return position;
    }

    private Vector3 GetStancePositionOffset()
    {
        return gameCharacter.Stance.stanceInfo.m_stanceTransition.m_position;
    }

    public BaseWeapon CurrentWeapon
    {
        get
        {
            return gameCharacter.Stance.weapon.m_weapon;
        }
    }

    /// <summary>
    /// Null when the stance system reports no previous stance.
    /// </summary>
    public BaseWeapon PreviousWeapon
    {
        get
        {
            GameStance previousStance = gameCharacter.stances.GetPreviousStance();
            if (previousStance != null)
            {
                return previousStance.weapon.m_weapon;
            }

            return null;
        }
    }

    public List<BattleCharacter> Party
    {
        get
        {
            return GameManager.BattleManager.characterManager.GetAllies( this );
        }
    }

    public void RegisterView(BattleCharacterVisual view )
    {
        this.view = view;

        // The animators are started with the current weapon set before the view is handed to the
        // visual manager.
        view.VisualCharacter.CharacterAnimators.StartBattle( gameCharacter.GetWeaponSet() );

		VisualManager.SetBattleVisual (view);
    }

    public void RegisterWeapon( DatabaseSocketWeapon socketWeapon, WeaponView weaponView, Vector3 startScale )
    {
		VisualManager.RegisterWeapon (socketWeapon, weaponView, startScale, Stance);
    }

    public void UpdateWeapon()
    {
		VisualManager.UpdateWeapon (Stance);
    }

    /// <summary>
    /// Compares the current value before and after the change, so it reports whether ModifyStat
    /// actually moved it rather than whether a non-zero value was asked for.
    /// </summary>
    public bool ModifySP(int value)
    {
        int prevValue = gameCharacter.GetStat(Stats.Main.Amri, Stats.Range.Current);
        gameCharacter.ModifyStat(Stats.Main.Amri, value, Stats.Range.Current);
        int newValue = gameCharacter.GetStat(Stats.Main.Amri, Stats.Range.Current);

        return newValue != prevValue;
    }

    public void RegenSP()
    {
        // Global per-turn regeneration plus the character's Amri_Generation_Rate stat, for example
        // 5 + 2 = 7.
        ModifySP(GlobalSettings.Instance.battle.regeneratedSPPerTurn + gameCharacter.GetStat( Utility.Amri_Generation_Rate, Range.Normal ));
    }

    public int GetMaxHealth()
    {
        return gameCharacter.GetStat(Main.Health, Range.Normal);
    }

    public int GetMaxSP()
    {
        return gameCharacter.GetStat( Main.Amri, Range.Normal );
    }

    public void InitNewBattle()
    {
        UpdateFriendship();
    }

    /// <summary>
    /// Ends the game character's battle state, then tears down the corpse, which also disables this
    /// wrapper.
    /// </summary>
    public void EndBattle()
    {
        gameCharacter.BattleFinished();

        DestroyCorpse();
    }

    /// <summary>
    /// Looks up the stored affinity toward sourceCharacter, then lets the statuses transform it,
    /// given both characters and the base value.
    /// </summary>
    public int GetCharacterAffinity(BattleCharacter sourceCharacter, BattleCharacter targetCharacter, CharacterAffinity.Types type)
    {
        int value = m_charactersAffinity.GetAffinity(sourceCharacter, type);

        value = gameCharacter.statuses.GetCharacterAffinity(sourceCharacter, targetCharacter, type, value);

        return value;
    }

    public void ModifyCharacterAffinity(BattleCharacter character, CharacterAffinity.Types type, int value)
    {
        m_charactersAffinity.ModifyAffinity(character, type, value);
    }

    public List<CharacterAffinityPair> GetCharacterAffinityList(CharacterAffinity.Types type)
    {
        return m_charactersAffinity.CompileAffinityList(type);
    }

    /// <summary>
    /// The result is applied to the game character first so that the stats have changed before
    /// UpdateSpeed rescales the queue wait; stance forcing, ability bookkeeping and the AI
    /// notification follow.
    /// </summary>
    public void ApplyResult( AbilityResult result )
    {
        // Apply results 
        gameCharacter.ApplyResult(result);

        UpdateSpeed();

        TryForceStance( result );

        if ( result.m_ability )
        {
            m_battleAbilities.HitByAbility( result.m_ability );
        }

        if ( m_program != null )
        {
            m_program.OnHitByAbility( result );
        }
    }

    /// <summary>
    /// Stance changes forced by inflicted statuses win; the ability component's stance settings are
    /// tried only when no status forced one.
    /// </summary>
    private bool TryForceStance( AbilityResult result )
    {
        if (TryForceStance(result.statusesInflicted))
        {
            return true;
        }

        if (result.abilityComponent != null && TryForceStance( result.abilityComponent.m_stanceSettings ))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Queues a stance change only when forcing is on and the character is not already in that
    /// stance index; the action uses its default cost.
    /// </summary>
    private bool TryForceStance( AbilityComponent.StanceSettings stanceSettings)
    {
        if (stanceSettings.m_forceStance && gameCharacter.BattleStance != stanceSettings.m_stance)
        {
            BattleAction action = new BattleActionChangeStance(this, stanceSettings.m_stance);
            BattleManager.Instance.turnManager.AddAction(action);
            return true;
        }

        return false;
    }

    /// <summary>
    /// For each inflicted status, this records it, then tries this character's own forced stance.
    /// The first one that queues a change breaks the loop, so later statuses are neither recorded
    /// nor checked for enemies. Every enemy in the manager is also checked for a stance forced by
    /// the same status.
    /// </summary>
    private bool TryForceStance(List<InflictStatusInfo> statusesInflicted)
    {
        bool forcedStance = false;
        if (statusesInflicted.Count > 0)
        {
            foreach (InflictStatusInfo infoInflict in statusesInflicted)
            {
                m_battleAbilities.StatusInflicted(infoInflict.Status);

                GameStance forceStance = gameCharacter.GetImmediateForcedStance(infoInflict.Status);
                if (forceStance != null)
                {
                    if (TryForceStance(forceStance))
                    {
                        forcedStance = true;
                        break;
                    }
                }
                
                foreach (BattleCharacter enemy in GameManager.BattleManager.characterManager.enemies)
                {
                    forceStance = enemy.gameCharacter.GetImmediateForcedStance(infoInflict.Status);

                    if (forceStance != null)
                    {
                        enemy.TryForceStance(forceStance);
                    }
                }
            }
        }

        return forcedStance;
    }

    /// <summary>
    /// Queues a zero-cost stance change unless the character is already in that exact stance.
    /// </summary>
    public bool TryForceStance( GameStance forceStance )
    {
        if (gameCharacter.Stance != forceStance )
        {
            BattleAction action = new BattleActionChangeStance(this, forceStance, BattleAction.ActionCost.Non);
            BattleManager.Instance.turnManager.AddAction(action);
            return true;
        }
        
        return false;
    }

    public void Flee()
    {	
        BattleAction action = new BattleActionFlee( this, AbilityFlee.FleeType.Flee );
        BattleManager.Instance.turnManager.AddAction( action );
    }

    /// <summary>
    /// Raises the result as a battle event; OnBattleEvent below is the handler subscribed in the
    /// constructor, and it hands events to the game character.
    /// </summary>
    public void OnHitByAbility( AbilityResult result )
    {
        GameManager.BattleManager.DoBattleEvent( result );
    }

    public void OnBattleEvent( BattleEvent battleEvent )
    {
        gameCharacter.BattleEventUpdate( this, battleEvent );
    }

    public List<AbilityInfoStat> GetPossibleAbilities()
    {
        return GetStanceAbilities( gameCharacter.BattleStance );
    }

    /// <summary>
    /// A part flagged active-only-when-targetable contributes no abilities of its own while
    /// protected. The abilities of its subparts for the same stance index are appended in every
    /// case, so an unknown index yields only part abilities.
    /// </summary>
    public List<AbilityInfoStat> GetStanceAbilities( int stanceIndex )
    {
        List<AbilityInfoStat> abilities = new List<AbilityInfoStat>();

        GameStance stance = gameCharacter.GetStanceByIndex( stanceIndex );
        if ( stance != null )
        {
            if (m_partInfo == null || !m_partInfo.PartInfo.m_activeOnlyWhenTargetable || !m_partInfo.IsProtected() )
            {
                for (int i = 0; i < stance.equippedAbilityInfos.Count; ++i)
                {
                    abilities.Add(stance.equippedAbilityInfos[i]);
                }
            }
        }

        List<AbilityInfoStat> partAbilities = m_subParts.GetStanceAbilities(stanceIndex);
        for(int i = 0; i < partAbilities.Count; ++i)
        {
            abilities.Add(partAbilities[i]);
        }

        return abilities;
    }

    public int GetSPCost( BaseAbility ability )
    {
        return gameCharacter.GetSPCost( ability );
    }

    /// <summary>
    /// Checks run in order, and the first failure returns false. For SP, 10 current against a cost
    /// of 12 fails, while a cost of 10 passes.
    /// </summary>
    public bool CanUse( BaseAbility ability )
    {
        if ( !ability )
        {
            return false;
        }

        if ( !this.BattleAbilities.CanUse( ability.ID ) )
        {
            return false;
        }

        if ( ( CurrentSP - GetSPCost( ability ) ) < 0 )
        {
            return false;
        }

        if ( !GameManager.InventoryManager.CanUseItem( ability.itemRequired ) )
        {
            return false;
        }

        if ( !HasSpecialPoints( ability.fpValue ) )
        {
            return false;
        }

        if ( IsRestricted( ability ) )
        {
            return false;
        }

        if ( !AbilityManager.HasValidTargets( ability, this ) )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Zero or negative fp always passes; a positive amount needs a friend whose friendship holds
    /// that many special points.
    /// </summary>
    private bool HasSpecialPoints( int fp )
    {
        if ( fp > 0 )
        {
            if ( gameCharacter.HasFriend() )
            {
                if ( !gameCharacter.GetFriendship().HasSpecialPoints( fp ) )
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The ranged and melee checks use the ability type. The physical or magical check uses the
    /// component resolved for this character, with anything non-physical treated as magical; when
    /// no component is found, that check is skipped.
    /// </summary>
    private bool IsRestricted( BaseAbility ability )
    {
        if (ability.m_abilityType == BaseAbility.AbilityType.Ranged && gameCharacter.IsRestricted(BaseStatus.Restrictions.Ranged))
        {
            return true;
        }

        if (ability.m_abilityType == BaseAbility.AbilityType.Melee && gameCharacter.IsRestricted(BaseStatus.Restrictions.Melee))
        {
            return true;
        }

        AbilityComponent abilityComponent = ability.GetComponentForCharacter(gameCharacter);
        if (abilityComponent != null )
        {
            if (abilityComponent.m_statAttack.IsPhysical)
            {
                if (gameCharacter.IsRestricted(BaseStatus.Restrictions.Physical))
                {
                    return true;
                }
            }
            else
            if (gameCharacter.IsRestricted(BaseStatus.Restrictions.Magical))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rechecks CanUse so that nothing is spent when the ability is not usable. An item is consumed
    /// only when one is required, and special points only while in special mode.
    /// </summary>
    public void UseResources( BaseAbility ability )
    {
        if ( !CanUse( ability ) )
        {
            return;
        }

        if ( ability.itemRequired.type != BaseItem.Types.Null )
        {
            GameManager.InventoryManager.UseItem( ability.itemRequired );
        }

        ModifySP( -GetSPCost( ability ) );

        if (gameCharacter.IsInSpecialMode)
        {
            gameCharacter.GetFriendship().UseSpecialPoints(-ability.fpValue);
        }
    }

    public void SetDestroyed()
    {
        destroyed = true;
    }

    /// <summary>
    /// Unsubscribing stops further battle events from reaching this instance; the visuals and every
    /// part are disabled too.
    /// </summary>
    public void Disable()
    {
        if (!m_disabled)
        {
            m_disabled = true;
            GameManager.BattleManager.battleEventCallback -= OnBattleEvent;

            VisualManager.Disable();

            m_subParts.Disable();
        }
    }

    /// <summary>
    /// Parts go first, then this character's visuals, then Disable, so the events are cut only
    /// after visual teardown.
    /// </summary>
    public void DestroyCorpse()
    {
        if (!m_corpseDestroyed)
        {
            m_corpseDestroyed = true;

            m_subParts.DestroyCorpse();

            VisualManager.DestroyCorpse();

            Disable();
        }
    }

    /// <summary>
    /// Any value other than Melee maps to Melee, so 0 gives 1, 1 gives 0, and an unknown 5 gives 1.
    /// </summary>
    public static int GetOtherStance( int current )
    {
        if ( current == BattleStance.Melee )
        {
            return BattleStance.Ranged;
        }

        return BattleStance.Melee;
    }

    /// <summary>
    /// A dead character stops counting, but its parts are still told about the enemy action.
    /// </summary>
    public void CountEnemyAction()
    {
        if ( !IsDead )
        {
            m_activeActions++;
        }

        m_subParts.CountEnemyAction();
    }

    public List<BattleCharacter> GetTargets( bool includeDestroyed = false )
    {
        List<BattleCharacter> result = new List<BattleCharacter>( 10 );
        GetTargets( result, includeDestroyed );
        return result;
    }

    /// <summary>
    /// A destroyed character contributes nothing, not even its parts, unless includeDestroyed is
    /// set. A protected part leaves itself out but still adds its own parts.
    /// </summary>
    public void GetTargets( List<BattleCharacter> characters, bool includeDestroyed = false )
    {
        if ( !destroyed || includeDestroyed )
        {
            if ( m_partInfo == null || !m_partInfo.IsProtected() )
            {
                characters.Add( this );
            }

            m_subParts.GetTargets(characters, includeDestroyed);
        }
    }

    public List<BattleCharacter> GetCanBeHitTargets( BattleCharacter source, BaseAbility ability )
    {
        List<BattleCharacter> result = GetTargets();
        // Filters in place; the i-- after RemoveAt makes the element that shifted into slot i get
        // checked too.
        for ( int i = 0; i < result.Count; ++i )
        {
            if ( !result[i].CanBeHit( source, ability ) )
            {
                result.RemoveAt( i );
                i--;
            }
        }

        return result;
    }

    public bool HasValidTargets( BattleCharacter source, BaseAbility ability )
    {
        List<BattleCharacter> result = GetCanBeHitTargets( source, ability );
        return result.Count > 0;
    }

    /// <summary>
    /// The part's character gets its back-link first, so it already knows its parent by the time it
    /// appears in m_subParts.
    /// </summary>
    public void AttachBattlePart(BattlePartInfo battlePart)
    {
        battlePart.Character.SetSubPart(battlePart);

        m_subParts.Add(battlePart);
    }

    public void SetSubPart(BattlePartInfo partInfo)
    {
        m_partInfo = partInfo;
    }

    /// <summary>
    /// A part without independent stances hands the request to its parent, which may climb further;
    /// the root's ChangeStance then pushes the index down through its parts.
    /// </summary>
    public void RequestChangeStance(int newStanceIndex)
    {
        if (HasPartParent() && m_partInfo.PartInfo.m_independentStances == false)
        {
            m_partInfo.Parent.RequestChangeStance(newStanceIndex);
        }
        else
        {
            ChangeStance(newStanceIndex);
        }
    }

    /// <summary>
    /// Only a successful SetStance triggers anything; a visual transition plays only when the
    /// animation type changes, and all parts receive the same index.
    /// </summary>
    public void ChangeStance(int newStanceIndex)
    {
        BaseWeapon.WeaponType prevStanceType = gameCharacter.Stance.stanceInfo.m_animationType;

        if (gameCharacter.stances.SetStance(newStanceIndex))
        {
            BaseWeapon.WeaponType nextStanceType = gameCharacter.Stance.stanceInfo.m_animationType;

            UpdateCharacterToCurrentStance(prevStanceType != nextStanceType);

            m_subParts.ChangeStance(newStanceIndex);
        }
    }

    /// <summary>
    /// Transitions only when the new weapon is not visually equal to the old one; this overload
    /// does not forward the change to the parts.
    /// </summary>
    public void ChangeStance( GameStance newStance )
    {
        GameWeapon prevWeapon = gameCharacter.Stance.weapon;
        if ( gameCharacter.stances.SetStance( newStance ) )
        {
            GameWeapon nextWeapon = gameCharacter.Stance.weapon;
            UpdateCharacterToCurrentStance(!nextWeapon.IsVisuallyEqual(prevWeapon));
        }
    }

    private void UpdateCharacterToCurrentStance( bool doTransition )
    {
		VisualManager.MoveToStance(gameCharacter.GetWeaponSet(), doTransition);
    }
    
    /// <summary>
    /// Parts that share their parent's animations defer to it; others play locally and fan out to
    /// their own parts.
    /// </summary>
    public void RequestActionAnimation(AnimationManager.ActionAnimation action)
    {
        if (HasPartParent() && m_partInfo.PartInfo.m_individualAnimations == false)
        {
            m_partInfo.Parent.RequestActionAnimation(action);
        }
        else
        {
            PlayActionAnimation(action);
        }
    }

    public void PlayActionAnimation(AnimationManager.ActionAnimation action)
    {
        VisualManager.PlayActionAnimation(action);
        m_subParts.PlayActionAnimation(action);
    }

    public void RequestHitReactionAnimation(AnimationManager.GetHitAnimation hitReaction, AnimationManager.GetHitType hitReactionType)
    {
        if (HasPartParent() && m_partInfo.PartInfo.m_individualAnimations == false)
        {
            if (hitReaction == AnimationManager.GetHitAnimation.Death_Fall)
            {
                // Set before asking the parent, so that if the parent's fan-out reaches this part
                // with Critical_Hit, that one play is skipped. The flag then clears, and the local
                // Death_Fall below plays normally.
                m_ignoreNextAnimationRequest = true;
                m_partInfo.Parent.RequestHitReactionAnimation(AnimationManager.GetHitAnimation.Critical_Hit, hitReactionType);

                PlayHitReactionAnimation(hitReaction, hitReactionType);
            }
            else
            {
                m_partInfo.Parent.RequestHitReactionAnimation(hitReaction, hitReactionType);
            }
        }
        else
        {
            PlayHitReactionAnimation(hitReaction, hitReactionType);
        }
    }

    public void PlayHitReactionAnimation(AnimationManager.GetHitAnimation hitReaction, AnimationManager.GetHitType hitReactionType)
    {
        if (!m_ignoreNextAnimationRequest)
        {
            VisualManager.PlayHitReactionAnimation(hitReaction, hitReactionType);
            m_subParts.PlayHitReactionAnimation(hitReaction, hitReactionType);
        }
        else
        {
            m_ignoreNextAnimationRequest = false;
        }
    }

    /// <summary>
    /// Unlike action and hit reactions, any part with a parent defers here, whatever its animation
    /// flags.
    /// </summary>
    public void RequestVictoryAnimation()
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestVictoryAnimation();    
        }
        else
        {
            PlayVictoryAnimation();
        }
    }

    public void PlayVictoryAnimation()
    {
        // Only an active character plays the victory animation itself, but its parts are always
        // asked.
        if (IsActive)
        {
            VisualManager.PlayVictoryAnimation();
        }
        m_subParts.PlayVictoryAnimation();
    }

    public void RequestFleeAnimation()
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestFleeAnimation();
        }
        else
        {
            PlayFleeAnimation();
        }
    }

    public void PlayFleeAnimation()
    {
        VisualManager.PlayFleeAnimation();
        m_subParts.PlayFleeAnimation();
    }

    public void RequestSpawnAnimation()
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestSpawnAnimation();
        }
        else
        {
            PlaySpawnAnimation();
        }
    }

    public void PlaySpawnAnimation()
    {
        VisualManager.PlaySpawnAnimation();
        m_subParts.PlaySpawnAnimation();
    }

    public void RequestDeactivateCharacterEffects()
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestDeactivateCharacterEffects();
        }
        else
        {
            DeactivateCharacterEffects();
        }
    }

    public void DeactivateCharacterEffects()
    {
        VisualManager.DeactivateCharacterEffects();
        m_subParts.DeactivateCharacterEffects();
    }

    public bool HasParts()
    {
        return m_subParts.Count > 0;
    }

    public bool HasPartParent()
    {
        return m_partInfo != null && m_partInfo.Parent != null;
    }

    /// <summary>
    /// Skipped for a part flagged as attached to its parent. A root or detached part moves itself
    /// and forwards the same movement to its parts.
    /// </summary>
    public void Move(float delay, Vector3 targetPosition, float time, iTween.EaseType easeType)
    {
        if (!HasPartParent() || m_partInfo.PartInfo.m_attachedToParent==false)
        {
            VisualManager.DoMovement(delay, targetPosition, time, easeType);
            m_subParts.DoMovement(delay, targetPosition, time, easeType);
        }
    }

    /// <summary>
    /// Climbs all the way to the root before any movement happens.
    /// </summary>
    public void RequestMove(float delay, Vector3 targetPosition, float time, iTween.EaseType easeType)
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestMove(delay, targetPosition, time, easeType);
        }
        else
        {
            Move(delay, targetPosition, time, easeType);
        }
    }

    public void RequestLookTo(Vector3 target, float time)
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestLookTo(target, time);
        }
        else
        {
            LookTo( target, time );
        }
    }

    /// <summary>
    /// Same attached-part rule as Move; a part attached to its parent does not turn itself.
    /// </summary>
    public void LookTo(Vector3 target, float time)
    {
        if (HasPartParent() == false || m_partInfo.PartInfo.m_attachedToParent == false)
        {
            VisualManager.LookTo(target, time);
            m_subParts.LookTo(target, time);
        }
    }

    public void RequestRotateTo(Vector3 target, float time)
    {
        if (HasPartParent())
        {
            m_partInfo.Parent.RequestRotateTo(target, time);
        }
        else
        {
            RotateTo(target, time);
        }
    }

    public void RotateTo(Vector3 target, float time)
    {
        if (HasPartParent() == false || m_partInfo.PartInfo.m_attachedToParent == false)
        {
            VisualManager.RotateTo(target, time);
            m_subParts.RotateTo(target, time);
        }
    }

    /// <summary>
    /// Collects the visual parts removed from this character and from every subpart into one list
    /// for the caller.
    /// </summary>
    public List<VisualCharacterPart> DestroyParts()
    {
        List<VisualCharacterPart> destroyList = VisualManager.DestroyRemainingParts();
        List<VisualCharacterPart> subDestroyList = m_subParts.Destroy();
        for (int i = 0; i < subDestroyList.Count; ++i)
        {
            destroyList.Add(subDestroyList[i]);
        }

        return destroyList;
    }

    /// <summary>
    /// Exit is allowed exactly while special mode is on.
    /// </summary>
    public bool CanExitSpecialStance()
    {
        return gameCharacter.IsInSpecialMode;
    }

    /// <summary>
    /// The friendship-alive check runs before m_currentFriendship is read; the other conditions are
    /// that the friendship permits special, a valid special stance exists and special mode is not
    /// already on.
    /// </summary>
    public bool CanEnterSpecialStance()
    {
        if ( !gameCharacter.IsFriendshipAlive() )
        {
            return false;
        }

        if ( !m_currentFriendship.m_friendship.CanEnterSpecial() )
        {
            return false;
        }

        if (!gameCharacter.stances.HasValidSpecialStance())
        {
            return false;
        }

        if ( gameCharacter.IsInSpecialMode )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Spawns one status template for each target, including destroyed ones and parts, and then
    /// pushes the first update.
    /// </summary>
    public void InitStatusGUI()
    {
        List<BattleCharacter> statusTargets = GetTargets(true);
        for (int i = 0; i < statusTargets.Count; i++) 
        {
            GUITemplate template = GameManager.BattleManager.controls.SpawnStatusGUI();
            statusTargets[i].InitStatusGUI(template);
        }

        UpdateStatusGUI();
    }

    /// <summary>
    /// Every target, parts included, receives the same sibling index.
    /// </summary>
    public void SetStatusGUISiblingIndex(int index)
    {
        List<BattleCharacter> statusTargets = GetTargets(true);
        for (int i = 0; i < statusTargets.Count; ++i )
        {
            statusTargets[i].SetStatusGUISiblingIndexPart(index);
        }
    }

    public void SetStatusGUISiblingIndexPart(int index)
    {
        if (m_statusGUI != null)
        {
            m_statusGUI.transform.SetSiblingIndex(index);
        }
    }

    private void InitStatusGUI( GUITemplate template )
    {
        m_statusGUI = template;

        // The status view hangs above the head socket at height plus status offset; the HP bar is
        // scaled per character and starts at current over maximum health.
        GameManager.GUIManager.m_guiCallManager.AddGUICall(m_statusGUI, new Hashtable(){
            { GUIStrings.Status, new ViewData( ViewData.Action.WorldOffset, 
                Vector3.up * (view.VisualCharacter.Height + view.VisualCharacter.m_statusOffset),
                view.VisualCharacter.Sockets.GetSocket( CharacterSocketInfo.Socket.Head ) ) },
            { GUIStrings.HPBar, new ViewData( 
                new ViewDataAction( ViewData.Action.Scale, view.VisualCharacter.lifebarScale ), 
                new ViewDataAction( ViewData.Action.Non, (float)CurrentHealth / (float)GetMaxHealth() ) ) }
            });
    }

    /// <summary>
    /// Includes destroyed targets, so their GUIs also get hidden.
    /// </summary>
    public void UpdateStatusGUI()
    {
        List<BattleCharacter> statusTargets = GetTargets(true);
        for (int i = 0; i < statusTargets.Count; i++)
        {
            statusTargets[i].UpdateStatusGUIPart();
        }
    }

    private void UpdateStatusGUIPart()
    {
        if (m_statusGUI != null)
        {
            // Shown only with a registered view and a living character; otherwise both elements
            // get SetActive false without a value.
            bool visible = this.view != null && !IsDead;

            Hashtable arguments = null;
            if (visible)
            {
                arguments = new Hashtable() { 
                    { GUIStrings.StatusIcons, new ViewData( ViewData.Action.SetActive, visible, FoMViews.StatusIconListView( gameCharacter ) ) },
                    { GUIStrings.HPBar, new ViewData( ViewData.Action.SetActive, visible, (float)CurrentHealth / (float)GetMaxHealth()) } 
                };
            }
            else
            {
                arguments = new Hashtable() { 
                    { GUIStrings.HPBar, new ViewData( ViewData.Action.SetActive, visible ) },
                    { GUIStrings.StatusIcons, new ViewData( ViewData.Action.SetActive, visible) },
                };
            }

            GameManager.GUIManager.m_guiCallManager.AddGUICall( m_statusGUI, arguments );
        }
    }

    /// <summary>
    /// Debug readout of the slot, the queue wait and the cached speed, which is the value the queue
    /// actually uses.
    /// </summary>
    public void OnDebugGUI()
    {
        GUILayout.Label(Name);
        GUILayout.Label(string.Format("{0}: {1}", "Current Slot", currentSlot));
        GUILayout.Label(string.Format("{0}: {1}", "Current Queue Time", m_currentQueueTime));
        GUILayout.Label(string.Format("{0}: {1}", "Current Speed", m_currentSpeed));
    }
}
