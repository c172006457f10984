/*
 * Holds filters that decide whether a status overrides the target of an incoming ability. Each
 * check works on either an AbilityAction or an AbilityResult, depending on m_overrideType. Both
 * DoesOverride overloads return false unless the override type matches their input. They then test
 * the source relationship, ability type, mod traits and formulas against the filter fields in
 * turn. TargetOverride is the small object that carries the new target and an
 * OverrideFormulaTarget once an override applies.
 */
using System;

//Data Driven Class used to Change/Override targets of statuses.
//Applied in BaseStatus in column TargetOverride
[Serializable]
public class TargetOverrideSystem
{
    public enum OverrideType
    {
        Non,
        Result,
        Ability
    }
    public OverrideType m_overrideType;

    public enum OverrideFormulaTarget
    {
        Original,
        Override
    }
    public OverrideFormulaTarget m_formulaTarget;

    public enum DamageType
    {
        Damage,   //Change to taking damage
        Restore,  //Change to restore
        Any,      //Either Damage or Restore
    }
    public DamageType m_damageType;

    /// <summary>
    /// These filter fields default to every bit set, and each is tested against the incoming value
    /// with IsAnySet.
    /// </summary>
    public GameCharacter.CharacterType m_sourceType = (GameCharacter.CharacterType)(~0);
    public BaseAbility.AbilityType m_actionTrait = (BaseAbility.AbilityType)(~0);
    public AbilityComponent.ModInfo.ModTrait m_modTrait = (AbilityComponent.ModInfo.ModTrait)(~0);
    public BaseAbility.ModifyStatFormula m_formula = (BaseAbility.ModifyStatFormula)(~0);
    public BaseAbility.Formula m_formulas = (BaseAbility.Formula)(~0);

    public AbilityResult.Mode m_mode = AbilityResult.Mode.Damage;
    public AbilityResult.HitType m_hitType = AbilityResult.HitType.Normal;

    /// <summary>
    /// Only Ability overrides with a non-null component get past the first check. The last step
    /// reads IsDamaging: Damage needs it true, Restore needs it false, and Any accepts either, so
    /// Any returns true whenever the earlier filters pass.
    /// </summary>
    public bool DoesOverride(AbilityAction action)
    {
        if (m_overrideType == OverrideType.Ability && action.abilityComponent != null)
        {
            if (m_sourceType.IsAnySet(action.target.GetRelationship(action.source)))
            {
                if (m_actionTrait.IsAnySet(action.GetAbilityType()))
                {
                    if (m_modTrait.IsAnySet(action.abilityComponent.GetTraitsEnum()))
                    {
                        if (m_formulas.IsAnySet(action.abilityComponent.GetFormulasEnum()))
                        {
                            //Check if Ability Damages or Restores
                            if (m_damageType == DamageType.Damage || m_damageType == DamageType.Any)
                            {
                                if (action.abilityComponent.m_statAttack.IsDamaging)
                                {
                                    return true;
                                }
                            }
                            if (m_damageType == DamageType.Restore || m_damageType == DamageType.Any)
                            {
                                if (!action.abilityComponent.m_statAttack.IsDamaging)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Reads the same filters from the result's own fields instead of the ability component, then
    /// IsResult adds mode and hit type checks; m_damageType is not used here.
    /// </summary>
    public bool DoesOverride(AbilityResult result)
    {
        if (m_overrideType == OverrideType.Result)
        {
            if (m_sourceType.IsAnySet(result.hitCharacter.GetRelationship(result.source)))
            {
                if (m_actionTrait.IsAnySet(result.m_abilityType))
                {
                    if (m_modTrait.IsAnySet(result.m_modTrait))
                    {
                        if (m_formulas.IsAnySet(result.m_formulas))
                        {
                            if (IsResult(result))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Both the mode and the hit type must pass IsAnySet, and either one failing returns false.
    /// </summary>
    private bool IsResult(AbilityResult result)
    {
        if (!m_mode.IsAnySet(result.mode))
        {
            return false;
        }
        if (!m_hitType.IsAnySet(result.type))
        {
            return false;
        }
        return true;
    }
}

//Class used just to carry around bool if target changing and type
//Used to get the new stats included when changing targets via targetOverride or targetOverride
public class TargetOverride
{
    /// <summary>
    /// False after the parameterless constructor; the other constructor sets it to true together
    /// with the target and type.
    /// </summary>
    public bool m_doOverride;

    public GameCharacter m_target;
    public TargetOverrideSystem.OverrideFormulaTarget m_type;

    public TargetOverride()
    {
        m_doOverride = false;
    }
    public TargetOverride(GameCharacter target, TargetOverrideSystem.OverrideFormulaTarget type)
    {
        m_target = target;
        m_type = type;
        m_doOverride = true;
    }
}
