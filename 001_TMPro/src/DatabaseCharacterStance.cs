/*
 * Defines a character stance as a loadable asset: the weapon types it accepts as a bitmask, its
 * animation type, its movement transition, combo icon, trait settings, active and passive
 * abilities, and a stat modification. Stat queries combine the stance's own modification with its
 * traits. Loading and unloading cascade to each referenced ability and passive status asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class DatabaseCharacterStance : BaseIconAsset {
    
    public BaseWeapon.WeaponType weaponTypes;
    public BaseWeapon.WeaponType m_animationType;

    public StanceTransition m_stanceTransition;
    public Sprite m_comboIcon;
    public TraitSettings m_traitSettings = new TraitSettings();
    
    public List<AbilityInfoStat> abilities = new List<AbilityInfoStat>();
    public List<AbilityInfoStat> m_passiveAbilities = new List<AbilityInfoStat>();

    public StatModSystem.StatModification statModification = new StatModSystem.StatModification();   

    /// <summary>
    /// Every new stance starts with one empty ability entry.
    /// </summary>
    public DatabaseCharacterStance() {
        abilities.Add(new AbilityInfoStat());
    }

    public Sprite ComboIcon { get { return m_comboIcon; } }

    public bool IsImmune(ActiveStatus status) {
        return m_traitSettings.IsImmune(status);
    }

    public Vector3 Position { get { return m_stanceTransition.m_position; } }

    /// <summary>
    /// Appends to the caller's list: first the stance's own modifier, but only if it modifies this
    /// stat, then any trait modifiers.
    /// </summary>
    public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods) {

        if(statModification.DoesModStat(stat)) {
            statmods.Add(statModification.GetStatMod(stat));
        }

        m_traitSettings.GetStatMods(stat, statmods);
    }

    /// <summary>
    /// Linear search that compares each active ability's ID with FoMGUID.IsID. Passive abilities
    /// are not checked.
    /// </summary>
    public bool UsesAbility(int abilityID) {

        for(int i = 0; i < abilities.Count; ++i) {
            if(FoMGUID.IsID(abilities[i].ability, abilityID)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Entries with no ability or status assigned are skipped, so empty slots such as the one added
    /// by the constructor don't fail here.
    /// </summary>
    protected override void LoadChild() {
        base.LoadChild();

        for(int i = 0; i < abilities.Count; ++i) {
            if(abilities[i].Ability) {
                abilities[i].Ability.Load();
            }
        }

        for(int i = 0; i < m_passiveAbilities.Count; ++i) {
            if(m_passiveAbilities[i].Status) {
                m_passiveAbilities[i].Status.Load();
            }
        }
    }

    protected override void UnLoadChild() {
        base.UnLoadChild();

        for(int i = 0; i < abilities.Count; ++i) {
            if(abilities[i].Ability) {
                abilities[i].Ability.UnLoad();
            }
        }

        for(int i = 0; i < m_passiveAbilities.Count; ++i) {
            if(m_passiveAbilities[i].Status) {
                m_passiveAbilities[i].Status.UnLoad();
            }
        }
    }

    /// <summary>
    /// Expands the weaponTypes bitmask into an array with one entry per set flag.
    /// </summary>
    public BaseWeapon.WeaponType[] GetValidWeaponTypes() {
        return BitmaskHelper.GetAllSet<BaseWeapon.WeaponType>(weaponTypes);
    }
}
