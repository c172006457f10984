/// <summary>
/// Describes one battle ability as a loadable asset: who it can target, how targets are grouped,
/// its effect components, its costs, and its camera and animation settings. Derived properties turn
/// the side and grouping fields into the values that targeting code reads, such as DefaultGrouping,
/// TargetPriority and RequiresTarget. Abilities can form a level chain: one base ability lists
/// higher-level abilities in abilityProgression, and each higher level points back to the base by
/// ID, which Level, GetLevels and GetAbility walk. The Uses methods report whether a given status,
/// effect or ability ID is referenced, and LoadChild and UnLoadChild handle the linked effects,
/// projectile and components under matching conditions.
/// </summary>
public class BaseAbility : BaseIconAsset
{
    /// <summary>
    /// Bit flags; Any is 1 | 2 | 4 = 7, the union of all three.
    /// </summary>
    public enum AbilityType
    {
        Ranged = 1,
        Melee = 2,
        Physical = 4,
        Any = Ranged | Melee | Physical
    }

    public enum EffectHitType
    {
        Global = 0,
        Individual = 1
    }

    /// <summary>
    /// Bit flags with one bit per formula; All is 0x1FF = 511, the sum of all nine bits from 1 to
    /// 0x100.
    /// </summary>
    public enum Formula
    {
        Physical = 1,
        Magical = 2,
        Physical_Piercing = 4,
        Magical_Piercing = 8,
        Fixed = 0x10,
        Percentage = 0x20,
        MaxPercentage = 0x40,
        NoSource_Physical = 0x80,
        NoSource_Magical = 0x100,
        All = 0x1FF
    }

    /// <summary>
    /// Same nine formulas as Formula, but numbered 0 to 8 rather than as bits;
    /// ConvertStatFormulaToFormula maps one onto the other.
    /// </summary>
    public enum ModifyStatFormula
    {
        Physical,
        Magical,
        Physical_Piercing,
        Magical_Piercing,
        Fixed,
        Percentage,
        MaxPercentage,
        NoSource_Physical,
        NoSource_Magical
    }

    public enum ModifyStatType
    {
        Damage,
        Restoration,
        Take,
        Give
    }

    public enum PowerSplit
    {
        Non,
        Split
    }

    /// <summary>
    /// AbilityTargetGroup keeps One and All target lists in separate sets keyed by these values.
    /// </summary>
    public enum TargetGroup
    {
        One = 1,
        All = 2
    }

    public enum TargetSide
    {
        Ally,
        Enemy,
        All,
        Self,
        Friendship,
        Pair,
        Party
    }


    /// <summary>
    /// Together with side, this decides the derived targeting properties below; for the Self and
    /// All sides several of them ignore it.
    /// </summary>
    public BaseAbility.TargetGroup grouping = BaseAbility.TargetGroup.One;
    public BaseAbility.TargetSide side = BaseAbility.TargetSide.Enemy;
    public AbilityMovement m_movement = new AbilityMovement();
    public BattleAction.ActionCost m_timeCost = BattleAction.ActionCost.Normal;
    public BaseAbility.AbilityType m_abilityType = BaseAbility.AbilityType.Melee;
    public BattlePromptSelection m_mainMessage;
    public float effectHitDelayTime = 0.5f;
    public GameItem itemRequired = new GameItem();
    public bool m_useWeapon = true;
    /// <summary>
    /// The status and trait lists hold IDs; UsesStatus checks the four status lists with
    /// FoMGUID.IsID.
    /// </summary>
    public System.Collections.Generic.List<int> statusGroupRestriction = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> statusGroupRequirement = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> statusTargetRestriction = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> statusTargetRequirement = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> traitTargetRestriction = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> traitTargetRequirement = new System.Collections.Generic.List<int>();
    [UnityEngine.SerializeField]
    public System.Collections.Generic.List<AbilityComponent> components = new System.Collections.Generic.List<AbilityComponent>();
    public AbilityComponent m_selfComponent = new AbilityComponent();
    [UnityEngine.SerializeField]
    public BattleCameraManager.AbilityCameraControl cameraControl = new BattleCameraManager.AbilityCameraControl();
    public System.Collections.Generic.List<AbilityProgression> abilityProgression = new System.Collections.Generic.List<AbilityProgression>();
    /// <summary>
    /// ToggleGrouping reports false for the All and Self sides whatever this holds, but
    /// DoPowerSplit reads this field directly.
    /// </summary>
    public bool m_toggleGrouping;
    /// <summary>
    /// Used as the target priority only when side is Party; see TargetPriority.
    /// </summary>
    public BattleSide m_targetPriority;
    public BaseAbility.PowerSplit m_powerSplit;
    public int spValue;
    /// <summary>
    /// Any value above zero marks the ability as special through IsSpecial.
    /// </summary>
    public int fpValue;
    public BaseAbility.EffectHitType effectHitType;
    public AbilityProjectileSettings m_projectile;
    public AbilityFlee m_flee;
    public AbilityCounter m_counter;
    public AbilityCharger m_charger;
    public AbilityUtility m_utility;
    public bool m_isCounterAbility;
    public AnimationManager.ActionAnimation actionAnimation;
    public int actionEffectID;
    public EmoteSystem.EmoteType actionEmote;
    public CharacterSocketInfo.Socket sourceEffectSocket;
    public BattleBondGeneration m_battleBondGeneration;
    /// <summary>
    /// Read through UseSelfComponent, which ignores it for Self-side abilities, while LoadChild and
    /// UnLoadChild read it directly.
    /// </summary>
    public bool m_useSelfComponent;
    /// <summary>
    /// ID of the base ability of a level chain; when it is empty, this ability is the base if it
    /// has its own abilityProgression entries.
    /// </summary>
    public int m_progressionBaseAbilityID;

