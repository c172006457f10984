/*
 * Builds the rewards for a won battle: XP for each of four party slots, FP and bonus FP, money,
 * merged item drops and friendship FP. The battle constructor rebuilds party slot order, then runs
 * enemy rewards (FP, money, items), then character rewards (battle flags from combat statistics,
 * then XP per slot), then friendship rewards. That order matters, because friendship rewards are
 * computed from the fp and bonusFP totals the enemy step leaves behind, and XP bonuses read the
 * flags set just before. The arena constructor skips all of this and hands out fixed amounts. m_XP
 * and m_bonusXP are overwritten per character, while m_XPLookUpTable keeps the highest
 * per-enemy-count XP seen across characters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VictoryRewards
{
    /// <summary>
    /// Size of the XP lookup table: index 0 to 7 stand for fights against 1 to 8 enemies.
    /// </summary>
    const int MaxNumberOfEnemies = 8;
    public int m_XP;
    public int m_bonusXP = 0;
    public int fp;
    public int bonusFP;
    public int money;
    public bool m_hasAnyPlayerDied = false;
    public bool m_hasPlayerTakenManyTurnsToWinBattle = false;
    public bool m_haveFoughtToughEnemy = false;
    public bool m_hasPlayerTakenDamageDuringBattle = false;
    public List<GameItem> items = new List<GameItem>();
    public List<CharacterLevelUpData> characterRewards = new List<CharacterLevelUpData>();
    public List<FriendshipLevelUpData> friendshipRewards = new List<FriendshipLevelUpData>();
    /// <summary>
    /// Each condition met adds 0.05 to the XP bonus factor, so meeting all three gives 0.15 before
    /// the battle manager's multiplier is added.
    /// </summary>
    const float NO_DEATH_BONUS = 0.05f;
    const float LONG_BATTLE_BONUS = 0.05f;
    const float NO_DAMAGE_BONUS = 0.05f;
    /// <summary>
    /// Actions per party slot above which a fight counts as long; with 4 slots the total must
    /// exceed 32.
    /// </summary>
    const int actionsForAlongBattle = 8;

    /// <summary>
    /// Entry i holds the largest XP any character in this battle would get against i + 1 enemies.
    /// </summary>
    public int[] m_XPLookUpTable = new int[MaxNumberOfEnemies];

    public VictoryRewards(List<GameCharacter> enemies, List<BattleCharacter> players, BattleFriendship[] friendships, int totalActions, float multiplier, bool canGetFullXpAwarded)
    {
        List<GameCharacter> orderedParty = GameManager.PartyManager.GetOrderedMainParty();
        // this mumbo jumbo recontructs our fight members
        List<BattleCharacter> fightMembers = new List<BattleCharacter>();
        // Walks the ordered party so fightMembers keeps slot positions: an empty slot, or a party
        // member absent from players (Find then gives null), becomes a null entry at the same
        // index.
        for (int i = 0; i < orderedParty.Count; ++i)
        {
            if (orderedParty[i] != null)
            {
                BattleCharacter character = players.Find(x => x.gameCharacter.character.ID == orderedParty[i].character.ID);
                fightMembers.Add(character);
            }
            else
            {
                fightMembers.Add(null);
            }
        }

        // Must run before friendship rewards, which are derived from the fp and bonusFP totals
        // summed here.
        GenerateEnemyRewards(enemies, multiplier, players);
        // numberOfPlayers is the number of battle characters, while the list passed in also counts
        // empty slots.
        GenerateCharacterRewards(fightMembers, enemies, totalActions, canGetFullXpAwarded, players.Count);
        GenerateFriendshipRewards(friendships);
    }
    /// <summary>
    /// For Arena Mode
    /// </summary>
    /// <param name="players">List of game characters, in this case all members of the current party</param>
    public VictoryRewards(List<GameCharacter> players, GameFriendship[] friendships, int rewardXP, int rewardFP, List<GameItem> rewardItems, int rewardMoney)
    {
        this.m_XP = rewardXP;
        this.money = rewardMoney;
        fp = rewardFP;
        
        // Fixed at four slots, so players must hold at least four entries; each non-null member
        // gets rewardXP as base XP with no bonus.
        for (int i = 0; i < 4; ++i)
        {
            GameCharacter character = players[i];
            if (character == null)
            {
                this.characterRewards.Add(null);
            }
            else
            {
                CharacterLevelUpData data = new CharacterLevelUpData(character, rewardXP, 0);
                this.characterRewards.Add(data);
            }
        }

        // Every non-null friendship receives the full rewardFP; nulls add no entry.
        for (int i = 0; i < friendships.Length; ++i)
        {
            if(friendships[i] != null) friendshipRewards.Add(new FriendshipLevelUpData(friendships[i], rewardFP));
        }

        // With null rewardItems the list stays empty rather than becoming null.
        if(rewardItems != null) this.items = rewardItems;
    }
    /// <summary>
    /// After the battle constructor this reflects only the last character processed, since m_XP and
    /// m_bonusXP are overwritten per slot.
    /// </summary>
    public int GetTotalXp()
    {
        return this.m_XP + this.m_bonusXP;
    }

    void GenerateEnemyRewards(List<GameCharacter> enemies, float multiplier, List<BattleCharacter> players)
    {
        for (int i = 0; i < enemies.Count; ++i)
        {
            AddEnemyReward(enemies[i], multiplier, players.Count);
        }
    }
    /// <summary>
    /// Sets the damage, death and long-battle flags from combat statistics before the XP loop,
    /// because AddCharacterReward reads them to build its bonus factor.
    /// </summary>
    void GenerateCharacterRewards(List<BattleCharacter> players, List<GameCharacter> enemies, int totalActions, bool canGetFullXpAwarded, int numberOfPlayers)
    {
        int totalActionsForPlayers = 0;
        StatisticsManager.MainStatistics combatStatistics = GameManager.StatisticsManager.CombatStats;
        for (int i = 0; i < enemies.Count; ++i)
        {
            // Stats entries are matched to enemies by character reference; any enemy with
            // EnemyDamageDealt above zero sets the damage flag.
            if (!m_hasPlayerTakenDamageDuringBattle)
            {
                for (int j = 0; j < combatStatistics.CharacterStatistics.Count; ++j)
                {
                    if (enemies[i].character == combatStatistics.CharacterStatistics[j].Character &&
                       combatStatistics.CharacterStatistics[j].EnemyDamageDealt > 0)
                        m_hasPlayerTakenDamageDuringBattle = true;
                }
            }
        }
	
        // Empty slots add no actions and are not checked for deaths or damage.
        for (int i = 0; i < players.Count; ++i)
        {
            if(players[i] != null && players[i].gameCharacter != null && players[i].gameCharacter.character != null) {
                totalActionsForPlayers += players[i].m_totalActions;
            
                // Death and damage are checked only until a death is found; the loop after it
                // checks allied damage again for every member regardless.
                if (!m_hasAnyPlayerDied)
                {
                    for (int j = 0; j < combatStatistics.CharacterStatistics.Count; ++j)
                    {
                        if (players[i].gameCharacter.character == combatStatistics.CharacterStatistics[j].Character)
                        {
                            if (combatStatistics.CharacterStatistics[j].Deaths > 0 )
                                m_hasAnyPlayerDied = true;

                            if(combatStatistics.CharacterStatistics[j].AlliedDamageDealt > 0)
                            {
                                m_hasPlayerTakenDamageDuringBattle = true;
                            }
                        }
                    }
                }
                for (int j = 0; j < combatStatistics.CharacterStatistics.Count; ++j)
                {
                    if (players[i].gameCharacter.character == combatStatistics.CharacterStatistics[j].Character &&
                       combatStatistics.CharacterStatistics[j].AlliedDamageDealt > 0) 
                        m_hasPlayerTakenDamageDuringBattle = true;
                }
            }
        }

	    // players.Count includes empty slots: with 3 slots the threshold is 24, so 25 total
	    // actions marks the battle as long.
	    if (totalActionsForPlayers > actionsForAlongBattle * players.Count)
            m_hasPlayerTakenManyTurnsToWinBattle = true;
        
        // Reads exactly four slots, and each call adds one entry, so characterRewards stays
        // aligned with party slots, with null for empty ones.
        for (int i = 0; i < 4; ++i)
        {
            AddCharacterReward(players[i], totalActions, enemies, numberOfPlayers, canGetFullXpAwarded);
        }

        // An enemy whose base XP reward exceeds 100 marks the fight as tough; this runs after XP
        // is handed out, so it plays no part in the bonuses above.
        for (int i = 0; i < enemies.Count; ++i)
        {
            if (enemies[i].character.m_rewards.m_xp > 100)
                m_haveFoughtToughEnemy = true;
        }
    }
    /// <summary>
    /// Friendships that took no actions in the battle get no entry.
    /// </summary>
    void GenerateFriendshipRewards(BattleFriendship[] friendships)
    {
        for (int i = 0; i < friendships.Length; ++i)
        {
            if (friendships[i].m_actions > 0)
            {
                AddFriendshipReward(friendships[i]);
            }
        }
    }
    /// <summary>
    /// Splits one character's XP into a base part and a bonus part; callers start both refs at
    /// zero. For each enemy, xpWithBonus is its XP given the real enemy count. Enemies worth under
    /// 100 base XP add XP computed as if fought alone to the base, while stronger ones add half of
    /// xpWithBonus. bonusXp is the sum of xpWithBonus minus the base, e.g. a single strong enemy
    /// giving 300 yields base 150 and bonus 150.
    /// </summary>
    void ComputeXpForCharacter(BattleCharacter battleCharacter, List<GameCharacter> enemies, int playersCount, ref int baseXp, ref int bonusXp)
    {
        int maxXpForAllEnemies = 0;
        for (int i = 0; i < enemies.Count; ++i)
        {
            if (enemies[i] != null && enemies[i].character != null)
            {
                BaseCharacter character = enemies[i].character;
                if (character != null)
                {
                    int xpWithBonus = character.m_rewards.GetXP(enemies[i].GetLevel(), battleCharacter.CurrentLevel, enemies.Count, playersCount);

                    if (character.m_rewards.m_xp < 100)
                    {
                        baseXp += character.m_rewards.GetXP(enemies[i].GetLevel(), battleCharacter.CurrentLevel, 1, playersCount);
                    }
                    else
                    {
                        baseXp += (int)(xpWithBonus * .5f);
                    }
                    maxXpForAllEnemies += xpWithBonus;
                }
            }
        }
        bonusXp = maxXpForAllEnemies - baseXp;
    }
    /// <summary>
    /// For each imagined fight of 1 to 8 enemies, sums XP by cycling through the real enemies with
    /// that count, e.g. with enemies A, B, C the 5-enemy case sums A, B, C, A, B. An empty enemy
    /// list leaves every count at 0.
    /// </summary>
    void ComputeAllXpsForCharacters(BattleCharacter battleCharacter, List<GameCharacter> enemies, int playersCount)
    {
        int maxXpForAllEnemies = 0;
        int[] XPbasedOnNumberOfMonsters = new int[MaxNumberOfEnemies];

        for(int j = 0; j < MaxNumberOfEnemies; j++)
        {
            XPbasedOnNumberOfMonsters[j] = 0;
        }
        // With this function, we compute the XP awarded, imagining that we're fighting 1, 2, 3, 4, 5, 6, 7 or 8 monsters
        for (int i = 0; i < MaxNumberOfEnemies; ++i)
        {
            int numberMonsters = i + 1;
            int enemyIndex = 0;
            maxXpForAllEnemies = 0;
            for (int j = 0; j < numberMonsters; ++j)
            {
                if (enemies.Count > 0)
                {
                    if (enemies[enemyIndex] != null && enemies[enemyIndex].character != null)
                    {
                        BaseCharacter character = enemies[enemyIndex].character;
                        {
                            int xpWithBonus = character.m_rewards.GetXP(enemies[enemyIndex].GetLevel(), battleCharacter.CurrentLevel, numberMonsters, playersCount);
                            maxXpForAllEnemies += xpWithBonus;
                        }
                    }
                    ++enemyIndex;

                    // Wraps back to the first enemy when the imagined count exceeds the real list.
                    if (enemyIndex == enemies.Count)
                    {
                        enemyIndex = 0;
                    }
                }
            }

            XPbasedOnNumberOfMonsters[i] = maxXpForAllEnemies;
        }

        // Merges by element-wise maximum, so the table ends up holding the best value over all
        // characters processed.
        for (int i = 0; i < MaxNumberOfEnemies; ++i)
        {
            if(XPbasedOnNumberOfMonsters[i] > m_XPLookUpTable[i])
                m_XPLookUpTable[i] = XPbasedOnNumberOfMonsters[i];
        }

    }
    /// <summary>
    /// Updates the XP lookup table for one character; a null character instead gets a null reward
    /// entry.
    /// </summary>
    void ComputeXpForAllMonsters(BattleCharacter battleCharacter, int totalActions, List<GameCharacter> enemies, int playersCount, bool canGetFullXpAwarded)
    {
        if (battleCharacter == null)
        {
            this.characterRewards.Add(null);
            return;
        }

        ComputeAllXpsForCharacters(battleCharacter, enemies, playersCount);
    }
    /// <summary>
    /// Adds exactly one entry to characterRewards per call, null for an empty slot.
    /// </summary>
    void AddCharacterReward(BattleCharacter battleCharacter, int totalActions, List<GameCharacter> enemies, int playersCount, bool canGetFullXpAwarded)
    {
        if (battleCharacter == null)
        {
            this.characterRewards.Add(null);
            return;
        }

        // Lookup table first, then this character's actual XP split.
        ComputeXpForAllMonsters(battleCharacter, totalActions, enemies, playersCount, canGetFullXpAwarded);

        int xpAsBaseValue = 0;
        int xpAsBonus = 0;
        ComputeXpForCharacter(battleCharacter, enemies, playersCount, ref xpAsBaseValue, ref xpAsBonus);

        // Without full XP, both parts scale by the character's share of all actions, rounded up: 3
        // of 12 actions on a base of 150 gives CeilToInt(37.5) = 38. A total of 0 actions skips
        // scaling and avoids dividing by zero.
        if(canGetFullXpAwarded == false && totalActions > 0)
        {
            float ratio = (float)battleCharacter.m_activeActions / (float)totalActions;
            xpAsBaseValue    = Mathf.CeilToInt(xpAsBaseValue * ratio);
            xpAsBonus        = Mathf.CeilToInt(xpAsBonus * ratio);
        }

        float bonus = 0.0f;

        if (!m_hasAnyPlayerDied)
        {
            bonus += NO_DEATH_BONUS;
        }
        if (m_hasPlayerTakenManyTurnsToWinBattle)
        {
            bonus += LONG_BATTLE_BONUS;
        }
        if (!m_hasPlayerTakenDamageDuringBattle)
        {
            bonus += NO_DAMAGE_BONUS;
        }

        // Battle manager's XP multiplier is added to, not multiplied with, the condition bonuses.
        bonus += GameManager.BattleManager.m_xpMultiplier;

        // The factor is applied to base plus bonus, truncated, and added only to the bonus part:
        // base 38, bonus 38 and factor 0.15 give (int)11.4 = 11, so the bonus becomes 49.
        int totalFakeBonusXp = (int)((xpAsBonus + xpAsBaseValue) * bonus);
        xpAsBonus += totalFakeBonusXp;

        // Overwrites the shared totals, so after all four slots they hold the last non-empty
        // slot's values.
        m_bonusXP = xpAsBonus;
        m_XP = xpAsBaseValue;

        CharacterLevelUpData data = new CharacterLevelUpData(battleCharacter.gameCharacter, m_XP, m_bonusXP);
        this.characterRewards.Add(data);
    }
    /// <summary>
    /// Adds one enemy's level-based FP, money and drops; bonus FP is rounded up per enemy, e.g. 7
    /// FP with multiplier 0.5 adds CeilToInt(3.5) = 4.
    /// </summary>
    public void AddEnemyReward(GameCharacter enemy, float multiplier, int numberOfPlayers)
    {
        BaseCharacter character = enemy.character;
        int iFP = character.m_rewards.GetFP(enemy.GetLevel());
        fp += iFP;
        bonusFP += Mathf.CeilToInt(iFP * multiplier);
        money += character.m_rewards.GetMoney(enemy.GetLevel());

        // drop items
        AddItems(character.itemDrops.GenerateDrops(enemy.GetLevel()));

    }
    /// <summary>
    /// Drops with an id already in the list add their quantity to that entry; otherwise a new
    /// GameItem built from the drop is stored. Null drops are ignored.
    /// </summary>
    void AddItem(GameItem item)
    {
        if (item != null)
        {
            GameItem itemInContainer = items.Find(x => x.id == item.id);
            if (itemInContainer != null)
            {
                itemInContainer.Quantity += item.Quantity;
            }
            else
            {
                items.Add(new GameItem(item));
            }
        }
    }
    /// <summary>
    /// The parameter shares its name with the items field, so inside this method items is the
    /// incoming drop list.
    /// </summary>
    void AddItems(List<GameItem> items)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            AddItem(items[i]);
        }
    }
    /// <summary>
    /// Reward is the total FP including bonus, times the friendship's action factor and the battle
    /// manager's FP multiplier, truncated: (20 + 10) * 0.5 * 1 gives 15.
    /// </summary>
    void AddFriendshipReward(BattleFriendship friendship)
    {
        float action         = friendship.GetActionsFactor();
        int friendshipReward = (int)((fp + bonusFP) * action * GameManager.BattleManager.m_fxpMultiplier);
        friendshipRewards.Add(new FriendshipLevelUpData(friendship.m_friendship, friendshipReward));
    }

    /// <summary>
    /// Returns the first reward whose friendship matches by reference, or null when this battle
    /// produced none for it.
    /// </summary>
    public FriendshipLevelUpData GetFriendshipRewards(Friendship friendship)
    {
        for(int i = 0; i < this.friendshipRewards.Count; ++i)
        {
            if (this.friendshipRewards[i].m_friendship.friendship == friendship)
                return this.friendshipRewards[i];
        }

        return null;
    }
}
