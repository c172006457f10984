/*
 * Builds a snapshot of a live game era as a tree of save objects. Each class takes its live
 * counterpart in a constructor, copies ids and values into private fields marked for both Unity
 * and runtime serialization, and exposes them through read-only properties. Construction nests
 * from era to party to character, and from character to stats, stances (with weapons), equipment
 * and rune grid (with nodes). Parameterless constructors leave every field at its default.
 * PartySave.GetAndRemoveCharacter lets a caller take a saved character out of a party snapshot,
 * and it returns each one at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable] [RuntimeSerializable(true, false)]
public class EraSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;
    [SerializeField] [RuntimeSerializeField]
    private PartySave m_currentParty;
    [SerializeField] [RuntimeSerializeField]
    private PartySave[] m_inactiveParties;
    [SerializeField] [RuntimeSerializeField]
    private FriendshipSave[] m_friendships;
    [SerializeField] [RuntimeSerializeField]
    private InventorySave m_inventory;
    [SerializeField] [RuntimeSerializeField]
    private CharacterSave[] m_reserveCharacters;

    public EraSave() { }
    /// <summary>
    /// Each array is sized to its live list's count and filled in the same order, so indexes match
    /// the source lists. For example, two inactive parties give a two-element m_inactiveParties.
    /// </summary>
    public EraSave(GameEra era) : base(saveAttempted: true) {
        m_id = era.eraID;
        m_currentParty = new PartySave(era.gameParty);
        m_inactiveParties = new PartySave[era.inactiveParties.Count];
        for (int i = 0; i < era.inactiveParties.Count; ++i) {
            m_inactiveParties[i] = new PartySave(era.inactiveParties[i]);
        }
        m_friendships = new FriendshipSave[era.friendships.Count];
        for (int i = 0; i < era.friendships.Count; ++i) {
            m_friendships[i] = new FriendshipSave(era.friendships[i]);
        }
        // The inventory comes from the global InventoryManager, not from the era argument, so it
        // reflects whatever the manager holds at save time.
        m_inventory = GameManager.InventoryManager.Save();
        m_reserveCharacters = new CharacterSave[era.m_reserveCharacters.Count];
        for (int i = 0; i < era.m_reserveCharacters.Count; ++i) {
            m_reserveCharacters[i] = new CharacterSave(era.m_reserveCharacters[i]);
        }
    }
    public EraSave(EraSave era) { }

    public int ID { get { return m_id; } }
    public PartySave CurrentParty { get { return m_currentParty; } }
    public PartySave[] InactiveParties { get { return m_inactiveParties; } }
    public FriendshipSave[] Friendships { get { return m_friendships; } }
    public InventorySave Inventory { get { return m_inventory; } }
    public CharacterSave[] ReserveCharacters { get { return m_reserveCharacters; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class PartySave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;
    [SerializeField] [RuntimeSerializeField]
    private CharacterSave[] m_mainCharacters;
    [SerializeField] [RuntimeSerializeField]
    private CharacterSave[] m_reserveCharacters;

    public PartySave() { }
    public PartySave(GameParty party) : base(saveAttempted: true) {
        m_id = party.partyID;
        m_mainCharacters = new CharacterSave[party.mainCharacters.Count];
        for (int i = 0; i < party.mainCharacters.Count; ++i) {
            m_mainCharacters[i] = new CharacterSave(party.mainCharacters[i]);
        }
        m_reserveCharacters = new CharacterSave[party.reserveCharacters.Count];
        for (int i = 0; i < party.reserveCharacters.Count; ++i) {
            m_reserveCharacters[i] = new CharacterSave(party.reserveCharacters[i]);
        }
    }
    public PartySave(PartySave party) : base(saveAttempted: true) { }

    public int ID { get { return m_id; } }
    public CharacterSave[] ActiveCharacters { get { return m_mainCharacters; } }
    public CharacterSave[] ReserveCharacters { get { return m_reserveCharacters; } }

    /// <summary>
    /// Searches the main characters first and then the reserves, matching ids with FoMGUID.IsID.
    /// The first match is returned and its slot is set to null, so array lengths and the positions
    /// of other entries stay the same. Returns null if nothing matches. For example, with main [A,
    /// B] and reserve [C], asking for C finds nothing in main, nulls reserve[0] and returns C. A
    /// second call for C returns null.
    /// </summary>
    public CharacterSave GetAndRemoveCharacter(int characterID) {
        CharacterSave save = null;
        for (int i = 0; i < m_mainCharacters.Length; ++i) {
            // The null check is needed because earlier calls leave null holes in these arrays.
            if (m_mainCharacters[i] != null && FoMGUID.IsID(characterID, m_mainCharacters[i].ID)) {
                save = m_mainCharacters[i];
                m_mainCharacters[i] = null;
                break;
            }
        }
        // The reserves are searched only when main had no match, so a character id present in both
        // lists is taken from main.
        if (save == null) {
            for (int i = 0; i < m_reserveCharacters.Length; ++i) {
                if (m_reserveCharacters[i] != null && FoMGUID.IsID(characterID, m_reserveCharacters[i].ID)) {
                    save = m_reserveCharacters[i];
                    m_reserveCharacters[i] = null;
                    break;
                }
            }
        }
        return save;
    }

    public void Debug(int eraID)
    {

    }
}

[Serializable] [RuntimeSerializable(true, false)]
public class CharacterSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;
    [SerializeField] [RuntimeSerializeField]
    private int m_level;
    [SerializeField] [RuntimeSerializeField]
    private int[] m_activeStatuses;
    [SerializeField] [RuntimeSerializeField]
    private StanceSave[] m_stances;
    [SerializeField] [RuntimeSerializeField]
    private int m_currentStanceIndex;
    [SerializeField] [RuntimeSerializeField]
    private StatSave[] m_statSaves;
    [SerializeField] [RuntimeSerializeField]
    private SlotManager.Slots m_slot;
    [SerializeField] [RuntimeSerializeField]
    private BattleSide m_side;
    [SerializeField] [RuntimeSerializeField]
    private RuneGridSave m_runeGridSave;
    [SerializeField] [RuntimeSerializeField]
    private EquipmentSave m_equipmentSave;

    public CharacterSave() { }
    /// <summary>
    /// The character id is read from the inner character definition, while level, slot and side
    /// come from the live character.
    /// </summary>
    public CharacterSave(GameCharacter character) : base(saveAttempted: true) {
        m_id = character.character.ID;
        m_level = character.gameStats.level;
        m_slot = character.slot;
        m_side = character.Side;
        List<StatSave> statSaves = new List<StatSave>();
        foreach (var item in character.gameStats.stats) {
            // Only stats accepted by CanSaveStat are written. Each one gets a Current entry. Stats
            // whose value is Modifiable also get a Normal entry under the same stat id. For
            // example, three savable stats with two of them modifiable produce five StatSave
            // entries.
            if (GameCharacter.GameStats.CanSaveStat(item.Key)) {
                statSaves.Add(new StatSave(item.Key.stat, item.Value.GetStat(Stats.Range.Current), Stats.Range.Current));
                if (item.Value is Stats.CharacterStatSystem.Modifiable) {
                    statSaves.Add(new StatSave(item.Key.stat, item.Value.GetStat(Stats.Range.Normal), Stats.Range.Normal));
                }
            }
        }
        m_statSaves = statSaves.ToArray();
        SaveStatuses(character.statuses);
        // Each stance keeps its position in the live stance list, so the saved current index below
        // still points at the same stance.
        m_stances = new StanceSave[character.stances.stances.Count];
        for (int i = 0; i < m_stances.Length; ++i) {
            m_stances[i] = new StanceSave(character.stances.stances[i], i);
        }
        // The current stance index is copied as-is and is not checked against the length of
        // m_stances.
        m_currentStanceIndex = character.stances.currentStanceIndex;
        m_equipmentSave = new EquipmentSave(character.equipment);
        m_runeGridSave = new RuneGridSave(character.RuneGrid);
    }

    public int ID { get { return m_id; } }
    public int Level { get { return m_level; } }
    public int[] ActiveStatuses { get { return m_activeStatuses; } }
    public StanceSave[] Stances { get { return m_stances; } }
    public int CurrentStanceIndex { get { return m_currentStanceIndex; } }
    public StatSave[] StatSaves { get { return m_statSaves; } }
    public SlotManager.Slots Slot { get { return m_slot; } }
    public BattleSide Side { get { return m_side; } }

    public RuneGridSave RuneGrid { get { return m_runeGridSave; } }
    public EquipmentSave EquipmentSave { get { return m_equipmentSave; } }

    /// <summary>
    /// Stores only each active status's definition ID, in list order. Any other per-status state is
    /// not kept.
    /// </summary>
    private void SaveStatuses(GameStatuses statuses)
    {
        m_activeStatuses = new int[statuses.m_activeStatuses.Count];
        for (int i = 0; i < statuses.m_activeStatuses.Count; ++i) {
            m_activeStatuses[i] = statuses.m_activeStatuses[i].status.ID;
        }
    }
}

[Serializable] [RuntimeSerializable(true, false)]
public class StatSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;
    [SerializeField] [RuntimeSerializeField]
    private int m_stat;
    [SerializeField] [RuntimeSerializeField]
    private Stats.Range m_type;
    public StatSave() { }
    /// <summary>
    /// Holds one stat value for one range. A stat id can appear twice in a save array, once for
    /// Current and once for Normal, so readers must match on both ID and Type.
    /// </summary>
    public StatSave(int id, int stat, Stats.Range range)
        : base(saveAttempted: true) {
        m_id = id;
        m_stat = stat;
        m_type = range;
    }

    public int ID { get { return m_id; } }
    public int Stat { get { return m_stat; } }
    public Stats.Range Type { get { return m_type; } }
}

[Serializable, RuntimeSerializable(true, false)]
public class EquipmentSave : BaseSaveObject
{
    public EquipmentSave() : base() { }
    public EquipmentSave(GameEquipment equipment) { }
}

[Serializable] [RuntimeSerializable(true, false)]
public class StanceSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;
    [SerializeField] [RuntimeSerializeField]
    private int m_index;
    [SerializeField] [RuntimeSerializeField]
    private WeaponSave m_weapon;
    [SerializeField] [RuntimeSerializeField]
    private int[] m_equippedAbilities;

    public StanceSave() { }
    /// <summary>
    /// The index argument is stored with the stance, so order can be restored independently of
    /// array order.
    /// </summary>
    public StanceSave(GameStance gameStance, int index) : base(saveAttempted: true) {
        m_id = gameStance.stanceInfo.ID;
        m_index = index;
        m_weapon = new WeaponSave(gameStance.weapon);
        // The ability array has the same length as the live slot list. Empty slots stay 0, so each
        // ability keeps its slot position.
        m_equippedAbilities = new int[gameStance.equippedAbilityInfos.Count];
        for (int i = 0; i < m_equippedAbilities.Length; ++i) {
            if (gameStance.equippedAbilityInfos[i] != null)
                m_equippedAbilities[i] = gameStance.equippedAbilityInfos[i].ability;
        }
    }

    public int ID { get { return m_id; } }
    public int Index { get { return m_index; } }
    public WeaponSave Weapon { get { return m_weapon; } }
    public int[] EquippedAbilities { get { return m_equippedAbilities; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class RuneGridSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private RuneNodeSave[] m_nodes;

    public RuneGridSave() { }
    public RuneGridSave(GameRuneGrid runeGrid) : base(true) {
        m_nodes = new RuneNodeSave[runeGrid.Nodes.Count];
        for (int i = 0; i < m_nodes.Length; ++i) {
            m_nodes[i] = new RuneNodeSave(runeGrid.Nodes[i]);
        }
    }

    public RuneNodeSave[] Nodes { get { return m_nodes; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class RuneNodeSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_runeID;
    [SerializeField] [RuntimeSerializeField]
    private bool m_activated;
    [SerializeField] [RuntimeSerializeField]
    private int m_positionX;
    [SerializeField] [RuntimeSerializeField]
    private int m_positionY;

    public RuneNodeSave() { }
    /// <summary>
    /// A node with no attached rune leaves m_runeID at 0. Position is stored as two separate ints
    /// so it can be serialized.
    /// </summary>
    public RuneNodeSave(GameRuneNode runeNode) : base(true) {
        if (runeNode.AttachedRune != null)
            m_runeID = runeNode.AttachedRune.ID;
        m_positionX = runeNode.Position.X;
        m_positionY = runeNode.Position.Y;
        m_activated = runeNode.Activated;
    }

    public int RuneID { get { return m_runeID; } }
    public bool Activated { get { return m_activated; } }
    public int PositionX { get { return m_positionX; } }
    public int PositionY { get { return m_positionY; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class WeaponSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;

    public WeaponSave() { }
    public WeaponSave(GameWeapon weapon) : base(saveAttempted: true) {
        // When the check on m_weapon is false, m_id stays 0, which readers see as no weapon.
        if (weapon.m_weapon)
            m_id = weapon.m_weapon.ID;
    }

    public WeaponSave(WeaponSave save) : base(saveAttempted: true) { }

    public int ID { get { return m_id; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class FriendshipSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_id;
    [SerializeField] [RuntimeSerializeField]
    private StatSave[] m_statSaves;

    public FriendshipSave() { }
    public FriendshipSave(FriendshipSave fship) : base(saveAttempted: true) { }
    /// <summary>
    /// Uses the same Current/Normal pairing as CharacterSave, but there is no CanSaveStat filter
    /// here, so every friendship stat is written.
    /// </summary>
    public FriendshipSave(GameFriendship fship) : base(saveAttempted: true) {
        m_id = fship.friendship.ID;
        List<StatSave> statSaves = new List<StatSave>();
        foreach (var item in fship.stats) {
            statSaves.Add(new StatSave(item.Key.stat, item.Value.GetStat(Stats.Range.Current), Stats.Range.Current));
            if (item.Value is Stats.CharacterStatSystem.Modifiable) {
                statSaves.Add(new StatSave(item.Key.stat, item.Value.GetStat(Stats.Range.Normal), Stats.Range.Normal));
            }
        }
        m_statSaves = statSaves.ToArray();
    }

    public int ID { get { return m_id; } }
    public StatSave[] StatSaves { get { return m_statSaves; } }
}