    /// <summary>
    /// Looked up in the effect database on every read rather than cached.
    /// </summary>
    public AbilityEffect ActionEffect
    {
        get
        {
            return DatabaseLoader.AbilityEffects.GetAsset(actionEffectID);
        }
    }

    public bool UseSelfComponent
    {
        get
        {
            return m_useSelfComponent && !(side == TargetSide.Self);
        }
    }

    /// <summary>
    /// Maps each stat formula to the Formula bit of the same name, for example
    /// ModifyStatFormula.Fixed (4) to Formula.Fixed (0x10). Values outside the nine cases give
    /// (Formula)(-1), an integer with every bit set that matches no named member.
    /// </summary>
    public static Formula ConvertStatFormulaToFormula(ModifyStatFormula statFormula)
    {
        switch (statFormula)
        {
            case ModifyStatFormula.Physical:
                return Formula.Physical;

            case ModifyStatFormula.Magical:
                return Formula.Magical;

            case ModifyStatFormula.Physical_Piercing:
                return Formula.Physical_Piercing;

            case ModifyStatFormula.Magical_Piercing:
                return Formula.Magical_Piercing;

            case ModifyStatFormula.Fixed:
                return Formula.Fixed;

            case ModifyStatFormula.Percentage:
                return Formula.Percentage;

            case ModifyStatFormula.MaxPercentage:
                return Formula.MaxPercentage;

            case ModifyStatFormula.NoSource_Physical:
                return Formula.NoSource_Physical;

            case ModifyStatFormula.NoSource_Magical:
                return Formula.NoSource_Magical;
        }

        return (Formula)(-1);
    }

    public bool IsSpecial
    {
        get
        {
            return fpValue > 0;
        }
    }

    /// <summary>
    /// Reads the grouping field rather than DefaultGrouping, so an All-side ability whose grouping
    /// field is One still counts here. Self, Pair and Friendship sides never require a target.
    /// </summary>
    public bool RequiresTarget
    {
        get
        {
            return grouping == TargetGroup.One && side != TargetSide.Self && side != TargetSide.Pair && side != TargetSide.Friendship;
        }
    }

    /// <summary>
    /// Splits only when PowerSplit.Split is set and also the side is Self or All, the grouping
    /// field is All, or grouping can be toggled. A One-grouped ability aimed at Ally, Enemy,
    /// Friendship, Pair or Party with no toggle never splits. It reads m_toggleGrouping directly,
    /// so it can differ from what ToggleGrouping reports.
    /// </summary>
    public bool DoPowerSplit
    {
        get
        {
            return (side == TargetSide.Self || side == TargetSide.All || grouping == TargetGroup.All || m_toggleGrouping) && m_powerSplit == PowerSplit.Split;
        }
    }

    /// <summary>
    /// An ability with no components is not targetable.
    /// </summary>
    public bool IsTargetable
    {
        get
        {
            return components.Count > 0;
        }
    }

    /// <summary>
    /// True when any component's stat attack uses ModifyStatType.Take; the self component is not
    /// checked.
    /// </summary>
    public bool IsDrain
    {
        get
        {
            return !(components.Find(x =>
            {
                return x.m_statAttack.m_modifyStatType == ModifyStatType.Take;
            }) == null);
        }
    }

