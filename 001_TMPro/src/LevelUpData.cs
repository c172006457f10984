/*
 * Computes the result of granting experience. Each subclass records the previous XP and level,
 * adds the reward, clamps to the progression maximum and maps the new XP to a level. It then sums
 * the skill points of every level crossed into m_tpGained.
 */
using UnityEngine;

public class LevelUpData
{
    public int previousLevel;
    public int currentLevel;
    public int previousXP;
    public int currentXP;
    public int rewardXP;
    public int bonusXP;

    public int m_tpGained;
    
    public bool IsLeveledUp()
    {
        return currentLevel > previousLevel;
    }

    /// <summary>
    /// Returns the raw reward. Clamping only applies to currentXP, so near the cap this can exceed
    /// currentXP - previousXP.
    /// </summary>
    public int GetTotalXP()
    {
        return rewardXP + bonusXP;
    }
}

public class CharacterLevelUpData : LevelUpData
{
    public GameCharacter m_character { get; private set; }

    public CharacterLevelUpData(GameCharacter character,int rewardXP, int bonusXP)
    {
        m_character = character;
        this.rewardXP = rewardXP;
        this.bonusXP = bonusXP;

        // Bonus XP counts toward the gain only for characters; FriendshipLevelUpData adds rewardXP
        // alone.
        int reward = this.rewardXP + this.bonusXP;

        previousLevel = m_character.GetLevel();
        previousXP = m_character.GetStat(Stats.Static.Experience, Stats.Range.Current);

        currentXP = previousXP + reward;
        currentXP = Mathf.Clamp(currentXP, 0, m_character.character.StatProgression.GetMaxValue(Stats.Static.Experience));
        currentLevel = m_character.GetProgressionLevel(Stats.Static.Experience, currentXP);

        int levelsGained = currentLevel - previousLevel;
        // Skill points come from each newly reached level, never from the starting one. Going from
        // level 3 to 5 reads levels 4 and 5, and a difference of zero or less skips the loop.
        for (int i = 0; i < levelsGained; i++)
        {
            int skillPoints = 0;
            m_character.character.StatProgression.GetStat(Stats.Utility.SkillPoints, previousLevel + (i+1), out skillPoints);
            m_tpGained += skillPoints;
        }
    }
}

public class FriendshipLevelUpData : LevelUpData
{
    public GameFriendship m_friendship { get; private set; }

    public FriendshipLevelUpData(GameFriendship friendship, int rewardXP)
    {
        m_friendship = friendship;
        this.rewardXP = rewardXP;

        previousXP = m_friendship.stats.GetStat(Stats.Static.Experience, Stats.Range.Current);
        previousLevel = m_friendship.level;

        currentXP = previousXP + this.rewardXP;
        currentXP = Mathf.Clamp(currentXP, 0, friendship.friendship.StatProgression.GetMaxValue(Stats.Static.Experience));
        // The new level comes from the friendship's LevelForXP, while previousLevel comes from its
        // stored level field.
        currentLevel = friendship.friendship.LevelForXP(currentXP);

        int levelsGained = currentLevel - previousLevel;
        for (int i = 0; i < levelsGained; i++)
        {
            int skillPoints = 0;
            friendship.friendship.StatProgression.GetStat(Stats.Utility.SkillPoints, previousLevel + (i + 1), out skillPoints);
            m_tpGained += skillPoints;
        }
    }
}
