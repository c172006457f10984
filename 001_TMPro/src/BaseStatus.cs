/*
 * Holds the shared data for every status: display and animation settings, restriction flags,
 * control changes, effect placement, and the data blocks for activations, counters, final attacks,
 * target and cost overrides, stat changes, boosts and reflection. Effect assets are stored as
 * integer IDs and resolved through DatabaseLoader each time they are read. Static helpers resolve
 * the death and weak statuses from GlobalSettings, and instance helpers answer questions about the
 * stat modification and the final attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Base definition for all status effects in the game.
//Can be "active" - applied to a character during battle
//Can be "passive" - has an equip condition for gear
//Can be both active and passive
public class BaseStatus : BaseIconAsset
{
    public int priority;
    public bool m_displayWhenApplied = true;
    public bool stackable;
    public bool treatAsDead;

    public bool m_positiveEffect;
    public bool m_allowFinalAttack;
    public AnimationManager.AnimationSpeed animationSpeed;
    public AnimationManager.AnimationIdleType animationIdleType = AnimationManager.AnimationIdleType.None;
    public Restrictions restrictions;

    public int materialEffectID;

    public List<AbilityActivation> m_abilityActivations = new List<AbilityActivation>();
    public List<AbilityComponent> m_endofStatusActivations = new List<AbilityComponent>();

    public CounterAttack m_counterAttack;

    public FinalAttack m_finalAttack;

    public enum StatusTag
    {
        None,
        Taunting,
    }
    public StatusTag tag;

    public TargetOverrideSystem m_targetOverride;

    public BattleActionCostOverrideSystem m_actionCostOverride = new BattleActionCostOverrideSystem();

    public StatModSystem.StatModification statModification;

    public AttackModification m_attackModification;

    public StatusBoostSystem m_boost;

    /// <summary>
    /// Each value is a single bit, so several restrictions can be combined in one field;
    /// GetTotalRestriction compares the field against every bit.
    /// </summary>
    public enum Restrictions
    {
        Magical = 1 << 0,
        Ranged = 1 << 1,
        Physical = 1 << 2,
        Stance = 1 << 3,
        Special = 1 << 4,
        Item = 1 << 5,
        Melee = 1 << 6,
        Flee = 1 << 7,
    }

    //Handles toggling changes to control
    public bool toggleSide;
    public bool toggleControl;
    public enum SetControlType
    {
        None,           //Persist original
        AI,             //Forcable set to AI
        Player,         //Forcable set to player
        Toggle,         //Swap Control
    }
    public SetControlType m_setControl;


    //Handle Effects for the status
    public int effect;

    public enum EffectPosition
    {
        Socket,
        Position,
    }
    public EffectPosition m_effectPosition;
    public CharacterSocketInfo.Socket socket;
    public Vector3 m_effectOffset;

    //Handles recieved actions for special actions, chance action, counter attack, dot, add effect, death effect
    public int getHitEffect;
    public CharacterSocketInfo.Socket getHitSocket;
    public AnimationManager.GetHitAnimation getHitAnimation;

    //Used to override the hit animation
    public AnimationManager.GetHitAnimation m_getHitAnimationOverride;
    public bool m_overrideGetHitAnimation;

    //Handles reflecting statuses/actions/abilities
    public StatusReflection m_statusReflection;

    public StatModSystem.SimpleStatModification statRequirement = new StatModSystem.SimpleStatModification();

    public StatusRequirements m_statusRequirements = new StatusRequirements();

    /// <summary>
    /// Looked up in DatabaseLoader from the effect ID on every read, not cached.
    /// </summary>
    public ConstantEffect Effect
    {
        get { return DatabaseLoader.ConstantEffects.GetAsset(effect); }
    }

    public AbilityEffect GetHitEffect
    {
        get { return DatabaseLoader.AbilityEffects.GetAsset(getHitEffect); }
    }

    public static int GetDeathID()
    {
        return DatabaseLoader.GlobalSettings.deathID;
    }
    /// <summary>
    /// Resolves the death status from the ID held in GlobalSettings; GetWeak does the same with the
    /// weak ID.
    /// </summary>
    public static ActiveStatus GetDeath()
    {
        return DatabaseLoader.ActiveStatuses.GetAsset(GetDeathID());
    }

    /// <summary>
    /// True when the stat modification has an entry keyed on Speed.
    /// </summary>
    public bool IsSpeedModifier()
    {
        return statModification.ContainsKey(Stats.Ability.Speed);
    }
    public static int GetWeakID()
    {
        return DatabaseLoader.GlobalSettings.weakID;
    }
    public static ActiveStatus GetWeak()
    {
        return DatabaseLoader.ActiveStatuses.GetAsset(GetWeakID());
    }
    /// <summary>
    /// Builds a new list on each call, holding the death ID followed by the weak ID.
    /// </summary>
    public static List<int> GetSpecialStatusIDs()
    {
        List<int> retVal = new List<int>();

        retVal.Add(GetDeathID());
        retVal.Add(GetWeakID());

        return retVal;
    }

    /// <summary>
    /// Applies this status's stat modification to stat for the given stat reference, whatever its
    /// modification type.
    /// </summary>
    public int GetModifiedStat(Stats.StatRef info, int stat)
    {
        return statModification.GetModifiedStatAnyModType(info, stat);
    }

    public bool ModifiesStat(Stats.StatRef info)
    {
        return statModification.ContainsKey(info);
    }

    /// <summary>
    /// Pairs one combat event listener with the ability component it queues; m_trapReaction chooses
    /// the trap action over the damage-over-time action in ActiveStatus.BattleEventUpdate.
    /// </summary>
    [Serializable]
    public class AbilityActivation
    {
        public bool m_trapReaction;
        public CombatEventListener m_combatEventListener = new CombatEventListener();
        public AbilityComponent m_abilityComponent = new AbilityComponent();
    }

    /// <summary>
    /// Needs both the requested timing and a death ability ID that FoMGUID.IsEmpty does not report
    /// as empty; a matching timing with an empty ID returns false.
    /// </summary>
    public bool HasFinalAttack(FinalAttack.Timing timing)
    {
        if (m_finalAttack.m_timing == timing && !FoMGUID.IsEmpty(m_finalAttack.m_onDeathAbilityID))
        {
            return true;
        }
        return false;
    }

    public BaseAbility GetFinalAttack()
    {
        return DatabaseLoader.Abilities.GetAsset(m_finalAttack.m_onDeathAbilityID);
    }

    /// <summary>
    /// Casting ~0 sets every bit, so this asks IsAllSet whether restrictions covers a value with
    /// all bits set.
    /// </summary>
    public bool GetTotalRestriction()
    {
        Restrictions restriction = (Restrictions)(~0);
        return restrictions.IsAllSet(restriction);
    }
}