    /// <summary>
    /// Sum of each component's own TotalPower; zero when there are no components.
    /// </summary>
    public int TotalPower
    {
        get
        {
            int totalPower = 0;

            for (int i = 0; i < components.Count; i++)
            {
                totalPower += components[i].TotalPower;
            }

            return totalPower;
        }
    }

    /// <summary>
    /// First component, or null when there are none.
    /// </summary>
    public AbilityComponent TargetComponent
    {
        get
        {
            if (components.Count > 0)
            {
                return components[0];
            }

            return null;
        }
    }

    /// <summary>
    /// Party uses m_targetPriority; Enemy and All give the Enemy side; Ally, Self, Friendship, Pair
    /// and any other value give the Player side.
    /// </summary>
    public BattleSide TargetPriority
    {
        get
        {
            if (side == TargetSide.Party)
            {
                return m_targetPriority;
            }
            else if (side == TargetSide.Enemy || side == TargetSide.All)
            {
                return BattleSide.Enemy;
            }

            return BattleSide.Player;
        }
    }

    /// <summary>
    /// Self always starts as One and All always starts as All, whatever grouping holds; the other
    /// sides use grouping.
    /// </summary>
    public TargetGroup DefaultGrouping
    {
        get
        {
            if (side == TargetSide.Self)
            {
                return TargetGroup.One;
            }
            else if (side == TargetSide.All)
            {
                return TargetGroup.All;
            }

            return grouping;
        }
    }

    public bool ToggleGrouping
    {
        get
        {
            if (side == TargetSide.All || side == TargetSide.Self)
            {
                return false;
            }

            return m_toggleGrouping;
        }
    }

    /// <summary>
    /// Resolves the base of the level chain: the ability named by m_progressionBaseAbilityID, else
    /// this ability if it has its own progression entries, else null when it is not part of a
    /// chain.
    /// </summary>
    public BaseAbility ProgressionBaseAbility
    {
        get
        {
            if (!FoMGUID.IsEmpty(m_progressionBaseAbilityID))
            {
                return DatabaseLoader.Abilities.GetAsset(m_progressionBaseAbilityID);
            }
            else if (abilityProgression.Count > 0)
            {
                return this;
            }

            return null;
        }
    }

    /// <summary>
    /// True only for higher levels that point to a different base; the base itself returns false
    /// even though it has a progression.
    /// </summary>
    public bool HasProgression
    {
        get
        {
            return ProgressionBaseAbility != null && this != ProgressionBaseAbility;
        }
    }

    /// <summary>
    /// Level 1 is the base, and entry k of the base's progression is level k + 2. Example: with
    /// entries X and Y, reading Y finds index 1 and returns 3. An ability missing from the list,
    /// including the base itself, gets index -1 and so level 1.
    /// </summary>
    public int Level
    {
        get
        {
            BaseAbility baseAbility = ProgressionBaseAbility;

            if (baseAbility != null)
            {
                int index = baseAbility.abilityProgression.FindIndex(x =>
                {
                    return x.abilityID == ID;
                });

                return index + 2;
            }

            return 1;
        }
    }

