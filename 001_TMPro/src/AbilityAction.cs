/*
 * Carries one application of an ability or status from a source character to a target, with its
 * own AbilityComponent built from the one passed in. The two narrower constructors chain to the
 * four-argument one. That constructor fills source, target and their formula counterparts, then
 * switches to sourceless formulas when there is no source. UpdateSourceTarget then settles who
 * acts and who receives: it swaps sides for Give transfers, applies a target override from the
 * target's statuses, and substitutes a proxy source found among the active battle characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityAction  
{
    public GameCharacter source;
    public GameCharacter target;

    /// <summary>
    /// Characters used by the damage formulas; they start equal to source and target but can
    /// diverge when sides swap or an override redirects the target.
    /// </summary>
    public GameCharacter formulaSource;
    public GameCharacter formulaTarget;

    public int targetsHit;

    public BaseAbility ability;

    public BaseStatus m_status;

    public AbilityComponent abilityComponent;

    public int m_power = 0;
    public float m_glancing = 1f;

    public int m_reflectedCount ;
    public bool m_absorbing ;

    /// <summary>
    /// Status-driven action; ability stays null, so GetAbilityType reports Physical.
    /// </summary>
    public AbilityAction(GameCharacter source, GameCharacter target, AbilityComponent component, int targetsHit, BaseStatus status)
        : this(source, target, component, targetsHit)
    {
        m_status = status;
    }
	public AbilityAction(GameCharacter source, GameCharacter target,  AbilityComponent component, int targetsHit, BaseAbility ability) : this(source, target, component, targetsHit)
    {
        this.ability = ability;
    }
	public AbilityAction(GameCharacter source, GameCharacter target,  AbilityComponent component, int targetsHit)
    {
        this.source = source;
        this.target = target;

        formulaSource = source;
        formulaTarget = target;

        this.targetsHit = targetsHit;

        // Keeps a new AbilityComponent built from the given one rather than the caller's
        // reference, and the formula rewrite below changes this new object.
        abilityComponent = new AbilityComponent(component);

        // A null source has no stats to draw on, so its formulas are switched to sourceless ones.
        if (source == null)
            ForceSourcelessFormula();
    }

    /// <summary>
    /// True only when a stat is named and the modify type is Give or Take; Stats.empty or any other
    /// type gives false.
    /// </summary>
    public bool IsDraining
    {
        get
        {
            return abilityComponent.m_statAttack.m_modifyStat != Stats.empty &&
                  (
                  abilityComponent.m_statAttack.m_modifyStatType == BaseAbility.ModifyStatType.Give ||
                  abilityComponent.m_statAttack.m_modifyStatType == BaseAbility.ModifyStatType.Take
                  )
                ;
        }
    }

    public bool IsAbsorbing
    {
        get { return m_absorbing; }
    }

    /// <summary>
    /// Physical and Physical_Piercing become NoSource_Physical, and Magical and Magical_Piercing
    /// become NoSource_Magical; the piercing distinction is dropped, and other formulas are left
    /// alone.
    /// </summary>
    private void ForceSourcelessFormula()
    {
        List<AbilityComponent.ModInfo> statAttackInfos = abilityComponent.m_statAttack.m_statAttackInfos;

        for (int i = 0; i < statAttackInfos.Count; i ++)
        {
            if (statAttackInfos[i].m_formula == BaseAbility.Formula.Physical ||
                statAttackInfos[i].m_formula == BaseAbility.Formula.Physical_Piercing)
            {
                statAttackInfos[i].SetFormula(BaseAbility.Formula.NoSource_Physical);
            }
            else if (statAttackInfos[i].m_formula == BaseAbility.Formula.Magical ||
                     statAttackInfos[i].m_formula == BaseAbility.Formula.Magical_Piercing)
            {
                statAttackInfos[i].SetFormula(BaseAbility.Formula.NoSource_Magical);
            }
        }
    }

    /// <summary>
    /// Falls back to Physical when no ability is assigned.
    /// </summary>
    public BaseAbility.AbilityType GetAbilityType()
    {
        if (ability)
            return ability.m_abilityType;

        return BaseAbility.AbilityType.Physical;
    }

    public void UpdateSourceTarget()
    {
        // For a Give transfer, giver and receiver trade places: with source A and target B, source
        // becomes B and target becomes A.
        if (abilityComponent.m_statAttack.m_modifyStat != Stats.empty && 
            abilityComponent.m_statAttack.m_modifyStatType == BaseAbility.ModifyStatType.Give)
        {
            GameCharacter temp = source;
            source = target;
            target = temp;

            formulaSource = target;
            formulaTarget = target;
        }

        // Reads the statuses of the target as it stands after any swap, so target must not be null
        // here.
        TargetOverride targetOverride = target.statuses.GetTargetOverride(this);


        if (targetOverride.m_doOverride)
        {
            // Original redirects only who is hit, while formulaTarget is kept; Override redirects
            // both.
            if (targetOverride.m_type == TargetOverrideSystem.OverrideFormulaTarget.Original)
            {
                target = targetOverride.m_target;
            }
            else if (targetOverride.m_type == TargetOverrideSystem.OverrideFormulaTarget.Override)
            {
                target = targetOverride.m_target;
                formulaTarget = targetOverride.m_target;
            }
        }

        // Runs after the swap and override, so a proxy replaces whichever source they left; when
        // no active character matches the ID, the source is unchanged.
        if (!FoMGUID.IsEmpty(abilityComponent.m_sourceProxyCharacterID))
        {
            BattleCharacter proxy = GameManager.BattleManager.characterManager.activeCharacters.Find(x => x.gameCharacter.character.ID == abilityComponent.m_sourceProxyCharacterID);

            if (proxy != null)
                source = proxy.gameCharacter;
        }
    }
}
