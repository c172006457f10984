/*
 * Defines a character trait asset: status immunities, perks, target restrictions per ability type,
 * a stat modification and a rule for forcing a stance. The stance is forced by the presence of a
 * status ID, either on the character or its status, or on any player in the current battle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static Stats;
[Serializable]
public class CharacterRequirements
{
    public StatModSystem.StatRequirements m_statRequirements = new StatModSystem.StatRequirements();

    /// <summary>
    /// Only the character's stat requirements are checked. The status argument is not used.
    /// </summary>
    public bool IsRequirementMet(ActiveStatus currentStatus, GameCharacter currentCharacter)
    {
        return m_statRequirements.IsRequirementMet(currentCharacter);
    }

    public bool HasRequirements()
    {
        return m_statRequirements.Count > 0;
    }
}

public class CharacterTrait : BaseAsset
{
    [SerializeField]
    public BaseCharacter.StatusImmunities statusImmunities = new BaseCharacter.StatusImmunities();

    /// <summary>
    /// Not read by any method shown here.
    /// </summary>
    public int sourceStatusRequirement;
    /// <summary>
    /// Status ID whose presence triggers the forced stance.
    /// </summary>
    public int forceStatusID;

    /// <summary>
    /// Stance index passed to GameCharacter.GetStanceByIndex.
    /// </summary>
    public int forceStance;
    /// <summary>
    /// When true, presence is tested across the battle's players rather than on the given
    /// character.
    /// </summary>
    public bool forceStanceOnTarget;
    public bool forceStanceImmediate;

    public List<int> perks = new List<int>();

    public TargetRestrictions targetResitrictions = new TargetRestrictions();
    public StatModSystem.StatModification statModification = new StatModSystem.StatModification();

    public bool IsImmune(ActiveStatus status)
    {
        return statusImmunities.IsImmune(status);
    }

    /// <summary>
    /// Checks based on forceType off the trait vs status(if not null) or target(if forceType is forced on)
    /// </summary>
    public GameStance GetForcedStance(GameCharacter character, ActiveStatus status = null)
    {
        // Both branches return the same stance of the given character. They differ only in where
        // the status is searched for, and null means no stance is forced.
        if (forceStanceOnTarget)
        {
            if (ShouldForceFromTarget())
            {
                return character.GetStanceByIndex(forceStance);
            }
        }
        else
        {
            if (ShouldForce(character, status))
            {
                return character.GetStanceByIndex(forceStance);
            }
        }
        return null;
    }

    bool ShouldForce(GameCharacter source, ActiveStatus status = null)
    {
        if (forceStanceOnTarget)
        {
            //Don't bother if this trait should be forced on the target;
            return false;
        }

        // When a status is given, only its ID is compared, and the character's own statuses are
        // not searched.
        if (status != null)
        {
            return status.ID == forceStatusID;
        }

        // Builds the full status list of the character and searches it for the trigger status ID.
        GameStatuses.ActiveStatusController foundStatus = source.statuses.CreateAllStatusList().Find((x) => x.status.ID == forceStatusID);
        if (foundStatus != null)
        {           
            return true;
        }
        return false;
    }

    bool ShouldForceFromTarget()
    {
        if (!forceStanceOnTarget)
        {
            return false;
        }

        // Reads the players from the active BattleManager, so this needs a battle in progress.
        // Returns on the first player carrying the status.
        List<BattleCharacter> battleCharacters = GameManager.BattleManager.characterManager.players;
        foreach (var character in battleCharacters)
        {
            GameStatuses.ActiveStatusController foundStatus = character.gameCharacter.statuses.CreateAllStatusList().Find((x) => x.status.ID == forceStatusID);
            if (foundStatus != null)
            {
                return true;
            }
        }
        return false;
    }
}

[Serializable]
public class TargetRestrictions : EnumDictionary<BaseAbility.AbilityType,TargetRestrictions.TargetRestriction>
{
	[Serializable]
    public class TargetRestriction
    {
        /// <summary>
        /// The order matters: GetTargetRestriction treats a higher enum value as more severe.
        /// </summary>
        public enum Restriction
        {
            Normal,
            Miss,
            Illegal,
        }
        public Restriction restriction;
    }

    /// <summary>
    /// Returns the most severe restriction among the entries whose key BitmaskHelper.IsSet matches
    /// against actionType, and never lowers the value passed in. If Miss then Illegal then Normal
    /// match, the result is Illegal.
    /// </summary>
    public TargetRestriction.Restriction GetTargetRestriction(BaseAbility.AbilityType actionType, TargetRestriction.Restriction currentRestriction = TargetRestriction.Restriction.Normal)
    {

        foreach (var keyPair in this)
        {
            if (BitmaskHelper.IsSet(actionType,keyPair.Key))
            {
                if((int)keyPair.Value.restriction > (int)currentRestriction)
                {
                    currentRestriction = keyPair.Value.restriction;
                }
            }
        }

        return currentRestriction;
    }
}
