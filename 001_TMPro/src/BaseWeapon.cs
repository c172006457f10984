/*
 * Holds the equipment data for a weapon: its type, a required character ID, the visuals used to
 * show it and the passive abilities it grants. LoadChild and UnLoadChild extend base equipment
 * loading: after the base class runs, they load or unload every weapon prefab and the status of
 * each passive ability. DatabaseSocketWeapon describes one visual, giving the socket it attaches
 * to, effect and audio IDs, and position offsets for each stance, looked up by stance index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseWeapon : BaseEquipment
{
    /// <summary>
    /// Each value is a distinct power of two, so several types can be combined in one int as a
    /// bitmask.
    /// </summary>
    public enum WeaponType
    {
        Sword = 1,
        Knife = 2,
        Spear = 4,
        Lance = 8,
        Axe = 16,
        Gun = 32,
        Rifle = 64,
        Bow = 128,
        CrossBow = 256,
        Book = 512,
        Battery = 1024,
        Staff = 2048,
        Orb = 4096,
        Gloves = 8192,
        Unarmed = 16384,
        Chip = 32768,
        Shielded = 65536
    }
    public const int maxWeaponLevel = 10;
    public WeaponType weaponType;
    public int characterRequiredID = 0;
    public List<DatabaseSocketWeapon> m_weaponViews = new List<DatabaseSocketWeapon>();
    public List<AbilityInfoStat> m_passiveAbilities = new List<AbilityInfoStat>();
    public RuneItem.RuneOverrideContent m_playerVisualOverrideContent = new RuneItem.RuneOverrideContent();

    public BaseWeapon()
    {

    }

    /// <summary>
    /// Returns true as soon as any view has a prefab reference; an empty list gives false.
    /// </summary>
    public bool HasVisuals()
    {
        for (int i = 0; i < m_weaponViews.Count; i++ )
        {
            if (m_weaponViews[i].m_weaponPrefab.Prefab != null)
                return true;
        }

        return false;
    }

    protected override void LoadChild()
    {
        base.LoadChild();

        // Load each Weapon Prefab
        for (int i = 0; i < m_weaponViews.Count; i++)
            m_weaponViews[i].m_weaponPrefab.Load();
        // Entries without a status are skipped rather than loaded.
        for (int i = 0; i < m_passiveAbilities.Count; i ++)
        {
            if (m_passiveAbilities[i].Status)
                m_passiveAbilities[i].Status.Load();
        }
    }

    protected override void UnLoadChild()
    {
        base.UnLoadChild();

        // Unload each Weapon Prefab
        for (int i = 0; i < m_weaponViews.Count; i++)
            m_weaponViews[i].m_weaponPrefab.UnLoad();
        // Mirrors the load loop, so each status that LoadChild loaded is unloaded here.
        for (int i = 0; i < m_passiveAbilities.Count; i ++)
        {
            if (m_passiveAbilities[i].Status)
                m_passiveAbilities[i].Status.UnLoad();
        }
    }
}

[System.Serializable]
public class DatabaseSocketWeapon
{
    [System.Serializable]
    public class PositionStanceOffset
    {
        public int m_stanceIndex;

        public Vector3 m_position;
        public Vector3 m_rotation;

        public bool m_doLerp;
        public float m_lerpSpeed = 2f;
    }

    public bool m_useEffects = false;
    public int m_activateEffectID = 0;

    public int m_activateAudioID = -1;

    public CharacterSocketInfo.Socket m_socket = CharacterSocketInfo.Socket.weapon;
    public WeaponPrefab m_weaponPrefab = new WeaponPrefab();

    public List<PositionStanceOffset> m_stanceOffsets = new List<PositionStanceOffset>();

    /// <summary>
    /// Linear search returning the first offset with a matching stance index; later duplicates are
    /// ignored, and null means the stance has no offset.
    /// </summary>
    public PositionStanceOffset GetStanceOffset(int stanceIndex)
    {
        for (int i = 0; i < m_stanceOffsets.Count; i ++)
        {
            if (m_stanceOffsets[i].m_stanceIndex == stanceIndex)
                return m_stanceOffsets[i];
        }

        return null;
    }

}
