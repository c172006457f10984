/*
 * Records the outcome of one ability component hitting one character: hit type, value and mode
 * flags, statuses inflicted and cured, element, trait and immunity sets, steal and
 * stat-modification data, and the hit animation. Killed, Resurrected, Weakened and Normalized turn
 * state changes into entries in statusesInflicted or statusesCured using the death and weak status
 * IDs, and each first checks for an existing entry. Killed can instead defer death by setting
 * m_shouldDie when the hit character has a before-death final attack; IsKilled covers both cases.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityResult
{
    public enum HitType
    {
        Miss = (1 << 0),
        Normal = (1 << 1),
        Critical = (1 << 2),
        Glancing = (1 << 3),
        Reflect = (1 << 4)
    }

    /// <summary>
    /// Each member is its own bit, so modes combine and are tested with IsMode. Example: Damage
    /// plus Drain is 1 + 32 = 33.
    /// </summary>
    public enum Mode
    {
        Damage = (1 << 0),
        Restore = (1 << 1),
        Zero = (1 << 2),
        Death = (1 << 3),
        Recover = (1 << 4),
        Drain = (1 << 5),
        Absorb = (1 << 6),
        Immune = (1 << 7),
    }

    public Stats.StatRef statTarget = Stats.empty;

    public GameCharacter source;
    public GameCharacter hitCharacter;
    public GameCharacter m_sourceProxy;

    public HitType type = HitType.Normal;
	public int value;
    public Mode mode;
    public int m_reflectedCount;

    public AbilityComponent abilityComponent;
	public BaseAbility m_ability;
	public BaseStatus m_status;
    public BaseAbility.AbilityType m_abilityType;
    public AbilityComponent.ModInfo.ModTrait m_modTrait;
    public BaseAbility.Formula m_formulas;

    public List<InflictStatusInfo> statusesInflicted = new List<InflictStatusInfo>();
    public List<int> statusesCured = new List<int>();
    public bool destroyed = false;

    public AnimationManager.GetHitAnimation hitAnimation;

    public GameCharacter.GameInventory.StealEvent stealData;
    public StatModSystem.SimpleStatModification statModification;

    public List<AbilityComponent.SpawnCharacterInfo> m_spawnCharacters = new List<AbilityComponent.SpawnCharacterInfo>();

    public List<AbilityComponent.ModInfo.Element> m_elementImmunities = new List<AbilityComponent.ModInfo.Element>();
    public List<AbilityComponent.ModInfo.Element> m_elementsApplied = new List<AbilityComponent.ModInfo.Element>();
    public List<AbilityComponent.ModInfo.AbilityAffinity> m_abilityImmunities = new List<AbilityComponent.ModInfo.AbilityAffinity>();
    public List<AbilityComponent.ModInfo.AbilityAffinity> m_traitsApplied = new List<AbilityComponent.ModInfo.AbilityAffinity>();
    public List<ActiveStatus> m_statusesNegated = new List<ActiveStatus>();

    public int m_successValue;
    public AbilityResult m_sourceResult;

    public Sprite AffinityIcon { get { return GetAffinityIcon(m_targetDefenseAffinity); } }
    public float AffinitySize { get { return GetAffinitySize(m_targetDefenseAffinity); } }
    /// <summary>
    /// A value of 100 is neutral for the icon and size lookups below.
    /// </summary>
    public int m_targetDefenseAffinity;

    /// <summary>
    /// Set only by Killed, to mark a death that waits on a before-death final attack.
    /// </summary>
    private bool m_shouldDie;

    /// <summary>
    /// Does nothing in the BattleTest state, or when death is already inflicted or pending.
    /// Otherwise it either defers death or inflicts the death status.
    /// </summary>
    public void Killed()
    {
        if(GameManager.CurrentGameState == GameManager.GameState.BattleTest)
        {
            return;
        }
        if (DoesApplyDeath() || m_shouldDie)
        {
			return;
		}
        if (hitCharacter.HasFinalAttack(FinalAttack.Timing.Before_Death))
        {
            m_shouldDie = true;
            return;
        }
        ApplyStatus(BaseStatus.GetDeathID());
	}

    /// <summary>
    /// The death cure is added only once, but the Death_Fall animation is set on every call.
    /// </summary>
    public void Resurrected()
    {
        if(!DoesCureDeath())
        {
            statusesCured.Add(BaseStatus.GetDeathID());
        }
        hitAnimation = AnimationManager.GetHitAnimation.Death_Fall;
    }

    public void Weakened()
    {
        if (DoesApplyWeak())
        {
            return;
        }
        ApplyStatus(BaseStatus.GetWeakID());
    }

    public void Normalized()
    {
        if (DoesCureWeak())
        {
            return;
        }
        statusesCured.Add(BaseStatus.GetWeakID());
    }

	public bool DoesApplyDeath()
	{
        for(int i = 0; i < statusesInflicted.Count; i++)
        {
            if(statusesInflicted[i].m_info.statusID == BaseStatus.GetDeathID())
            {
                return true;
            }
        }
        return false;
	}

    public bool ShouldDie()
    {
        return m_shouldDie;
    }

    public bool IsKilled()
    {
        return DoesApplyDeath() || ShouldDie();
    }

    public bool DoesApplyWeak()
    {
		for(int i = 0; i < statusesInflicted.Count; i++){
			if(statusesInflicted[i].m_info.statusID == BaseStatus.GetWeakID()){
				return true;
			}
		}
		return false;
	}

    public bool DoesCureDeath()
	{
        for(int i = 0; i < statusesCured.Count; i++)
        {
            if(statusesCured[i] == BaseStatus.GetDeathID())
            {
                return true;
            }
        }
        return false;
	}

    public bool DoesCureWeak()
    {
        for (int i = 0; i < statusesCured.Count; i++)
        {
            if (statusesCured[i] == BaseStatus.GetWeakID())
            {
                return true;
            }
        }
        return false;
    }

    public void ApplyStatus(int statusID)
    {
        AbilityComponent.StatusInfo statusInfo = new AbilityComponent.StatusInfo(statusID);
        ApplyStatus(statusInfo, null);
    }

    /// <summary>
    /// Skipped when the status counts as dead, the Immune debug battle mode is on and the hit
    /// character is on the player side. Otherwise the status is appended without any duplicate
    /// check.
    /// </summary>
    public void ApplyStatus(AbilityComponent.StatusInfo statusInfo, GameCharacter source = null)
    {
        if(statusInfo.Status.treatAsDead && GameManager.DebugManager.IsBattleModeOn(DebugManager.BattleModes.Immune) && hitCharacter.Side == BattleSide.Player)
        {
            return;
        }
        statusesInflicted.Add(new InflictStatusInfo(statusInfo, source));
    }

    /// <summary>
    /// The first inflicted status with a hit animation wins, and a status override on the character
    /// replaces it. The result is also written back into hitAnimation.
    /// </summary>
    public AnimationManager.GetHitAnimation GetHitAnimation(bool lastHit = true)
    {
        for (int i = 0; i < statusesInflicted.Count; i++)
        {
            if (statusesInflicted[i].Status.getHitAnimation != AnimationManager.GetHitAnimation.None)
            {
                hitAnimation = statusesInflicted[i].Status.getHitAnimation;
                break;
            }
        }

        if (hitCharacter.statuses.DoesOverrideHitAnimation())
        {
            hitAnimation = hitCharacter.statuses.GetHitAnimationOverride();
        }

        // On hits before the last one, Death_Fall and Critical_Hit are downgraded to Hit_1.
        if (!lastHit)
        {
            if (hitAnimation == AnimationManager.GetHitAnimation.Death_Fall || hitAnimation == AnimationManager.GetHitAnimation.Critical_Hit)
            {
                hitAnimation = AnimationManager.GetHitAnimation.Hit_1;
            }
        }
        return hitAnimation;
    }

    public AnimationManager.GetHitType GetHitType()
    {
        // The override applies only when the component's visuals are enabled and an override is
        // set.
        if (abilityComponent.m_visuals.m_useVisuals && abilityComponent.m_visuals.m_hitTypeOverride != AnimationManager.GetHitType.None)
        {
            return abilityComponent.m_visuals.m_hitTypeOverride;
        }
        else
        {
            return AnimationManager.GetHitType.None;
        }
    }

    public bool IsMode(Mode mode)
    {
        return BitmaskHelper.IsSet(this.mode, mode);
    }

    public bool DoesHit()
    {
        // Reflect counts as not landing, just like Miss.
        return type != HitType.Miss && type != HitType.Reflect;
    }

    public void AddImmunity(AbilityComponent.ModInfo.Element element)
    {
        if(!m_elementImmunities.Contains(element))
        {
            m_elementImmunities.Add(element);
        }
    }

    public void AddImmunity(AbilityComponent.ModInfo.AbilityAffinity abilityAffinity)
    {
        if (!m_abilityImmunities.Contains(abilityAffinity))
        {
            m_abilityImmunities.Add(abilityAffinity);
        }
    }

    public void AddElement(AbilityComponent.ModInfo.Element element)
    {
        if (!m_elementsApplied.Contains(element))
        {
            m_elementsApplied.Add(element);
        }
    }

    public void AddTrait(AbilityComponent.ModInfo.AbilityAffinity abilityAffinity)
    {
        if (!m_traitsApplied.Contains(abilityAffinity))
        {
            m_traitsApplied.Add(abilityAffinity);
        }
    }

    public void AddImmunity(ActiveStatus activeStatus)
    {
        if (!m_statusesNegated.Contains(activeStatus))
        {
            m_statusesNegated.Add(activeStatus);
        }
    }

    /// <summary>
    /// Applied elements and traits are not counted, only immunities and negated statuses.
    /// </summary>
    public bool HasImmunities()
    {
        return m_statusesNegated.Count > 0 || m_abilityImmunities.Count > 0 ||  m_elementImmunities.Count > 0;
    }

    /// <summary>
    /// Healing counts only if the target is below max health, and damage only if its health is
    /// above zero. Example: value 20 on a full-health target falls through to the status and stat
    /// checks.
    /// </summary>
    public bool HasEffect(GameCharacter target)
    {
        if(value > 0)
        {
            if (target.GetHealth() < target.GetMaxHealth())
            {
                return true;
            }
        }
        else if(value < 0)
        {
            if(target.GetHealth() > 0)
            {
                return true;
            }
        }
        for (int i = 0; i < statusesInflicted.Count; i++)
        {
            if (target.statuses.CanBeApplied(statusesInflicted[i].Status))
            {
                return true;
            }
        }
        for (int i = 0; i < statusesCured.Count; i++)
        {
            if (target.statuses.CanBeCured(statusesCured[i]))
            {
                return true;
            }
        }
        if (statModification.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Above 100 or below 0 gives the up icon, 0 to 99 gives the down icon, and exactly 100 gives
    /// null. Example: 150 is up, 50 is down.
    /// </summary>
    public Sprite GetAffinityIcon(int affinity)
    {
        if(affinity > 100 || affinity < 0)
        {
            return DatabaseLoader.GlobalSettings.battle.m_damageUpIcon;
        }
        else if(affinity < 100)
        {
            return DatabaseLoader.GlobalSettings.battle.m_damageDownIcon;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Example: affinity 150 gives 1.25, 50 gives 0.75 and 100 gives 1.0.
    /// </summary>
    public float GetAffinitySize(int affinity)
    {
        if (affinity > 100)
        {
            return 1.25f;
        }
        else if (affinity < 100)
        {
            return 0.75f;
        }
        else
        {
            return 1.0f;
        }
    }
}
