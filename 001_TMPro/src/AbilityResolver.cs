/*
 * Resolves one ability use against one target into an AbilityResult. A hit type (reflect, miss,
 * glancing, critical or normal) is chosen first, then the stat change from each of the component's
 * formula entries is summed, then statuses, cures, steals, spawns and drain are applied. State
 * travels on the action: the accuracy roll writes action.m_glancing, which the physical and
 * magical formulas later multiply into damage, so hit type must be resolved before values.
 * Negative values mean loss and positive mean gain; death and weak thresholds then adjust the
 * value, a target override may redirect or re-resolve, and a 0 to 100 success score is computed
 * last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no state of its own; every roll uses UnityEngine.Random, so two calls with the same action
/// can give different results.
/// </summary>
public static class AbilityResolver {
    /// <summary>
    /// Bound for SanityCheck: each summed stat change from CalculateHit ends clamped to
    /// -9999..9999.
    /// </summary>
    public const int maxInt = 9999;

    public const float meleeAttackMod = 10f;
    public const float rangedAttackMod = 10f;
    public const float magicAttackMod = 10f;
    /// <summary>
    /// Constant in the defense-rating curve: a defense stat equal to this value gives a rating of
    /// 50.
    /// </summary>
    public const int m_maxLevel = 375;
    /// <summary>
    /// Divisor used twice in the base-damage formulas, scaling both the attack-plus-level term and
    /// the attack-times-level term.
    /// </summary>
    public const float m_baseDamageMod = 32f;
    /// <summary>
    /// Starting weight of the attack stat in base damage; it grows by 0.25 for every 20 levels,
    /// reaching 1.0 at level 20.
    /// </summary>
    public const float m_baseDmageAttackComponent = 0.75f;

    /// <summary>
    /// Public entry point; also called again from ApplySourceResult to resolve the drain back onto
    /// the source.
    /// </summary>
    public static AbilityResult ResolveAbility(AbilityAction action) {
        return GetResult(action);
    }

    /// <summary>
    /// Order matters: hit type first (it sets m_glancing and decides crits), then values, then
    /// death and weak thresholds that read the value, then target override, and success last so it
    /// scores the final result.
    /// </summary>
    static AbilityResult GetResult(AbilityAction action) {
        action.UpdateSourceTarget();


        AbilityResult result = new AbilityResult();
        result.hitCharacter = action.target;
        result.abilityComponent = action.abilityComponent;

        result.type = GetHitType(action, action.target, action.source);

        // Each reflection raises the count carried on the result; GetHitType refuses to reflect
        // once the action's count reaches 2, which bounds reflection chains.
        if (result.type == AbilityResult.HitType.Reflect) {
            result.m_reflectedCount = action.m_reflectedCount + 1;
        }

        result.m_abilityType = action.GetAbilityType();
        result.m_ability = action.ability;
        result.m_status = action.m_status;
        result.source = action.source;

        // Copied before CalculateHit because ApplyDeath may later rewrite statTarget to Health
        // when reviving.
        result.statTarget = action.abilityComponent.m_statAttack.m_modifyStat;
        result.statModification = action.abilityComponent.statModification;

        CalculateHit(result, action);
        // A miss skips statuses, cures, steals, spawns and drain, but death, weak, override and
        // success still run, and each of those checks for Miss itself.
        if (result.type != AbilityResult.HitType.Miss) {
            InflictStatuses(result, action);
            result.statusesCured = CureStatuses(action);
            // The steal chance is read from the source's stats, so a sourceless action cannot
            // steal.
            if (action.source != null && action.abilityComponent.stealInfo.stealType != AbilityComponent.StealInfo.StealType.None) {
                result.stealData = GetStealResult(action.abilityComponent.stealInfo, action.source, action.target);
            }
            result.m_spawnCharacters = action.abilityComponent.m_spawnInfo.GetSpawn();

            // Drain produces a second, separate result aimed at the source; it is stored here
            // rather than merged into this result's value.
            result.m_sourceResult = ApplySourceResult(result, action);
        }

        result.hitAnimation = GetHitAnimation(action, result);

        // Death runs before weak because it can rewrite value, statTarget and mode, and ApplyWeak
        // reads the rewritten value.
        ApplyDeath(result);
        ApplyWeak(result);


        // Reassigned because an Override-type target override discards this result and returns a
        // freshly resolved one.
        result = UpdateTargetOverride(result, action);

        result.m_successValue = CalculateSuccess(result, action);

        return result;
    }

    /// <summary>
    /// Runs only when the component modifies a stat; otherwise value, mode and the trait and
    /// formula sets stay as the new result left them.
    /// </summary>
    static void CalculateHit(AbilityResult result, AbilityAction action) {
        if (action.abilityComponent.m_statAttack.m_modifyStat != Stats.empty) {
            result.value = 0;
            // Computed once and shared so every entry scales by the same boosts and power split.
            int powerPercentage = GetPowerPercentage(action);
            List<AbilityComponent.ModInfo> m = action.abilityComponent.m_statAttack.m_statAttackInfos;
            for (int i = 0; i < m.Count; i++) {
                // Traits and formulas from all entries are ORed together, and entry values are
                // added: entries of -120 and +50 sum to -70, which gets Damage mode.
                result.m_modTrait = BitmaskHelper.Set<AbilityComponent.ModInfo.ModTrait>(result.m_modTrait, m[i].m_modTrait);
                result.m_formulas = BitmaskHelper.Set<BaseAbility.Formula>(result.m_formulas, m[i].m_formula);
                result.value += GetActionValue(action, m[i], result, powerPercentage);
            }

            // Mode is chosen from the raw sum before SanityCheck clamps it, so the large Death and
            // Recover thresholds in GetMode can still be reached.
            result.mode = GetMode(result.mode, result.value);
            result.mode = GetAltModes(result.mode, action);

            result.value = SanityCheck(result.value);
        }
    }

    /// <summary>
    /// Builds a one-entry component that hits the source itself, sending part of the dealt value
    /// back to the source in the opposite direction.
    /// </summary>
    static AbilityResult ApplySourceResult(AbilityResult result, AbilityAction action) {
        if (action.IsDraining) {
            AbilityComponent abilityComponent = new AbilityComponent();
            abilityComponent.m_statAttack.m_modifyStat = action.abilityComponent.m_statAttack.m_modifyStat;

            // A fresh mode means only the sign of this result's value decides the direction; at
            // zero neither branch sets a modify type.
            AbilityResult.Mode mode = new AbilityResult.Mode();
            mode = GetMode(mode, result.value);
            if (mode == AbilityResult.Mode.Damage) {
                abilityComponent.m_statAttack.m_modifyStatType = BaseAbility.ModifyStatType.Restoration;
            }
            else if (mode == AbilityResult.Mode.Restore) {
                abilityComponent.m_statAttack.m_modifyStatType = BaseAbility.ModifyStatType.Damage;
            }

            AbilityComponent.ModInfo modInfo = new AbilityComponent.ModInfo();
            // The absorbed amount is non-negative and the modify type supplies the sign. Value
            // -200 with an absorb percentage of 50 gives 100, which Restoration turns into +100 on
            // the source.
            modInfo.m_modeValue = Mathf.Abs((int)(result.value * (action.abilityComponent.m_statAttack.m_absorbPercentage / 100f)));
            // The Fixed formula skips attack stats, defense and crits, so only affinities change
            // the absorbed amount.
            modInfo.m_formula = BaseAbility.Formula.Fixed;

            abilityComponent.m_statAttack.m_statAttackInfos.Add(modInfo);

            AbilityAction draining;
            // The new action keeps the ability or status reference so boosts and traits tied to it
            // still apply; it is aimed source to source with one target hit.
            if (action.ability != null) {
                draining = new AbilityAction(action.source, action.source, abilityComponent, 1, action.ability);
            }
            else if (action.m_status) {
                draining = new AbilityAction(action.source, action.source, abilityComponent, 1, action.m_status);
            }
            else {
                draining = new AbilityAction(action.source, action.source, abilityComponent, 1);
            }
            draining.m_absorbing = true;
            return ResolveAbility(draining);
        }
        return null;
    }

    static void InflictStatuses(AbilityResult result, AbilityAction action) {
        // CanInflictStatuses rolls once against appliedChance.
        if (CanInflictStatuses(action.abilityComponent.inflictStatuses, action.formulaSource)) {
            // Only after the shared roll succeeds is the list fetched; each listed status then
            // gets its own independent roll.
            List<AbilityComponent.StatusInfo> m = action.abilityComponent.inflictStatuses.GetStatuses(action.formulaSource, action.formulaTarget);
            for (int i = 0; i < m.Count; i++) {
                AbilityComponent.StatusInfo inflictInfo = m[i];
                if (ShouldInflictStatus(inflictInfo, action.source)) {
                    result.ApplyStatus(inflictInfo, action.source);
                }
            }
        }
    }

    /// <summary>
    /// Rolls 0 to 99, so a chance of 100 or more always succeeds and 0 or less never does.
    /// </summary>
    static bool ShouldInflictStatus(AbilityComponent.StatusInfo info, GameCharacter source) {
        int randomRoll = UnityEngine.Random.Range(0, 100);
        // Luck-based statuses ignore m_inflictChance and read the source's luck, so they need a
        // non-null source.
        if (info.m_basedOnLuck) {
            int luckStat = source.GetStat(Stats.Ability.Luck, Stats.Range.Normal);
            int inflictChance = GlobalSettings.Instance.battle.m_baseLuckChance + (int)(luckStat / GlobalSettings.Instance.battle.m_luckChanceDivision * 100);
            if (randomRoll < inflictChance) {
                return true;
            }
        }
        else if (randomRoll < info.m_inflictChance) {
            return true;
        }
        return false;
    }

    static bool CanInflictStatuses(AbilityComponent.StatusesComponent infliction, GameCharacter character) {
        int successRoll = UnityEngine.Random.Range(0, 100);
        return successRoll < infliction.appliedChance;
    }

    static List<int> CureStatuses(AbilityAction action) {
        return action.abilityComponent.cureStatuses;
    }

    /// <summary>
    /// A before-hit reflection skips every roll; an after-hit reflection only replaces a result
    /// that landed.
    /// </summary>
    static AbilityResult.HitType GetHitType(AbilityAction action, GameCharacter target, GameCharacter source) {
        AbilityResult.HitType result;
        if (target.statuses.IsReflected(action, StatusReflection.ReflectOrder.Before_Hit) && action.m_reflectedCount < 2) {
            result = AbilityResult.HitType.Reflect;
        } else {
            bool canHit = GetCanHit(action.GetAbilityType(), target);
            if (canHit) {
                // Accuracy rolls need a source to read stats from; without one, or when the
                // component is not missable, the hit cannot miss and only the crit is rolled.
                if (action.abilityComponent.IsMissable && action.source != null) {
                    result = GetAccuracyHitType(action, source, target);
                } else {
                    result = GetCriticalHitType(action);
                }
                if (result != AbilityResult.HitType.Miss && target.statuses.IsReflected(action, StatusReflection.ReflectOrder.After_Hit) && action.m_reflectedCount < 2) {
                    result = AbilityResult.HitType.Reflect;
                }
            } else {
                // A target whose restriction for this ability type is not Normal cannot be hit at
                // all.
                result = AbilityResult.HitType.Miss;
            }
        }
        return result;
    }

    /// <summary>
    /// hitValue is 0, exactly 1, or strictly between, so the three branches split miss, full hit
    /// and glancing cleanly.
    /// </summary>
    static AbilityResult.HitType GetAccuracyHitType(AbilityAction action, GameCharacter source, GameCharacter target) {
        float hitValue = GetHitAccuracy(action, source, target);
        // Stored on the action because the physical and magical formulas multiply damage by it
        // later, inside CalculateHit.
        action.m_glancing = hitValue;
        if (hitValue == 0f) {
            return AbilityResult.HitType.Miss;
        } else if (hitValue == 1f) {
            return GetCriticalHitType(action);
        } else {
            return AbilityResult.HitType.Glancing;
        }
    }

    static float GetHitAccuracy(AbilityAction action, GameCharacter source, GameCharacter target) {
        // The override replaces the stat contest with a flat all-or-nothing roll, so it never
        // yields a glancing value.
        if (action.abilityComponent.overrideHitChance) {
            return GetOverriddenHitChanceValue(action);
        }
        return ComputeHitAccuracy(source, target);
    }

    static AbilityResult.HitType GetCriticalHitType(AbilityAction action) {
        float critChance = GetCritChance(action);
        // Float roll against an integer chance clamped to 0..100; a chance of 25 lands a crit on
        // about a quarter of rolls.
        float randomRoll = UnityEngine.Random.Range(0f, 100f);
        if (randomRoll < critChance) {
            return AbilityResult.HitType.Critical;
        }
        return AbilityResult.HitType.Normal;
    }

    static float GetOverriddenHitChanceValue(AbilityAction action) {
        // Integer roll 0 to 99 must exceed missChance to hit. With missChance 10, rolls 11 to 99
        // hit, 89 out of 100.
        return UnityEngine.Random.Range(0, 100) > action.abilityComponent.missChance ? 1f : 0f;
    }

    static bool GetCanHit(BaseAbility.AbilityType actionType, GameCharacter target) {
        return target.GetTargetRestriction(actionType) == TargetRestrictions.TargetRestriction.Restriction.Normal;
    }

    /// <summary>
    /// With the override on, the component's own criticalChance is used even without a source;
    /// otherwise a sourceless action has 0.
    /// </summary>
    static int GetCritChance(AbilityAction action) {
        int critChance = 0;
        if (action.abilityComponent.overrideHitChance) {
            critChance = action.abilityComponent.criticalChance;
        } else if (action.source != null) {
            critChance = action.source.GetStat(Stats.Utility.Critical_Strike_Chance, Stats.Range.Normal);
        }
        return Mathf.Clamp(critChance, 0, 100);
    }

    /// <summary>
    /// Starts at 100 percent and adds the attacker's attack boost and the target's defense boost
    /// for this ability or status; boosts apply only when a source exists.
    /// </summary>
    static int GetPowerPercentage(AbilityAction action) {
        int powerPercentage = 100;
        if (action.source != null) {
            GameCharacter.CharacterType targetType = action.formulaSource.GetRelationship(action.formulaTarget);
            if (action.ability) {
                powerPercentage += action.formulaSource.GetAbilityPowerBoost(action.ability.ID, targetType, StatusBoostSystem.Type.Attack);
                powerPercentage += action.formulaTarget.GetAbilityPowerBoost(action.ability.ID, targetType, StatusBoostSystem.Type.Defense);
            } else if (action.m_status) {
                powerPercentage += action.formulaSource.GetStatusPowerBoost(action.m_status.ID, targetType, StatusBoostSystem.Type.Attack);
                powerPercentage += action.formulaTarget.GetStatusPowerBoost(action.m_status.ID, targetType, StatusBoostSystem.Type.Defense);
            }
        }
        // Power split divides among all targets hit, rounding up: 100 + 20 - 10 = 110 over 3
        // targets gives ceil(36.67) = 37.
        if (action.ability && action.ability.DoPowerSplit) {
            powerPercentage = Mathf.CeilToInt((float)powerPercentage / action.targetsHit);
        }
        return Mathf.Clamp(powerPercentage, 0, 10000);
    }

    /// <summary>
    /// Adds one mode bit and keeps any already set. Sums at or beyond ±10737418 set Death or
    /// Recover in place of Damage or Restore.
    /// </summary>
    static AbilityResult.Mode GetMode(AbilityResult.Mode modes, int value) {
        if (value <= -10737418f) {
            return BitmaskHelper.Set<AbilityResult.Mode>(modes, AbilityResult.Mode.Death);
        } else if (value >= 10737418f) {
            return BitmaskHelper.Set<AbilityResult.Mode>(modes, AbilityResult.Mode.Recover);
        } else {
            if (value < 0) {
                return BitmaskHelper.Set<AbilityResult.Mode>(modes, AbilityResult.Mode.Damage);
            } else if (value > 0) {
                return BitmaskHelper.Set<AbilityResult.Mode>(modes, AbilityResult.Mode.Restore);
            } else {
                return BitmaskHelper.Set<AbilityResult.Mode>(modes, AbilityResult.Mode.Zero);
            }
        }
    }

    /// <summary>
    /// These bits are added on top of the value-based mode, so a drained damage hit carries both
    /// Damage and Drain.
    /// </summary>
    static AbilityResult.Mode GetAltModes(AbilityResult.Mode mode, AbilityAction action) {
        if (action.IsDraining) {
            mode = BitmaskHelper.Set<AbilityResult.Mode>(mode, AbilityResult.Mode.Drain);
        }
        if (action.IsAbsorbing) {
            mode = BitmaskHelper.Set<AbilityResult.Mode>(mode, AbilityResult.Mode.Absorb);
        }
        return mode;
    }

    /// <summary>
    /// Turns a non-negative formula amount into the signed convention: positive restores, negative
    /// damages. Give and any unlisted type are negated like Damage.
    /// </summary>
    static int GetValueForModifyType(int value, BaseAbility.ModifyStatType type) {
        switch (type) {
            case BaseAbility.ModifyStatType.Restoration: {
                    return value;
                }
            case BaseAbility.ModifyStatType.Damage:
            case BaseAbility.ModifyStatType.Give:
            default: {
                    return -value;
                }
        }
    }

    /// <summary>
    /// A miss, or a component without visuals, gets no hit animation.
    /// </summary>
    static AnimationManager.GetHitAnimation GetHitAnimation(AbilityAction action, AbilityResult result) {
        if (result.type != AbilityResult.HitType.Miss && action.abilityComponent.m_visuals.m_useVisuals) {
            AnimationManager.GetHitAnimation hitAnimation = action.abilityComponent.m_visuals.m_targetHitAnimation;
            // Hit_Random picks one of the two enum members directly after None, so it depends on
            // their order in the enum.
            if (hitAnimation == AnimationManager.GetHitAnimation.Hit_Random) {
                int random = UnityEngine.Random.Range(0, 2);
                return AnimationManager.GetHitAnimation.None + 1 + random;
            }
            return action.abilityComponent.m_visuals.m_targetHitAnimation;
        }
        return AnimationManager.GetHitAnimation.None;
    }

    /// <summary>
    /// Passes the source's steal chance stat along; the outcome comes from the target's inventory.
    /// </summary>
    static GameCharacter.GameInventory.StealEvent GetStealResult(AbilityComponent.StealInfo stealInfo, GameCharacter source, GameCharacter target) {
        return target.inventory.Steal(stealInfo, source.GetStat(Stats.Utility.Steal_Chance, Stats.Range.Normal));
    }

    static int GetGiveTakeValue(ref int value, BaseAbility.ModifyStatType modifyStatType, int mod) {
        if (modifyStatType == BaseAbility.ModifyStatType.Give) {
            int originalValue = value;
            value = -(int)(originalValue * (mod / 100f));
            return originalValue;
        } else if (modifyStatType == BaseAbility.ModifyStatType.Take) {
            return -(int)(value * (mod / 100f));
        }
        return 0;
    }

    /// <summary>
    /// Scores how fully the action's parts took effect, 0 to 100, truncated to int. A miss scores 0
    /// and an applied death scores 100.
    /// </summary>
    static int CalculateSuccess(AbilityResult result, AbilityAction action) {
        float success = 0f;

        if (result.type != AbilityResult.HitType.Miss) {
            if (result.DoesApplyDeath()) {
                success = 100;
            }
            else {
                // Each present part (stat change, inflicted statuses, cures, steal) gets an equal
                // share: with a stat change and cures only, each is worth 50.
                int howManyCalculationsDo = 0;
                if (action.abilityComponent.m_statAttack.m_statAttackInfos.Count > 0) {
                    howManyCalculationsDo++;
                }
                if (action.abilityComponent.inflictStatuses.GetStatuses(action.formulaSource, action.formulaTarget).Count > 0) {
                    howManyCalculationsDo++;
                }
                if (action.abilityComponent.cureStatuses.Count > 0) {
                    howManyCalculationsDo++;
                }
                if (action.abilityComponent.stealInfo.stealType != AbilityComponent.StealInfo.StealType.None) {
                    howManyCalculationsDo++;
                }

                float amountPerCalculation = ((float)100 / (float)howManyCalculationsDo);
                if (action.abilityComponent.m_statAttack.m_statAttackInfos.Count > 0) {
                    // The value before the change, read from hitCharacter, which a target override
                    // may have replaced.
                    int startingStat = result.hitCharacter.GetStat(action.abilityComponent.m_statAttack.m_modifyStat, Stats.Range.Current);
                    if (result.value < 0) {
                        // Damage scores only against enemies or when sourceless, scaled by how
                        // much of the remaining stat the hit can remove: 30 left against -120
                        // gives 0.25, so 12.5 of a 50 share.
                        if (result.source == null || result.source.GetRelationship(result.hitCharacter).IsSet(GameCharacter.CharacterType.Enemy)) {
                            float tValue = Mathf.Clamp01((float)startingStat / (float)-result.value);
                            success += amountPerCalculation * tValue;
                        }
                    } else if (result.value > 0) {
                        // Restoration scores only on allies, scaled by how much of the heal was
                        // needed: Normal 100, Current 40 and a heal of +100 give 60/100, so 0.6 of
                        // the share.
                        if (result.source == null || result.source.GetRelationship(result.hitCharacter).IsSet(GameCharacter.CharacterType.Ally)) {
                            int endingStat = result.hitCharacter.GetStat(action.abilityComponent.m_statAttack.m_modifyStat, Stats.Range.Normal);
                            int diffStat = endingStat - startingStat;
                            float tValue = Mathf.Clamp01((float)diffStat / (float)result.value);
                            success += amountPerCalculation * tValue;
                        }
                    }
                }
                List<AbilityComponent.StatusInfo> statuses = action.abilityComponent.inflictStatuses.GetStatuses(action.formulaSource, action.formulaTarget);
                if (statuses.Count > 0) {
                    int inflictedStatuses = 0;
                    for (int i = 0; i < result.statusesInflicted.Count; i++) {
                        // An inflicted status counts only if the target can still take it; the
                        // share is the counted fraction of all statuses the component lists.
                        if (result.hitCharacter.statuses.CanBeApplied(result.statusesInflicted[i].Status)) {
                            inflictedStatuses++;
                        }
                    }
                    success += amountPerCalculation * ((float)inflictedStatuses / (float)statuses.Count);
                }
                if (action.abilityComponent.cureStatuses.Count > 0) {
                    int curedStatuses = 0;
                    for (int i = 0; i < result.statusesCured.Count; i++) {
                        // Cures count only where the target can still be cured of that status,
                        // measured against the component's full cure list.
                        if (result.hitCharacter.statuses.CanBeCured(result.statusesCured[i])) {
                            curedStatuses++;
                        }
                    }
                    success += amountPerCalculation * ((float)curedStatuses / (float)action.abilityComponent.cureStatuses.Count);
                }
                if (action.abilityComponent.stealInfo.stealType != AbilityComponent.StealInfo.StealType.None) {
                    AbilityComponent.StealInfo.StealType sucessType = action.abilityComponent.stealInfo.stealType;
                    int danmn = 0;
                    int numerator = 0;
                    // Each requested steal kind is one slot in danmn and scores when something of
                    // that kind was taken; asking for money and items but getting only money gives
                    // half the share.
                    if (sucessType.IsSet(AbilityComponent.StealInfo.StealType.Money)) {
                        danmn++;
                        if (result.stealData.currency > 0) {
                            numerator++;
                        }
                    }
                    if (sucessType.IsSet(AbilityComponent.StealInfo.StealType.Item)) {
                        danmn++;
                        if (result.stealData.m_items.m_items.Count > 0) {
                            numerator++;
                        }
                    }
                    success += amountPerCalculation * ((float)numerator / (float)danmn);
                }
            }
        }

        return (int)success;
    }

    /// <summary>
    /// Original keeps this result and only swaps the character it is recorded against; Override
    /// builds a new action aimed at the new target and resolves everything again, keeping
    /// targetsHit.
    /// </summary>
    static AbilityResult UpdateTargetOverride(AbilityResult result, AbilityAction action) {
        TargetOverride targetOverride = result.hitCharacter.statuses.GetTargetOverride(result);
        if (targetOverride.m_doOverride) {
            if (targetOverride.m_type == TargetOverrideSystem.OverrideFormulaTarget.Original) {
                result.hitCharacter = targetOverride.m_target;
            } else if (targetOverride.m_type == TargetOverrideSystem.OverrideFormulaTarget.Override) {
                action = new AbilityAction(result.source, targetOverride.m_target, result.abilityComponent, action.targetsHit, result.m_ability);
                result = GetResult(action);
            }
        }
        return result;
    }

    static int ApplyHitType(AbilityAction action, int value, AbilityResult.HitType hitType) {
        if (hitType == AbilityResult.HitType.Critical && action.source != null) {
            // The crit stat is a percentage multiplier. For example, 150 turns -200 into -300.
            // A sourceless crit (from a hit-chance override) has no multiplier and keeps the value.
            int critChance = action.source.GetStat(Stats.Utility.Critical_Strike_Value, Stats.Range.Normal);
            return (int)(value * (critChance / 100f));
        }
        return value;

    }

    /// <summary>
    /// Projected health adds the value only when Health is the modified stat; otherwise the current
    /// health is used as it stands.
    /// </summary>
    static void ApplyDeath(AbilityResult result) {
        if (result.type != AbilityResult.HitType.Miss) {
            int health = result.hitCharacter.GetHealth();
            if (result.statTarget == Stats.Main.Health) {
                health += result.value;
            }
            if (result.hitCharacter.HasDeath) {
                // Reviving from projected health at or below 0 sets the value so health lands on
                // exactly 1 and replaces the mode with Restore alone; a dead target at 0 gets
                // value 1.
                if (result.DoesCureDeath()) {
                    if (health <= 0) {
                        result.value = 1 - result.hitCharacter.GetHealth();

                        result.statTarget = Stats.Main.Health;
                        result.mode = AbilityResult.Mode.Restore;
                    }
                    result.Resurrected();
                }
                else if (health > 0) {
                    result.Resurrected();
                }
            }
            else if (result.DoesApplyDeath()) {
                result.mode = BitmaskHelper.Set<AbilityResult.Mode>(result.mode, AbilityResult.Mode.Death);
                if (health > 0) {
                    result.value = -result.hitCharacter.GetHealth();
                }
            }
            else if (result.IsMode(AbilityResult.Mode.Death)) {
                result.Killed();
                if (health > 0) {
                    result.value = -result.hitCharacter.GetHealth();
                }
            }
            else if (health <= 0) {
                result.Killed();
            }
        }
    }

    /// <summary>
    /// Weak is tied to a quarter of max health, truncated: max 203 gives 50. Only Health changes
    /// are checked.
    /// </summary>
    static void ApplyWeak(AbilityResult result) {
        if (result.type != AbilityResult.HitType.Miss) {
            if (result.statTarget == Stats.Main.Health) {
                int health = result.hitCharacter.GetHealth() + result.value;
                int maxHealth = result.hitCharacter.GetMaxHealth();
                int quarterMax = (int)(maxHealth * 0.25f);
                if (result.hitCharacter.HasWeak) {
                    // A weak cure raises the value so projected health reaches exactly quarterMax
                    // when it would fall short.
                    if (result.DoesCureWeak()) {
                        if (health <= quarterMax) {
                            result.value = quarterMax - result.hitCharacter.GetHealth();
                        }
                    } else if (health > quarterMax) {
                        result.Normalized();
                    }
                } else if (result.DoesApplyWeak()) {
                    if (health > quarterMax) {
                        result.value = result.hitCharacter.GetHealth();
                    }
                } else if (health <= quarterMax) {
                    result.Weakened();
                }
            }
        }
    }

    /// <summary>
    /// Scales the entry's power by the power percentage, rounding up (30 at 110 percent gives 33),
    /// then dispatches by formula; an unlisted formula contributes 0.
    /// </summary>
    static int GetActionValue(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result, int powerPercentage) {
        modInfo.m_modeValue = Mathf.CeilToInt(modInfo.m_modeValue * (powerPercentage / 100f));
        switch (modInfo.m_formula) {
            case BaseAbility.Formula.Physical: {
                    return PhysicalAction(action, modInfo, result);
                }
            case BaseAbility.Formula.Magical: {
                    return MagicAction(action, modInfo, result);
                }
            case BaseAbility.Formula.Physical_Piercing: {
                    return PhysicalPiercingAction(action, modInfo, result);
                }
            case BaseAbility.Formula.Magical_Piercing: {
                    return MagicalPiercingAction(action, modInfo, result);
                }
            case BaseAbility.Formula.Fixed: {
                    return FixedAction(action, modInfo, result);
                }
            case BaseAbility.Formula.Percentage: {
                    return PercentageAction(action, modInfo, result);
                }
            case BaseAbility.Formula.MaxPercentage: {
                    return MaxPercentageAction(action, modInfo, result);
                }
            case BaseAbility.Formula.NoSource_Physical: {
                    return NoSourcePhysicalAction(action, modInfo, result);
                }
            case BaseAbility.Formula.NoSource_Magical: {
                    return NoSourceMagicalAction(action, modInfo, result);
                }
            default: {
                    return 0;
                }
        }
    }

    /// <summary>
    /// Fixed, Percentage and MaxPercentage never call ApplyHitType, so crits leave them unchanged;
    /// only sign and affinity apply.
    /// </summary>
    static int FixedAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = GetValueForModifyType(modInfo.m_modeValue, action.abilityComponent.m_statAttack.m_modifyStatType);
        value = AffinityModifications(action, modInfo, result, value);
        return value;
    }

    static int MagicAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = MagicActionFormula(action.formulaSource, action.formulaTarget, modInfo.m_modeValue, action);
        value = PostFormulaModification(action, modInfo, result, value);
        return value;
    }

    static int PhysicalAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = PhysicalActionFormula(action.formulaSource, action.formulaTarget, modInfo.m_modeValue, action);
        value = PostFormulaModification(action, modInfo, result, value);
        return value;
    }

    static int MagicalPiercingAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = MagicalPiercingActionFormula(action.formulaSource, action.formulaTarget, modInfo.m_modeValue, action);
        value = PostFormulaModification(action, modInfo, result, value);
        return value;
    }

    static int PhysicalPiercingAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = PhysicalPiercingActionFormula(action.formulaSource, action.formulaTarget, modInfo.m_modeValue, action);
        value = PostFormulaModification(action, modInfo, result, value);
        return value;
    }

    /// <summary>
    /// Percentage reads the target's Current stat and MaxPercentage its Normal value: 10 percent
    /// with Current 400 and Normal 1000 gives 40 and 100.
    /// </summary>
    static int PercentageAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = PercentageActionFormula(action.formulaTarget, action.abilityComponent.m_statAttack.m_modifyStat, modInfo.m_modeValue);
        value = GetValueForModifyType(value, action.abilityComponent.m_statAttack.m_modifyStatType);
        value = AffinityModifications(action, modInfo, result, value);
        return value;
    }

    static int MaxPercentageAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = MaxPercentageActionFormula(action.formulaTarget, action.abilityComponent.m_statAttack.m_modifyStat, modInfo.m_modeValue);
        value = GetValueForModifyType(value, action.abilityComponent.m_statAttack.m_modifyStatType);
        value = AffinityModifications(action, modInfo, result, value);
        return value;
    }

    static int NoSourcePhysicalAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = NoSourcePhysicalActionFormula(action.formulaSource, action.formulaTarget, modInfo.m_modeValue, action);
        value = PostFormulaModification(action, modInfo, result, value);
        return value;
    }

    static int NoSourceMagicalAction(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = NoSourceMagicalActionFormula(action.formulaSource, action.formulaTarget, modInfo.m_modeValue, action);
        value = PostFormulaModification(action, modInfo, result, value);
        return value;
    }

    /// <summary>
    /// Formula values are non-negative magnitudes and get their sign later. Power 16, defense
    /// rating 20 and base damage 100 give 16 × 80 × 100 / 1600 = 80, then scaled by m_glancing.
    /// </summary>
    static int PhysicalActionFormula(GameCharacter source, GameCharacter target, int abilityPower, AbilityAction action) {
        float baseDamage = ComputeBaseDamage(source, action);
        float defenseFactor = ComputePhysicalDefenseReductionFactor(target);
        float damage = abilityPower * (100f - defenseFactor) * baseDamage / 1600f;
        damage *= action.m_glancing;
        int floor = Mathf.FloorToInt(damage);
        return floor;
    }
    static int MagicActionFormula(GameCharacter source, GameCharacter target, int modifiedPower, AbilityAction action) {
        float baseDamage = ComputeMagicBaseDamage(source, action);
        float defenseFactor = ComputeMagicDefenseReductionFactor(target);
        float damage = modifiedPower * (100f - defenseFactor) * baseDamage / 1600f;
        damage *= action.m_glancing;
        int floor = Mathf.FloorToInt(damage);
        return floor;
    }

    static int FixedActionFormula(GameCharacter target, int value) {
        return value;
    }

    static int PercentageActionFormula(GameCharacter target, Stats.StatRef modifyStat, int percentage) {
        int targetAmount = target.GetStat(modifyStat, Stats.Range.Current);
        int damage = (int)(targetAmount * (percentage / 100f));
        return damage;
    }

    static int MaxPercentageActionFormula(GameCharacter target, Stats.StatRef modifyStat, int modifiedPower) {
        int targetAmount = target.GetStat(modifyStat, Stats.Range.Normal);
        int damage = (int)(targetAmount * (modifiedPower / 100f));
        return damage;
    }

    /// <summary>
    /// Uses a base of 16 + 2 × level in place of attack stats: level 10 gives 36, so power 100
    /// against a 0 defense rating gives 36 × 100 × 100 / 1600 = 225.
    /// </summary>
    static int NoSourcePhysicalActionFormula(GameCharacter source, GameCharacter target, int power, AbilityAction action) {
        float damage = (16f + (source.GetLevel() * 2f)) * (100f - ComputeDefenseRating(target.GetStat(Stats.Ability.Defense, Stats.Range.Normal))) * power / 1600f;
        damage *= action.m_glancing;
        int floor = Mathf.FloorToInt(damage);
        return floor;
    }

    static int NoSourceMagicalActionFormula(GameCharacter source, GameCharacter target, int power, AbilityAction action) {
        float damage = (16f + (source.GetLevel() * 2f)) * (100f - ComputeDefenseRating(target.GetStat(Stats.Ability.MagicDefense, Stats.Range.Normal))) * power / 1600f;
        damage *= action.m_glancing;
        int floor = Mathf.FloorToInt(damage);
        return floor;
    }

    /// <summary>
    /// Skips both the defense factor and the glancing multiplier, leaving power × base damage / 16.
    /// </summary>
    static int MagicalPiercingActionFormula(GameCharacter source, GameCharacter target, int modifiedPower, AbilityAction action) {
        float baseDamage = ComputeMagicBaseDamage(source, action);
        float damage = (modifiedPower) * (100) * baseDamage / 1600f;
        int floor = Mathf.FloorToInt(damage);
        return floor;
    }

    static int PhysicalPiercingActionFormula(GameCharacter source, GameCharacter target, int modifiedPower, AbilityAction action) {
        float baseDamage = ComputeBaseDamage(source, action);
        baseDamage *= ComputeDamageAffintiyMultiplier();
        int floor = Mathf.FloorToInt(baseDamage);
        return floor;
    }

    /// <summary>
    /// Accuracy's share of the attack-plus-accuracy total: attack 125 and accuracy 100 give 1 -
    /// 125/225 ≈ 0.444.
    /// </summary>
    static float ComputeAccuracyPowerMod(float attack, float accuracy) {
        float accuracyPowerModifier = 1 - attack / (attack + accuracy);
        return accuracyPowerModifier;
    }

    /// <summary>
    /// Attack 100, accuracy 100, level 20: atkPercent 0.5 and atkWeight 1.0 make attack 25 + 100 =
    /// 125. Base is 125 + (145/32)(2500/32) ≈ 479, then grows by 0.444 of itself to about 692.
    /// </summary>
    static float ComputeMeleeBaseDamage(GameCharacter source) {
        float attack = source.GetStat(Stats.Ability.Attack, Stats.Range.Normal);
        float level = source.GetLevel();
        float accuracy = source.GetStat(Stats.Ability.Accuracy, Stats.Range.Normal);

        float atkPercent = attack / (attack + accuracy);
        float atkWeight = m_baseDmageAttackComponent + (0.25f * (level / 20));
        attack = (accuracy / 2 * atkPercent + attack * atkWeight);

        float baseDamage = attack + (attack + level) / m_baseDamageMod * (attack * level / m_baseDamageMod);
        baseDamage += baseDamage * ComputeAccuracyPowerMod(attack, accuracy);
        return baseDamage;
    }

    static float ComputeRangedBaseDamage(GameCharacter source, AbilityAction action) {
        float attack = source.GetStat(Stats.Ability.Attack, Stats.Range.Normal);
        float level = source.GetLevel();
        float accuracy = source.GetStat(Stats.Ability.Accuracy, Stats.Range.Normal);

        float atkPercent = attack / (attack + accuracy);
        float atkWeight = m_baseDmageAttackComponent + (0.25f * (level / 20));
        // Player-side characters using a projectile ability count their whole accuracy share
        // instead of half, raising attack.
        if (action != null && action.ability != null && action.ability.m_projectile != null) {
            if (action.ability.m_projectile.m_useProjectile && source.currentSide == BattleSide.Player) {
                attack = (accuracy / 1 * atkPercent + attack * atkWeight);
            } else {
                attack = (accuracy / 2 * atkPercent + attack * atkWeight);
            }
        } else {
            attack = (accuracy / 2 * atkPercent + attack * atkWeight);
        }

        float baseDamage = attack + (attack + level) / m_baseDamageMod * (attack * level / m_baseDamageMod);
        baseDamage += baseDamage * ComputeAccuracyPowerMod(attack, accuracy);
        return baseDamage;
    }

    /// <summary>
    /// Covers the physical formulas; every type other than Ranged is treated as melee.
    /// </summary>
    static float ComputeBaseDamage(GameCharacter source, AbilityAction action) {
        switch (action.GetAbilityType()) {
            case BaseAbility.AbilityType.Ranged: {
                    return ComputeRangedBaseDamage(source, action);
                }
            case BaseAbility.AbilityType.Melee:
            default: {
                    return ComputeMeleeBaseDamage(source);
                }
        }
    }

    /// <summary>
    /// Reduction rising from 0 toward 100 without reaching it: defense 0 gives 0, 375 gives 50,
    /// 1125 gives 75.
    /// </summary>
    static float ComputeDefenseRating(float defense) {
        float result = (1 - m_maxLevel / (m_maxLevel + defense)) * 100f;
        return result;
    }

    static float ComputePhysicalDefenseReductionFactor(GameCharacter target) {
        float defense = target.GetStat(Stats.Ability.Defense, Stats.Range.Normal);
        float result = ComputeDefenseRating(defense);
        return result;
    }

    static float ComputeMagicDefenseReductionFactor(GameCharacter target) {
        float defense = target.GetStat(Stats.Ability.MagicDefense, Stats.Range.Normal);
        float result = ComputeDefenseRating(defense);
        return result;
    }

    /// <summary>
    /// Same shape as the ranged formula, driven by MagicAttack instead of Attack.
    /// </summary>
    static float ComputeMagicBaseDamage(GameCharacter source, AbilityAction action) {
        float attack = source.GetStat(Stats.Ability.MagicAttack, Stats.Range.Normal);
        float level = source.GetLevel();
        float accuracy = source.GetStat(Stats.Ability.Accuracy, Stats.Range.Normal);

        float atkPercent = attack / (attack + accuracy);
        float atkWeight = m_baseDmageAttackComponent + (0.25f * (level / 20));
        if (action != null && action.ability != null && action.ability.m_projectile != null) {
            if (action.ability.m_projectile.m_useProjectile && source.currentSide == BattleSide.Player) {
                attack = (accuracy / 1 * atkPercent + attack * atkWeight);
            } else {
                attack = (accuracy / 2 * atkPercent + attack * atkWeight);
            }
        } else {
            attack = (accuracy / 2 * atkPercent + attack * atkWeight);
        }

        float baseDamage = attack + (attack + level) / m_baseDamageMod * (attack * level / m_baseDamageMod);
        baseDamage += baseDamage * ComputeAccuracyPowerMod(attack, accuracy);
        return baseDamage;
    }

    static float ComputeDamageAffintiyMultiplier() {
        return 1;
    }

    /// <summary>
    /// Position of t within [min, max] as 0 to 1 after clamping; an empty or reversed range gives
    /// 0. With min 0.75 and max 1, t 0.875 gives 0.5.
    /// </summary>
    static float ComputeTvalue(float min, float max, float t) {
        if (min > max || min == max) {
            return 0f;
        }
        t = Mathf.Clamp(t, min, max);
        t -= min;
        max -= min;
        t /= max;
        return t;
    }

    /// <summary>
    /// Returns 0 for a miss, exactly 1 for a full hit, or a glancing factor of at least 0.1 and
    /// below 1.
    /// </summary>
    static float ComputeHitAccuracy(GameCharacter source, GameCharacter target) {
        float eva = target.GetStat(Stats.Ability.Evasion, Stats.Range.Normal);   //calculates hit rate
        float def = target.GetStat(Stats.Ability.Defense, Stats.Range.Normal);   //calculates damage resistance
        float acc = source.GetStat(Stats.Ability.Accuracy, Stats.Range.Normal);  //calculates accuracy

        // Zero accuracy check
        if (acc == 0f) {
            return 0f;
        }

        // Zero evasion check
        if (eva == 0f) {
            return 1f;
        }

        // Damage reduction in hit rate
        float reducedEva = (eva / (eva + def)) * (def * 0.5f);
        float mitigatedEva = reducedEva + (eva * 0.5f);
        float hitRateAgainetEva = acc / (acc + (mitigatedEva * 0.3f));

        float hitSuccessProbablity = UnityEngine.Random.Range(0f, 1f);
        float value = 1f;

        if (hitSuccessProbablity <= hitRateAgainetEva) {
            float hitAccuracy = UnityEngine.Random.Range(0f, 1f);
            // Folds the second roll into 0.5..1, so 0.3 becomes 0.7 and the result stays uniform
            // over that half.
            if (hitAccuracy < 0.5) {
                hitAccuracy = 0.5f + (0.5f - hitAccuracy);
            }

            // Rolls up to baseChance land fully; with mitigatedEva 32 and accuracy 100 it is 0.5 +
            // 0.5 × 0.758 ≈ 0.879.
            float baseChance = 1 - (mitigatedEva / (mitigatedEva + acc)); //Base chance of landing a hit with no level considerations
            baseChance = Mathf.Clamp01(baseChance);
            baseChance *= 0.5f;
            baseChance += 0.5f;

            if (hitAccuracy <= baseChance) {
                value = 1f;
            } else {
                // Rolls above baseChance glance, sliding from alpha2 down toward 0.1. Roll 0.95
                // gives t ≈ 0.59 and alpha 1 - 32/150 ≈ 0.787, so the factor is about 0.38.
                float tValue = ComputeTvalue(baseChance, 1f, hitAccuracy);
                float alpha = 1f - (mitigatedEva / 150);
                float alpha2 = Mathf.Clamp(alpha, 0.1f, 1f);

                value = Mathf.Lerp(alpha2, 0.1f, tValue);
            }
        } else {
            value = 0f;
        }
        return value;
    }

    /// <summary>
    /// Order is sign, then crit multiplier, then affinities; the crit applies to the signed value,
    /// so it enlarges damage and healing alike.
    /// </summary>
    static int PostFormulaModification(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result, int formulaValue) {
        int value = GetValueForModifyType(formulaValue, action.abilityComponent.m_statAttack.m_modifyStatType);
        value = ApplyHitType(action, value, result.type);
        value = AffinityModifications(action, modInfo, result, value);
        return value;
    }

    /// <summary>
    /// Attack then defense percentages, each rounded up, which moves negatives toward zero: -200 at
    /// 150 percent gives -300, then at 50 percent -150. The defense affinity is also stored on the
    /// result.
    /// </summary>
    static int AffinityModifications(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result, int value) {
        int attackAffinity = GetAttackAffinity(action, modInfo);
        int defenseAffinity = GetDefenseAffinity(action, modInfo, result);
        result.m_targetDefenseAffinity = defenseAffinity;

        value = Mathf.CeilToInt(value * (attackAffinity / 100f));
        value = Mathf.CeilToInt(value * (defenseAffinity / 100f));

        return value;
    }

    /// <summary>
    /// Starts neutral at 100 and folds in element, ability-tag and target-trait affinities through
    /// AffinityPriority; a sourceless action stays at 100.
    /// </summary>
    static int GetAttackAffinity(AbilityAction action, AbilityComponent.ModInfo modInfo) {
        int value = 100;
        if (action.formulaSource != null) {
            value = GetElementalAttackAffinity(value, action.formulaSource, modInfo.m_elementType);
            value = GetAbilityAttackAffinity(value, action, modInfo);
            value = GetTraitAttackAffinity(value, action);
        }
        return value;
    }

    /// <summary>
    /// Averages the non-neutral defense affinities, padded with 100s up to three entries: element
    /// 50 and a tag at 200 give (50 + 200 + 100) / 3 = 116. Any 0 returns 0; no non-neutral entries
    /// give 100.
    /// </summary>
    static int GetDefenseAffinity(AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result) {
        int value = 0;
        int numberOfAffinities = 0;
        bool hasImmunity = false;
        value = GetElementalDefenseAffinity(value, action.formulaTarget, modInfo.m_elementType, result, ref numberOfAffinities);
        // -1 marks immunity from the element, so the ability tags are not checked.
        if (numberOfAffinities != -1) {
            value = GetAbilityDefenseAffinity(value, action, modInfo, result, ref numberOfAffinities);
        }

        int toReturn = 100;
        if (numberOfAffinities > 0) {
            for (int i = numberOfAffinities; i < 3; i++) {
                value += 100;
                numberOfAffinities++;
            }
            toReturn = value / numberOfAffinities;
            if (hasImmunity) {
                toReturn *= -1;
            }
        } else  if (numberOfAffinities == -1) {
            toReturn = 0;
        }

        return toReturn;
    }

    static int GetElementalAttackAffinity(int value, GameCharacter gameCharacter, AbilityComponent.ModInfo.Element element) {
        int elementAffinity = gameCharacter.GetAttackAffinity(element);
        return AffinityPriority(elementAffinity, value);
    }

    /// <summary>
    /// Every element is recorded on the result as either an immunity or a plain element before the
    /// count changes; 100 is neutral and adds nothing.
    /// </summary>
    static int GetElementalDefenseAffinity(int value, GameCharacter gameCharacter, AbilityComponent.ModInfo.Element element, AbilityResult result, ref int numberOfAffinities) {
        int elementAffinity = gameCharacter.GetDefenseAffinity(element);
        if (elementAffinity == 0) {
            result.AddImmunity(element);
        } else {
            result.AddElement(element);
        }

        if (elementAffinity == 0) {
            numberOfAffinities = -1;
            return 0;
        }

        if (elementAffinity == 100) {
            return 0;
        }

        numberOfAffinities++;
        return elementAffinity;
    }

    static int GetAbilityAttackAffinity(int value, AbilityAction action, AbilityComponent.ModInfo modInfo) {
        List<AbilityComponent.ModInfo.AbilityAffinity> traits = GetAbilityTraits(action, modInfo);
        for (int i = 0; i < traits.Count; i++) {
            int traitAffinity = action.formulaSource.GetAttackAffinity(traits[i]);
            value = AffinityPriority(traitAffinity, value);
        }
        return value;
    }

    /// <summary>
    /// Stops at the first immune tag, so tags after it are not recorded on the result.
    /// </summary>
    static int GetAbilityDefenseAffinity(int value, AbilityAction action, AbilityComponent.ModInfo modInfo, AbilityResult result, ref int numberofAffinities) {
        List<AbilityComponent.ModInfo.AbilityAffinity> traits = GetAbilityTraits(action, modInfo);
        for (int i = 0; i < traits.Count; i++) {
            int traitAffinity = action.formulaTarget.GetDefenseAffinity(traits[i]);
            if (traitAffinity == 0) {
                result.AddImmunity(traits[i]);
            } else {
                result.AddTrait(traits[i]);
            }
            if (traitAffinity == 0) {
                numberofAffinities = -1;
                return 0;
            }

            if (traitAffinity != 100) {
                value += traitAffinity;
                numberofAffinities++;
            }
        }
        return value;
    }

    /// <summary>
    /// For each trait the target has, the attacker's modifiers against that trait are combined and
    /// folded in.
    /// </summary>
    static int GetTraitAttackAffinity(int value, AbilityAction action) {
        List<int> traits = action.formulaTarget.GetTraits();
        for (int i = 0; i < traits.Count; i++) {
            value = AffinityPriority(GetTraitsAffinity(traits[i], action), value);
        }
        return value;
    }

    /// <summary>
    /// Combines the component's modifiers for this trait with the source's own, applied to a base
    /// of 100.
    /// </summary>
    static int GetTraitsAffinity(int traitID, AbilityAction action) {
        List<IStatContainer> mods = action.abilityComponent.m_statAttack.m_traitModifications.GetStatMods(traitID);
        mods.AddRange(action.formulaSource.GetAttackTraitModifications(traitID));
        return StatModSystem.GetModifiedStat(mods, action.formulaSource, 100);
    }

    /// <summary>
    /// Collects every affinity tag describing this entry: ability type, damage or restore, magical
    /// or physical, plus each ModTrait bit set on the entry mapped to its tag.
    /// </summary>
    static List<AbilityComponent.ModInfo.AbilityAffinity> GetAbilityTraits(AbilityAction action, AbilityComponent.ModInfo modInfo) {
        List<AbilityComponent.ModInfo.AbilityAffinity> traits = new List<AbilityComponent.ModInfo.AbilityAffinity>();
        if (action.GetAbilityType() == BaseAbility.AbilityType.Melee) {
            traits.Add(AbilityComponent.ModInfo.AbilityAffinity.Melee);
        }
        if (action.GetAbilityType() == BaseAbility.AbilityType.Ranged) {
            traits.Add(AbilityComponent.ModInfo.AbilityAffinity.Ranged);
        }
        if (action.abilityComponent.m_statAttack.IsDamaging) {
            traits.Add(AbilityComponent.ModInfo.AbilityAffinity.Damage);
        }
        if (action.abilityComponent.m_statAttack.DoesRestore) {
            traits.Add(AbilityComponent.ModInfo.AbilityAffinity.Restore);
        }
        if (modInfo.IsMagical) {
            traits.Add(AbilityComponent.ModInfo.AbilityAffinity.Magical);
        }
        if (modInfo.IsPhysical) {
            traits.Add(AbilityComponent.ModInfo.AbilityAffinity.Physical);
        }

        AbilityComponent.ModInfo.ModTrait[] allModTraits = BitmaskHelper.GetAllSet<AbilityComponent.ModInfo.ModTrait>(modInfo.m_modTrait);
        for (int i = 0; i < allModTraits.Length; i++) {
            traits.Add(AbilityComponent.ModInfo.GetStatTrait(allModTraits[i]));
        }

        return traits;
    }

    /// <summary>
    /// Any value below 100 wins over boosts by taking the lowest: 80 and 150 give 80. Otherwise the
    /// highest boost wins: 120 and 150 give 150. Both at 100 stays 100.
    /// </summary>
    static int AffinityPriority(int target, int value) {
        if (value < 100 || target < 100) {
            return Mathf.Min(target, value);
        } else if (value > 100 || target > 100) {
            return Mathf.Max(target, value);
        }
        return value;
    }

    static int RandomVariation(int value) {
        return RandomVariation(value, GlobalSettings.Instance.battle.defaultRandomness);
    }

    static int RandomVariation(int value, float randomness) {
        float random = 1f + (UnityEngine.Random.value - 0.5f) * 2f * randomness;
        return Mathf.RoundToInt(value * random);
    }

    static int SanityCheck(int value) {
        return Mathf.Clamp(value, -maxInt, maxInt);
    }

    static void SanityCheck(List<InflictStatusInfo> statuses) {
        if (statuses.Count > 0) {
            statuses.Sort((InflictStatusInfo x, InflictStatusInfo y) => {
                return y.Status.priority.CompareTo(x.Status.priority);
            });
        }
    }
}
