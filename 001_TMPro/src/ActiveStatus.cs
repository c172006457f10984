/*
 * Runs a status once it is on a character in battle. It matches the statuses it cures or negates,
 * turns battle events into queued actions, and tells the caller when the status should end.
 * BattleEventUpdate is the per-event entry point: it reads the activation, counter-attack and
 * requirement data from BaseStatus and adds trap, damage-over-time or counter actions to
 * BattleManager.Instance.turnManager. The nested EndConditionSystem is checked separately and
 * returns flag bits saying whether to end the status, count one activation, or also run
 * end-of-status components. LoadChild and UnLoadChild load and release every asset the status
 * references, in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Effect state applied to a character, created from BaseStatus.
//buff - Increase in Stat.
//debuff - Decrease in Stat.
//Effect up for a specified amount of turns.
//Can also have a death turn and a counter on how close it is to death.
//Ex: freeze - Character frozen for two turns, bubble - blind initially, then second turn take double damage, third airborne
public class ActiveStatus : BaseStatus
{
    public EndConditionSystem endConditionSystem = new EndConditionSystem();

    public List<int> curesList = new List<int>();//List of statuses that can be cured by this status, support UU numbers
    public List<int> negatesList = new List<int>();//List of statuses that can be negated by this status, support UU numbers

    /// <summary>
    /// Returns true on the first negatesList entry that FoMGUID.IsID matches against statusID; an
    /// empty list negates nothing.
    /// </summary>
    public bool Negates(int statusID)
    {
        for (int i = 0; i < negatesList.Count; i++)
        {
            if (FoMGUID.IsID(negatesList[i], statusID))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan as Negates but over curesList; the two lists are separate, so one ID can appear in
    /// both.
    /// </summary>
    public bool Cures(int statusID)
    {
        for (int i = 0; i < curesList.Count; i++)
        {
            if (FoMGUID.IsID(curesList[i], statusID))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Called for each battle event while the status is on currentCharacter. Each ability
    /// activation whose listener accepts the event queues its own action, so one event can queue
    /// several. The counter attack is then checked once. A null statusSource skips the source
    /// requirement check instead of failing it.
    /// </summary>
    public void BattleEventUpdate(BattleCharacter currentCharacter, BattleCharacter statusSource, BattleEvent battleEvent)
    {
        for (int i = 0; i < m_abilityActivations.Count; i++)
        {
            if (m_abilityActivations[i].m_combatEventListener.DoEventListener(currentCharacter, battleEvent))
            {
                // The requirement is checked against the status source, not the holder, and
                // failing it skips only this activation.
                if (statusSource != null && !m_abilityActivations[i].m_abilityComponent.m_characterRequirements.IsRequirementMet(statusSource.gameCharacter))
                {
                    continue;
                }

                // Trap reactions also receive the ability from the triggering event; other
                // activations are queued as BattleActionDot without it.
                if (m_abilityActivations[i].m_trapReaction)
                {
                    BattleManager.Instance.turnManager.AddAction(new BattleActionTrap(currentCharacter, statusSource, battleEvent.ability, m_abilityActivations[i].m_abilityComponent, this));
                }
                else
                {
                    BattleManager.Instance.turnManager.AddAction(new BattleActionDot(currentCharacter, statusSource, m_abilityActivations[i].m_abilityComponent, this));
                }
            }
        }

        if (m_counterAttack.m_combatListener.DoEventListener(currentCharacter, battleEvent))
        {
            // Lets the counter run unless the event is a hit made by a counter ability, so a
            // counter hit cannot start another counter. Non-hit events and hits with no ability
            // always pass.
            if (battleEvent.mainEvent != BattleEvent.MainEvent.Action_Hit || battleEvent.result.m_ability == null || !battleEvent.result.m_ability.m_isCounterAbility)
            {
                // Range(0, 100) returns 0 to 99, so an m_activationChance of 100 passes every roll
                // and 25 passes on rolls 0 through 25.
                if (UnityEngine.Random.Range(0, 100) <= m_counterAttack.m_activationChance)
                {
                    BaseAbility ability = DatabaseLoader.Abilities.GetAsset(m_counterAttack.m_abilityID);

                    BattleAction action = null;
                    // On a hit, the hit character readies the counter aimed back at the hit's
                    // source, and only when source.CanBeHit(hit character, ability) returns true.
                    // Any other event, or a hit with no hit character, has the status holder ready
                    // the ability through the two-argument constructor.
                    if (battleEvent.mainEvent == BattleEvent.MainEvent.Action_Hit && battleEvent.result.hitCharacter != null)
                    {
                        if (battleEvent.result.source.battleCharacter.CanBeHit(battleEvent.result.hitCharacter.battleCharacter, ability))
                        {
                            action = new BattleActionAbilityReady(battleEvent.result.hitCharacter.battleCharacter, ability, battleEvent.result.source.battleCharacter);
                        }
                    }
                    else
                    {
                        action = new BattleActionAbilityReady(currentCharacter, ability);
                    }

                    BattleManager.Instance.turnManager.AddAction(action);
                }
            }
        }
    }

    /// <summary>
    /// Queues a switch to the opposite stance only when the event's source is on a different side
    /// from character.
    /// </summary>
    private void ForceStanceChange(BattleCharacter character, BattleEvent battleEvent)
    {
        BattleCharacter sourceCharacter = GameManager.BattleManager.characterManager.GetCharacter(battleEvent.result.source);
        if (character.Side != sourceCharacter.Side)
        {
            BattleAction action = new BattleActionChangeStance(character, BattleCharacter.GetOtherStance(character.Stance));
            BattleManager.Instance.turnManager.AddAction(action);
        }
    }

    public bool IsRequirementMet(GameCharacter gameCharacter)
    {
        return m_statusRequirements.IsRequirementMet(this, gameCharacter);
    }
    public bool HasRequirements()
    {
        return m_statusRequirements.HasRequirements();
    }

    public bool HasEndConditions()
    {
        return endConditionSystem.HasEndConditions();
    }

    /// <summary>
    /// Searches ability activation components first and then end-of-status components, returning on
    /// the first one that reports the ID.
    /// </summary>
    public bool UsesStatus(int statusID)
    {
        for (int i = 0; i < m_abilityActivations.Count; i++)
        {
            if (m_abilityActivations[i].m_abilityComponent.UsesStatus(statusID))
            {
                return true;
            }
        }
        for (int i = 0; i < m_endofStatusActivations.Count; i++)
        {
            if (m_endofStatusActivations[i].UsesStatus(statusID))
            {
                return true;
            }
        }
        return false;
    }

    public bool UsesEffect(int effectID)
    {
        for (int i = 0; i < m_abilityActivations.Count; i++)
        {
            if (m_abilityActivations[i].m_abilityComponent.UsesEffect(effectID))
            {
                return true;
            }
        }
        for (int i = 0; i < m_endofStatusActivations.Count; i++)
        {
            if (m_endofStatusActivations[i].UsesEffect(effectID))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares only the counter attack and final attack IDs; abilities inside activation
    /// components are not searched here.
    /// </summary>
    public bool UsesAbility(int abilityID)
    {
        if (FoMGUID.IsID(abilityID, m_counterAttack.m_abilityID))
        {
            return true;
        }
        if (FoMGUID.IsID(abilityID, m_finalAttack.m_onDeathAbilityID))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Loads the constant effect and get-hit effect when their lookups return one, then each
    /// activation component, each end-of-status component and the final attack ability.
    /// </summary>
    protected override void LoadChild()
    {
        if (Effect)
        {
            Effect.Load();
        }
        if (GetHitEffect)
        {
            GetHitEffect.Load();
        }

        for (int i = 0; i < m_abilityActivations.Count; i++)
        {
            m_abilityActivations[i].m_abilityComponent.Load();
        }

        for (int i = 0; i < m_endofStatusActivations.Count; i++)
        {
            m_endofStatusActivations[i].Load();
        }

        if (m_finalAttack.DeathAbility)
        {
            m_finalAttack.DeathAbility.Load();
        }


    }
    /// <summary>
    /// Releases the same assets as LoadChild, in the same order.
    /// </summary>
    protected override void UnLoadChild()
    {
        if (Effect)
        {
            Effect.UnLoad();
        }
        if (GetHitEffect)
        {
            GetHitEffect.UnLoad();
        }
        for (int i = 0; i < m_abilityActivations.Count; i++)
        {
            m_abilityActivations[i].m_abilityComponent.UnLoad();
        }
        for (int i = 0; i < m_endofStatusActivations.Count; i++)
        {
            m_endofStatusActivations[i].UnLoad();
        }
        if (m_finalAttack.DeathAbility)
        {
            m_finalAttack.DeathAbility.UnLoad();
        }
    }

    [Serializable]
    public class EndConditionSystem
    {
        /// <summary>
        /// Single-bit values (1, 2, 4), so one result can carry several. Activators that do not use
        /// activations set End, those that do set Count, and those with m_activateEndComponents
        /// also set Activate.
        /// </summary>
        public enum EndType
        {
            End = 1 << 0,
            Count = 1 << 1,
            Activate = 1 << 2,
        }
        public int m_numberOfActivations = 1;

        public List<EndConditionActivator> m_endConditionActivators = new List<EndConditionActivator>();

        /// <summary>
        /// True if any activator ends on a combat event the holder performs itself, as decided by
        /// EndConditionActivator.WillAutoEndDuringBattle.
        /// </summary>
        public bool WillAutoEndDuringBattle()
        {
            for (int i = 0; i < m_endConditionActivators.Count; i++)
            {
                if (m_endConditionActivators[i].WillAutoEndDuringBattle())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every activator is evaluated and rolls its own chance even after an earlier one has
        /// fired, so their flags combine. Example: a firing counting activator with
        /// m_activateEndComponents plus a firing plain activator gives Count, Activate and End; no
        /// firing activator gives 0.
        /// </summary>
        public EndType DoEndCondition(BattleCharacter character, BattleEvent battleEvent, GameCharacter source)
        {
            EndType retVal = 0;
            for (int i = 0; i < m_endConditionActivators.Count; i++)
            {
                if (m_endConditionActivators[i].DoEndCondition(character, battleEvent, source))
                {
                    if (m_endConditionActivators[i].m_useActivations)
                    {
                        retVal = retVal.Set(EndType.Count);
                    }
                    else
                    {
                        retVal = retVal.Set(EndType.End);
                    }

                    if (m_endConditionActivators[i].m_activateEndComponents)
                    {
                        retVal = retVal.Set(EndType.Activate);
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns false as soon as one activator's At_Stat requirement is already met by
        /// character; an empty list returns true.
        /// </summary>
        public bool CanBeActive(GameCharacter character)
        {
            for (int i = 0; i < m_endConditionActivators.Count; i++)
            {
                if (!m_endConditionActivators[i].CanBeActive(character))
                {
                    return false;
                }
            }
            return true;
        }
        public bool UsesActivations()
        {
            for (int i = 0; i < m_endConditionActivators.Count; i++)
            {
                if (m_endConditionActivators[i].m_useActivations)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasEndConditions()
        {
            return m_endConditionActivators.Count > 0;
        }

        /// <summary>
        /// Example: with m_numberOfActivations 3 and at least one activator using activations,
        /// returns 3. If none uses activations it returns 0, whatever m_numberOfActivations holds.
        /// </summary>
        public int GetNeededActivations()
        {
            for (int i = 0; i < m_endConditionActivators.Count; i++)
            {
                if (m_endConditionActivators[i].m_useActivations)
                {
                    return m_numberOfActivations;
                }
            }
            return 0;
        }

        [Serializable]
        public class EndConditionActivator
        {
            public enum EndCondition
            {
                CombatEvents,
                At_Stat,
                Source_Event,
            }

            public enum SourceCondition
            {
                Death,
                Stance_Change,
            }

            public EndCondition m_endCondition;
            public SourceCondition m_sourceCondition;

            public bool m_useActivations;
            public CombatEventListener m_combatEventListener = new CombatEventListener();
            public StatModSystem.StatRequirements m_curedAtStat = new StatModSystem.StatRequirements();
            public int m_endChance = 100;
            public bool m_activateEndComponents = true;

            public bool DoEndCondition(BattleCharacter character, BattleEvent battleEvent, GameCharacter source)
            {
                // The condition is checked first, so the roll happens only on matching events.
                // Range(1, 100) yields 1 to 99, so an m_endChance of 100 always passes and 30
                // passes on 30 of the 99 values.
                return IsEndCondition(character, battleEvent, source) && UnityEngine.Random.Range(1, 100) <= m_endChance;
            }

            /// <summary>
            /// At_Stat never fires here and only matters through CanBeActive. Source_Event returns
            /// false when source is null.
            /// </summary>
            private bool IsEndCondition(BattleCharacter character, BattleEvent battleEvent, GameCharacter source)
            {
                if (m_endCondition == EndCondition.CombatEvents)
                {
                    if (m_combatEventListener.DoEventListener(character, battleEvent))
                    {
                        return true;
                    }
                }
                else if (m_endCondition == EndCondition.Source_Event && source != null)
                {
                    return IsSourceCondition(battleEvent, source);
                }
                return false;
            }

            /// <summary>
            /// Death fires when the source is the hit character of a hit whose result applies
            /// death. Stance_Change fires when the source performs an action whose action event is
            /// Stance.
            /// </summary>
            private bool IsSourceCondition(BattleEvent battleEvent, GameCharacter source)
            {
                if (m_sourceCondition == SourceCondition.Death)
                {
                    if (battleEvent.mainEvent.IsSet(BattleEvent.MainEvent.Action_Hit) && battleEvent.result.hitCharacter == source && battleEvent.result.DoesApplyDeath())
                    {
                        return true;
                    }
                }
                else if (m_sourceCondition == SourceCondition.Stance_Change)
                {
                    if (battleEvent.mainEvent.IsSet(BattleEvent.MainEvent.Action_Performed) && battleEvent.character.gameCharacter == source && battleEvent.actionEvent == BattleEvent.ActionEvent.Stance)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Only At_Stat activators can block the status; any other condition type returns true.
            /// </summary>
            public bool CanBeActive(GameCharacter character)
            {
                return !(m_endCondition == EndCondition.At_Stat && m_curedAtStat.IsRequirementMet(character));
            }

            /// <summary>
            /// Needs all three: a combat-event condition, a listener that includes
            /// Action_Performed, and a source type that includes Self.
            /// </summary>
            public bool WillAutoEndDuringBattle()
            {
                if (m_endCondition.IsSet(EndConditionActivator.EndCondition.CombatEvents) && m_combatEventListener.m_combatEvents.IsSet(BattleEvent.MainEvent.Action_Performed) && m_combatEventListener.m_sourceType.IsSet(GameCharacter.CharacterType.Self))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
