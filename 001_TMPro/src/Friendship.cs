/*
 * Defines a friendship asset linking two character IDs, with experience progression, perks,
 * abilities and stat modification progress. Levels and XP are read from a stat progression asset
 * looked up by ID. Perks and abilities are loaded and unloaded with the friendship.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Friendship : BaseAsset
{
    public const int maxFriendshipLevel = 5;

    /// <summary>
    /// Both constructors fill exactly two slots. An ID of 0 counts as unset.
    /// </summary>
    public List<int> characters = new List<int>(2);

    public int m_statProgressionID;

    /// <summary>
    /// Looks up DatabaseLoader on every access, so every XP and level query repeats the lookup.
    /// </summary>
    public StatProgressionSystem.FriendshipStatProgression StatProgression
    {
        get
        {
            return DatabaseLoader.FriendshipStats.GetAsset(m_statProgressionID).m_statProgression;
        }
    }

    public List<AbilityInfoStat> perks = new List<AbilityInfoStat>();
    public List<AbilityInfoStat> abilities = new List<AbilityInfoStat>();

    public StatModSystem.StatModificationProgression m_statModificationProgress = new StatModSystem.StatModificationProgression();

    /// <summary>
    /// Two zero IDs make the friendship incomplete until both are set.
    /// </summary>
    public Friendship()
    {
        characters.Add(0);
        characters.Add(0);
    }

    public Friendship(int friend1ID, int friend2ID)
    {
        characters.Add(friend1ID);
        characters.Add(friend2ID);
    }

    public bool isComplete
    {
        get
        {
            // Needs exactly two entries, both non-zero.
            return characters.Count == 2 && characters[0] != 0 && characters[1] != 0;
        }
    }

    public override string ToString()
    {
        return string.Format("Friendship ({0},{1})", characters[0], characters[1]);
    }

    public int XPForLevel(int level)
    {
        int xp;
        StatProgression.GetStat(Stats.Static.Experience, level, out xp);
        return xp;
    }

    public int LevelForXP(int xp)
    {
        int level;
        StatProgression.GetLevel(Stats.Static.Experience, xp, out level);
        return level;
    }

    public int GetMaxXP()
    {
        return StatProgression.GetMaxValue(Stats.Static.Experience);
    }

    public bool HasCharacter(int id)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when the ID is neither friend. If both slots hold the same ID, that same ID is
    /// returned.
    /// </summary>
    public int GetOtherCharacterID(int charID)
    {
        if (charID == characters[0])
        {
            return characters[1];
        }

        if (charID == characters[1])
        {
            return characters[0];
        }

        return 0;
    }

    /// <summary>
    /// Resolves each perk's ability ID through the active status database and skips IDs with no
    /// asset.
    /// </summary>
    public List<ActiveStatus> GetAllPerks()
    {
        List<ActiveStatus> allPerks = new List<ActiveStatus>();
        for (int i = 0; i < perks.Count; i++)
        {
            ActiveStatus perk = DatabaseLoader.ActiveStatuses.GetAsset(perks[i].ability);
            if (perk)
            {
                allPerks.Add(perk);
            }
        }
        return allPerks;
    }

    /// <summary>
    /// The base load runs first, then every perk status and ability that resolves to an asset is
    /// loaded. UnLoadChild follows the same order.
    /// </summary>
    protected override void LoadChild()
    {
        base.LoadChild();

        for (int i = 0; i < perks.Count; i++)
        {
            if (perks[i].Status)
            {
                perks[i].Status.Load();
            }
        }

        for (int i = 0; i < abilities.Count; i++)
        {
            if (abilities[i].Ability)
            {
                abilities[i].Ability.Load();
            }
        }
    }

    protected override void UnLoadChild()
    {
        base.UnLoadChild();

        for (int i = 0; i < perks.Count; i++)
        {
            if (perks[i].Status)
            {
                perks[i].Status.UnLoad();
            }
        }

        for (int i = 0; i < abilities.Count; i++)
        {
            if (abilities[i].Ability)
            {
                abilities[i].Ability.UnLoad();
            }
        }
    }
}