    /// <summary>
    /// Collects the status IDs inflicted by every component, skipping empty IDs and keeping
    /// duplicates; the self component is not included.
    /// </summary>
    public System.Collections.Generic.List<int> GetAllStatusIDs()
    {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();

        for (int i = 0; i < components.Count; i++)
        {
            System.Collections.Generic.List<AbilityComponent.StatusInfo> statuses = components[i].inflictStatuses.statuses;

            for (int j = 0; j < statuses.Count; j++)
            {
                int statusID = statuses[j].statusID;

                if (!FoMGUID.IsEmpty(statusID))
                {
                    result.Add(statusID);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Level 1 or less returns the base, and level n returns progression entry n - 2, with levels
    /// past the end clamped to the last entry. Example: with two entries, level 2 gives entry 0 and
    /// level 5 gives entry 1. An empty progression returns the base. Above level 1 the base's list
    /// is read, so ProgressionBaseAbility must not be null then.
    /// </summary>
    public BaseAbility GetAbility(int level)
    {
        BaseAbility progressionAbility = ProgressionBaseAbility;

        if (level > 1)
        {
            if ((level - 2) < progressionAbility.abilityProgression.Count)
            {
                return DatabaseLoader.Abilities.GetAsset(progressionAbility.abilityProgression[level - 2].abilityID);
            }
            else if (progressionAbility.abilityProgression.Count > 0)
            {
                return DatabaseLoader.Abilities.GetAsset(progressionAbility.abilityProgression[(progressionAbility.abilityProgression.Count - 1)].abilityID);
            }
        }

        return progressionAbility;
    }

    /// <summary>
    /// With several components, prefers the first whose requirements exist and are met, then the
    /// first with no requirements, then the first component. A single component is returned without
    /// checking its requirements, and no components gives null.
    /// </summary>
    public AbilityComponent GetComponentForCharacter(GameCharacter character)
    {
        if (components.Count > 1)
        {
            //Find one that works for the character;
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i].m_characterRequirements.HasRequirements() && components[i].m_characterRequirements.IsRequirementMet(character))
                {
                    return components[i];
                }
            }

            //Use the first without restrictions
            for (int i = 0; i < components.Count; i++)
            {
                if (!components[i].m_characterRequirements.HasRequirements())
                {
                    return components[i];
                }
            }

            //Use the first one
            return components[0];
        }
        else if (components.Count == 1)
        {
            return components[0];
        }

        return null;
    }

    /// <summary>
    /// Counts the base plus each progression entry, so two entries give 3 levels; an ability
    /// outside a chain has 1.
    /// </summary>
    public int GetLevels()
    {
        BaseAbility baseAbility = ProgressionBaseAbility;

        if (baseAbility != null)
        {
            return 1 + baseAbility.abilityProgression.Count;
        }

        return 1;
    }

    /// <summary>
    /// Checks the self component, but only when UseSelfComponent is true, then each component, then
    /// the four status ID lists; the first match returns true.
    /// </summary>
    public bool UsesStatus(int statusID)
    {
        int i;

        if (UseSelfComponent && m_selfComponent != null)
        {
            if (m_selfComponent.UsesStatus(statusID))
            {
                return true;
            }
        }

        for (i = 0; i < components.Count; i++)
        {
            if (components[i].UsesStatus(statusID))
            {
                return true;
            }
        }

        //statusGroupRequirement
        for (i = 0; i < statusGroupRequirement.Count; i++)
        {
            if (FoMGUID.IsID(statusGroupRequirement[i], statusID))
            {
                return true;
            }
        }

        //statusGroupRestriction
        for (i = 0; i < statusGroupRestriction.Count; i++)
        {
            if (FoMGUID.IsID(statusGroupRestriction[i], statusID))
            {
                return true;
            }
        }

        //statusTargetRestriction
        for (i = 0; i < statusTargetRestriction.Count; i++)
        {
            if (FoMGUID.IsID(statusTargetRestriction[i], statusID))
            {
                return true;
            }
        }

        //statusTargetRequirement
        for (i = 0; i < statusTargetRequirement.Count; i++)
        {
            if (FoMGUID.IsID(statusTargetRequirement[i], statusID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches the action effect ID first, then the self component when it is in use, then each
    /// component.
    /// </summary>
    public bool UsesEffect(int effectID)
    {
        int i;

        if (FoMGUID.IsID(effectID, actionEffectID))
        {
            return true;
        }

        if (UseSelfComponent && m_selfComponent != null)
        {
            if (m_selfComponent.UsesEffect(effectID))
            {
                return true;
            }
        }

        for (i = 0; i < components.Count; i++)
        {
            if (components[i].UsesEffect(effectID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches only the chain links, which are the base ID and the progression entries, not this
    /// ability's own ID.
    /// </summary>
    public bool UsesAbility(int ability)
    {
        if (FoMGUID.IsID(ability, m_progressionBaseAbilityID))
        {
            return true;
        }

        for (int i = 0; i < abilityProgression.Count; i++)
        {
            if (FoMGUID.IsID(ability, abilityProgression[i].abilityID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Loads linked assets after the base class: the action effect, the projectile only when it is
    /// enabled, each component, and the self component when m_useSelfComponent is set.
    /// </summary>
    protected override void LoadChild()
    {
        base.LoadChild();

        if (ActionEffect)
        {
            ActionEffect.Load();
        }

        if (m_projectile.m_useProjectile && m_projectile.Projectile)
        {
            m_projectile.Projectile.Load();
        }

        for (int i = 0; i < components.Count; i++)
        {
            components[i].Load();
        }

        if (m_useSelfComponent)
        {
            m_selfComponent.Load();
        }
    }

    /// <summary>
    /// Mirrors LoadChild step for step under the same conditions.
    /// </summary>
    protected override void UnLoadChild()
    {
        base.UnLoadChild();

        if (ActionEffect)
        {
            ActionEffect.UnLoad();
        }

        if (m_projectile.m_useProjectile && m_projectile.Projectile)
        {
            m_projectile.Projectile.UnLoad();
        }

        for (int i = 0; i < components.Count; i++)
        {
            components[i].UnLoad();
        }

        if (m_useSelfComponent)
        {
            m_selfComponent.UnLoad();
        }
    }
}
