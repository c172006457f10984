/*
 * Runs the victory screen shown after a battle or a tournament. On start it reads the ordered
 * party, the destroyed enemies, the friendship pairs and the computed rewards, and draws a full
 * first view. It then counts each character's XP up from its previous total to its final total
 * over about MENU_DISPLAY_TIME seconds, and battle bonus lines appear in stages as
 * m_victoryMenuTimer passes their display times. FinishCounters snaps everything to its end state,
 * either when ticking stops or on the first button press. The next press closes the menu or ends
 * the battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// This class manages all GUI interation with Victory Reward individual char property displays.
/// </summary>
public class BattleVictoryMenu : MonoBehaviour
{
    /// <summary>
    /// Every view change goes through this template's OnUpdateGUI as a Hashtable keyed by
    /// GUIStrings. Init also uses it to find the Pair1 and Pair2 panels.
    /// </summary>
    private    GUITemplate             template;
               VictoryRewards          rewards;

               bool                    m_canDisplayBonuses;

               /// <summary>
               /// Indexed by slot 0 to 3, with null for an empty slot. Init, FinishCounters and
               /// TickCharacter read party[0] to party[3] directly, so the list must hold at least
               /// four entries.
               /// </summary>
               List<GameCharacter>     party;
               Scrollbar               m_scrollbar;
               List<GameCharacter>     m_enemies;

               /// <summary>
               /// Per-slot displayed XP, kept as a float so that frames whose step is under one XP
               /// still add up. The view truncates it to an int.
               /// </summary>
               float[]                 xpCounter       = new float[4];
               int[]                   perkCounter     = new int[4];
               bool[]                  levelUp         = new bool[4];

               /// <summary>
               /// One entry per pair of slots: slots 0 and 1 use entry 0, slots 2 and 3 use entry
               /// 1, matching the Pair1 and Pair2 panels.
               /// </summary>
               int[]                   friendshipLevels = new int[2];
               GameFriendship[]        friendships      = new GameFriendship[2];
               bool[]                  fpLevelUp       = new bool[2];

               /// <summary>
               /// The value each count-up ends on: previous XP plus the slot's total reward, or 0
               /// for an empty slot.
               /// </summary>
               int[]                   finalXP         = new int[4];
               int[]                   finalPerk       = new int[4];

               /// <summary>
               /// TickUpNumbers clears this each frame, and TickCharacter sets it when a counter's
               /// whole-number value advances. Update redraws and plays tickSound only on those
               /// frames.
               /// </summary>
               bool                    m_doTick        = false;

               /// <summary>
               /// Starts true so that counting begins on the first frame. FinishCounters clears it,
               /// which stops Update and makes the next button press close the menu.
               /// </summary>
               bool                    m_stillTicking  = true;
               bool                    m_isFinished    = false;

               /// <summary>
               /// Filled once, by IntialiseBattleTemplate. It stays empty for a tournament victory.
               /// </summary>
               List<BonusDisplay>      bonusList       = new List<BonusDisplay>();

    const float MENU_DISPLAY_TIME = 5.0f;
    /// <summary>
    /// Seconds since counting began, compared against each bonus's displayTime. FinishCounters sets
    /// it to MENU_DISPLAY_TIME, which is above every displayTime.
    /// </summary>
    public float m_victoryMenuTimer = 0.0f;
    /// <summary>
    /// SetupCounters always overwrites this, so the inspector value lasts only until Init runs.
    /// </summary>
    public int xpPerSecond  = 100;
    public int dalerPerSecond = 100;

    public bool m_isTournamentVictory = false;
    public GUIAudio.AudioType tickSound;

    void Awake()
    {
        this.template = GetComponent<GUITemplate>();
        this.m_scrollbar = template.GetComponentInChildren<Scrollbar>();
        
    }

    void Start()
    {
        Init();
    }
    
    void Init()
    {
        this.party = GameManager.PartyManager.GetOrderedMainParty();
        this.m_enemies = GameManager.BattleManager.characterManager.GetDestroyedEnemies();
        this.friendships = GameManager.PartyManager.GetOrderedCurrentFriendships();

        GameObject party1 = template.GetBindingTarget(GUIStrings.Pair1).gameObject;
        GameObject party2 = template.GetBindingTarget(GUIStrings.Pair2).gameObject;

        // A pair panel is hidden only when both of its slots are empty.
        if (party[0] == null && party[1] == null)
        {
            party1.SetActive(false);
        }

        if (party[2] == null && party[3] == null)
        {
            party2.SetActive(false);
        }
        
        // m_isTournamentVictory must be set before Start runs, because it decides where the
        // rewards come from.
        if (this.m_isTournamentVictory)
        {
            this.rewards = TournamentManager.Instance.GetcomputedVictoryRewards();
            SetupCounters(rewards);
        }
        else
        {
            this.rewards= BattleManager.Instance.GetVictoryRewards();
            SetupCounters(rewards);
        }

        // Runs after SetupCounters, so the first view shows each character at their previous XP.
        UpdateVictoryTemplate();
    }

    void Close()
    {
    }

    /// <summary>
    /// Sets per-slot start and end values and derives the count-up speed from the largest single
    /// reward, so every character finishes in about MENU_DISPLAY_TIME seconds. Example: rewards of
    /// 1200 and 400 give 1200 / 5 = 240 XP per second, so the first takes about five seconds and
    /// the second under two.
    /// </summary>
    void SetupCounters(VictoryRewards rewards)
    {
        int totalXP = 0;
        
        for (int i = 0; i < 4; i++)
        {
            if (i < party.Count && party[i] != null)
            {
                // characterRewards is indexed by the same slot number as party.
                CharacterLevelUpData data = rewards.characterRewards[i];
                
                if (data.GetTotalXP() > totalXP)
                {
                    totalXP = data.GetTotalXP();
                }
                
                xpCounter[i] = data.previousXP; // set it to the start at the beginning
                finalXP[i]   = (int)(xpCounter[i] + data.GetTotalXP());
                levelUp[i]   = false;
                
                perkCounter[i] = 0;
                finalPerk[i]   = 0;
            }
            else
            {
                // TickCharacter returns early for empty slots, so these zeroes are never advanced.
                xpCounter[i] = 0;
                finalXP[i]   = 0;
                levelUp[i]   = false;

                perkCounter[i] = 0;
                finalPerk[i]   = 0;
            }
        }
        
        // Integer division, kept at no less than one XP per second so that a largest reward
        // under 5 XP still counts up.
        xpPerSecond = Mathf.Max(1, (int)(totalXP / MENU_DISPLAY_TIME));
        // SetUpFriendshipView reads the rewards field, not this parameter, and Init assigns the
        // field before calling here.
        SetUpFriendshipView();
    }

    /// <summary>
    /// Draws each friendship's previous level, then stores the current level and level-up flag
    /// without drawing them. UpdateFriendshipCounters draws the stored values once FinishCounters
    /// runs. A friendship with no reward entry keeps its current level in both passes, and its
    /// fpLevelUp stays false.
    /// </summary>
    void SetUpFriendshipView()
    {
        // the trick here is to display the right level before the
        // countup starts.

        for (int i = 0; i < 2; ++i)
        {
            if(friendships[i] != null)
            {
                // Rewards are matched to the friendship object with ==. Find returns null when the
                // friendship earned nothing.
                FriendshipLevelUpData data = rewards.friendshipRewards.Find(x=>x.m_friendship==friendships[i]);
                if (data != null)
                {
                    friendshipLevels[i] = data.previousLevel;
                }
                else
                {
                    friendshipLevels[i] = friendships[i].level;
                }
                fpLevelUp[i]= false;
            }
        }
        UpdateFriendshipTemplate();

        for (int i = 0; i < 2; ++i)
        {
            if(friendships[i] != null)
            {
                FriendshipLevelUpData data = rewards.friendshipRewards.Find(x=>x.m_friendship==friendships[i]);
                if (data != null)
                {
                    friendshipLevels[i] = data.currentLevel;
                    fpLevelUp[i] = data.IsLeveledUp();
                }
            }
        }
    }
    
    /// <summary>
    /// Moves every count-up to its end. Each occupied slot below max level gets its final XP, and
    /// any level-up not yet signalled fires OnLevelUp. Setting the timer to MENU_DISPLAY_TIME
    /// reveals every bonus line. The final redraw adds friendship TP, and the friendship view
    /// switches to the stored current levels.
    /// </summary>
    void FinishCounters()
    {
        for (int i = 0; i < 4; i++)
        {
            GameCharacter character = party[i];

            // Uses the same skip rule as TickCharacter: empty slots and characters at max level
            // keep their counters.
            if (character != null && character.GetLevel() < character.character.GetMaxLevel())
            {
                CharacterLevelUpData data = rewards.characterRewards[i];
                
                int startLevel = data.previousLevel;

                xpCounter[i]   = finalXP[i];
                
                if (startLevel < character.character.GetMaxLevel())
                {
                    int xpLevel = character.character.LevelForXP((int)xpCounter[i]);
                    
                    if (!levelUp[i] && xpLevel > startLevel)
                    {
                        OnLevelUp(i);
                    }
                }
            }
        }
        
        m_victoryMenuTimer =  MENU_DISPLAY_TIME;
        UpdateCharacterCounters(true);
        UpdateFriendshipCounters();
        m_stillTicking = false;
    }
    
    /// <summary>
    /// Runs only during the count-up. If no slot needs ticking, the first frame already returns
    /// false and the screen finishes at once.
    /// </summary>
    void Update()
    {
        if (m_stillTicking)
        {
            m_stillTicking = TickUpNumbers();
            
            if(m_doTick)
            {
                UpdateCharacterCounters();
                GameManager.GUIManager.guiAudio.PlayAudio(tickSound);
            }
            
            // FinishCounters clears m_stillTicking, so this branch runs only once.
            if (!m_stillTicking)
            {
                FinishCounters();
            }
        }
    }

    void UpdateVictoryTemplate()
    {
        Hashtable hashtable = new Hashtable();

        // Sets m_canDisplayBonuses before any later UpdateBattleTemplate call checks it.
        ShouldDisplayBonuses();

        if (m_isTournamentVictory)
        {
            UpdateTournamentTemplate(ref hashtable);
        }
        else
        {
            IntialiseBattleTemplate(ref hashtable);
        }

        UpdateCharactersTemplate(ref hashtable);
        UpdateLootTemplate(ref hashtable);

        template.OnUpdateGUI(hashtable);
    }

    /// <summary>
    /// Redraws the character panels and the bonus lines revealed so far. includeFriendship is true
    /// only when called from FinishCounters, so friendship TP joins the TP count only in the final
    /// view.
    /// </summary>
    void UpdateCharacterCounters(bool includeFriendship = false)
    {
        Hashtable hashtable = new Hashtable();
        UpdateCharactersTemplate(ref hashtable, includeFriendship);
        UpdateBattleTemplate(ref hashtable);
        template.OnUpdateGUI(hashtable);
    }

    /// <summary>
    /// Plays the level-up sound once if either friendship leveled up, then draws the stored
    /// friendship levels.
    /// </summary>
    void UpdateFriendshipCounters()
    {
        bool doPlaySound = false;
        for (int i = 0; i < 2; ++i)
        {
            if (fpLevelUp[i])
            {
                doPlaySound = true;
            }
        }
        if (doPlaySound)
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Battle_LevelUp);
        }
        UpdateFriendshipTemplate();
    }

    void UpdateFriendshipTemplate()
    {
        Hashtable hashtable = new Hashtable();

        hashtable[GUIStrings.Friendship1] = VictoryFriendshipView(0);
        hashtable[GUIStrings.Friendship2] = VictoryFriendshipView(1);

        template.OnUpdateGUI(hashtable);
    }

    void IntialiseBattleTemplate(ref Hashtable data)
    {
        // These items should not be dynamic, not meant for countup
        // This display bouncing is just for the illusion that bonuses are awarded in real time

        if (rewards.m_hasPlayerTakenManyTurnsToWinBattle)
        {
            BonusDisplay bonus = new BonusDisplay();
            bonus.m_localizedDisplayMessage = new LocalizationInfo(UtilityTextManager.UtilityType.Bonus_Long_Battle);
            bonusList.Add(bonus);
        }

        if (rewards.m_haveFoughtToughEnemy)
        {
            BonusDisplay bonus = new BonusDisplay();
            bonus.m_localizedDisplayMessage = new LocalizationInfo(UtilityTextManager.UtilityType.Bonus_Tough_Enemy);
            bonusList.Add(bonus);
        }

        // Only occupied slots count as heroes. Example: five destroyed enemies against three
        // heroes add an outnumbered bonus with the value 2.
        int heroCount = 0;
        for (int i=0;i<this.party.Count;i++)
        {
            if (party[i] != null)
            {
                heroCount++;
            }
        }
        if (m_enemies.Count > heroCount)
        {
            BonusDisplay bonus = new BonusDisplay();
            bonus.m_localizedDisplayMessage = new LocalizationInfo(UtilityTextManager.UtilityType.Bonus_OutNumbered,m_enemies.Count-heroCount);
            bonusList.Add(bonus);
        }

        if (!rewards.m_hasPlayerTakenDamageDuringBattle)
        {
            BonusDisplay bonus = new BonusDisplay();
            bonus.m_localizedDisplayMessage = new LocalizationInfo(UtilityTextManager.UtilityType.Bonus_No_Damage);
            bonusList.Add(bonus);
        }

        // Any fight with more than one destroyed enemy earns this bonus, so it can appear together
        // with the outnumbered bonus.
        if (m_enemies.Count > 1)
        {
            BonusDisplay bonus = new BonusDisplay();
            bonus.m_localizedDisplayMessage = new LocalizationInfo(UtilityTextManager.UtilityType.Bonus_Multiple_Enemy,m_enemies.Count);
            bonusList.Add(bonus);
        }

        if (!rewards.m_hasAnyPlayerDied)
        {
            BonusDisplay bonus = new BonusDisplay();
            bonus.m_localizedDisplayMessage = new LocalizationInfo(UtilityTextManager.UtilityType.Bonus_No_Death);
            bonusList.Add(bonus);
        }

        if (bonusList.Count > 0)
        {
            // Reveal times are spaced evenly from zero. Four bonuses give dt = 1.25 and times 0,
            // 1.25, 2.5 and 3.75, all below MENU_DISPLAY_TIME.
            float dt = MENU_DISPLAY_TIME / bonusList.Count;
            for (int i = 0; i < bonusList.Count; i++)
            {
                bonusList[i].displayTime = i*dt;
            }

            data[GUIStrings.LabelBonus] = new ViewData(ViewData.Action.SetActive, true);

        }

        // The XP and money totals are shown as final figures and are not counted up.
        data[GUIStrings.XPEarned] =  "+"+rewards.m_XP.ToString();
        data[GUIStrings.DalerEarned] =  "+"+rewards.money.ToString();
    }

    /// <summary>
    /// A bonus shows once the timer is strictly past its displayTime, so even the bonus at time 0
    /// first appears after one tick. Nothing is written unless some character earned XP. When no
    /// bonus is revealed yet, only the empty text is written and BonusCount is left alone.
    /// </summary>
    void UpdateBattleTemplate(ref Hashtable data)
    {
        LocalizationInfo text = new LocalizationInfo();
        int found = 0;
        for (int i=0;i<bonusList.Count;i++)
        {
            if (m_victoryMenuTimer>bonusList[i].displayTime)
            {
                text.AddLine(bonusList[i].m_localizedDisplayMessage);
                found +=1;
            }
        }
        if (m_canDisplayBonuses)
        {
            if (found >0)
            {
                data[GUIStrings.BonusCount] = "x" + found;
            }
            data[GUIStrings.EnemiesDefeated] = text;
        }
    }

    void UpdateTournamentTemplate(ref Hashtable data)
    {
        data[GUIStrings.XPEarned] =  "+"+rewards.m_XP.ToString();
        data[GUIStrings.DalerEarned] =  "+"+rewards.money.ToString();
        data[GUIStrings.BattlesWon] =   TournamentManager.Instance.TotalVictories.ToString();

        TournamentManager.Ranking currentRank = TournamentManager.Instance.GetCurrentRanking();
        data[GUIStrings.Rank] =  FoMViews.GetRankLocalization(currentRank);
    }

    void UpdateCharactersTemplate(ref Hashtable data, bool includeFriendship = false)
    {
        for (int i = 1; i <= 4; ++i)
        {
            // Panels are keyed by the hash code of "P1Panel" to "P4Panel". playerNum is 1-based,
            // so slot 2 maps to "P3Panel". An empty slot stores null.
            data[("P" + i + "Panel").GetHashCode()] = VictoryCharacterView(i,includeFriendship);
        }
    }

    void UpdateLootTemplate(ref Hashtable data)
    {
        List<Hashtable> list = new List<Hashtable>();

        foreach (GameItem item in rewards.items)
        {
            list.Add(FoMViews.ItemInfoView(item, false));
        }

        // With no items, the item panel is hidden instead of showing an empty list.
        if (list.Count > 0)
        {
            data[GUIStrings.ItemsList] = list;
        }
        else
        {
            data[GUIStrings.ItemPanel] = new ViewData(ViewData.Action.SetActive, false);
        }
    }

    /// <summary>
    /// Maps slots 0 and 1 to friendship 0 and slots 2 and 3 to friendship 1. Any other index logs
    /// an error and returns -1.
    /// </summary>
    int CharacterIndexToFriendshipIndex(int i)
    {
        if (i == 0 || i == 1)
        {
            return 0;
        }
        else if (i == 2 || i == 3)
        {
            return 1;    
        }
        
        Debug.LogError("Bad character index: "+i);
        return -1;
    }


    /// <summary>
    /// Advances one slot's counter by xpPerSecond times the frame time and reports whether that
    /// slot should keep ticking. It returns false for an empty slot, for a character at max level,
    /// or once the counter has reached finalXP, where it is clamped. The frame that passes finalXP
    /// still returns true, so the clamp happens on the next frame.
    /// </summary>
    bool TickCharacter(int i)
    {
        GameCharacter character = party[i];

        if (character == null || character.GetLevel() >= character.character.GetMaxLevel())
        {
            return false;
        }

        CharacterLevelUpData data = rewards.characterRewards[i];
        bool isTicking = false;
        float xpStep = xpPerSecond * Time.deltaTime;

        if(xpCounter[i] < finalXP[i])
        {
            int prevXP = (int)xpCounter[i];
            xpCounter[i] += xpStep;
                // A tick is flagged when the counter rises at least one above its truncated
                // previous value. Example: 10.9 plus 0.2 gives 11.1, which is 1.1 above 10, so it
                // ticks. 10.2 plus 0.5 gives 10.7, which is not enough.
                if((xpCounter[i] - prevXP) >= 1)
                {
                    m_doTick = true;
                }
        
            int startLevel = data.previousLevel;

            if (startLevel < character.character.GetMaxLevel())
            {
                // The level comes from the counter, so a level-up fires partway through the
                // count-up. levelUp keeps it from firing again.
                int xpLevel = character.character.LevelForXP((int)xpCounter[i]);

                if (!levelUp[i] && xpLevel > startLevel)
                {
                    OnLevelUp(i);
                }

                isTicking = true;
            }
            else
            {
                isTicking = false;
            }
        }
        else
        {
            xpCounter[i]   = finalXP[i];
        }


        // The perk counter uses the same rate, rounded to whole steps, and clamps at finalPerk.
        int perkStep = Mathf.RoundToInt(xpPerSecond * Time.deltaTime);

        if (perkCounter[i] < finalPerk[i])
        {
            perkCounter[i] += perkStep;
        }
        else
        {
            perkCounter[i] = finalPerk[i];
        }

        return isTicking;
    }

    /// <summary>
    /// Each frame, clears m_doTick, advances the bonus timer and ticks all four slots; the loop
    /// never stops early, so every counter moves together. Returns true while any slot is still
    /// ticking.
    /// </summary>
    bool TickUpNumbers()
    {
        m_doTick = false;
        bool isTicking = false;

        m_victoryMenuTimer += Time.deltaTime;

        for (int i = 0; i < 4; i++)
        {
            if (TickCharacter(i))
            {
                isTicking = true;
            }
        }

        return isTicking;
    }

    /// <summary>
    /// The flag prevents a second sound and turns on the slot's LevelUp marker in
    /// VictoryCharacterView.
    /// </summary>
    void OnLevelUp(int i)
    {
        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Battle_LevelUp);
        levelUp[i] = true;
    }

    /// <summary>
    /// Sets m_canDisplayBonuses when any character reward has a positive total. It never clears the
    /// flag.
    /// </summary>
    void ShouldDisplayBonuses()
    {
        if (rewards != null && rewards.characterRewards != null)
        {
            for (int i = 0; i < rewards.characterRewards.Count; i++)
            {
                if (rewards.characterRewards[i] != null)
                {
                    int total = rewards.characterRewards[i].GetTotalXP();

                    if (!m_canDisplayBonuses && total > 0)
                    {
                        m_canDisplayBonuses = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one character panel from the current counter value, so the level, the XP to the next
    /// level and both bars move during the count-up. Returns null for an empty or out-of-range
    /// slot.
    /// </summary>
    Hashtable VictoryCharacterView(int playerNum, bool includeFriendshipTP = false)
    {
        int partyPosition = playerNum - 1;
        if (partyPosition >= this.party.Count || party[partyPosition] == null)
        {
            return null;
        }
        GameCharacter character = party[partyPosition];
        CharacterLevelUpData data = rewards.characterRewards[partyPosition];
        int totalXP = (int)xpCounter[partyPosition];

        int level = character.character.LevelForXP(totalXP);
        int xpNext = character.character.XPForLevel(level + 1);
        int subXP = Mathf.Clamp(xpNext - totalXP, 0, int.MaxValue);
        int rewardTP = 0;
        // TP shown is the number of levels gained since before the battle. In the final view only,
        // TP from the character's friendship reward is added.
        int TPleveled = level - data.previousLevel;
        if (includeFriendshipTP && character.HasFriend())
        {
            FriendshipLevelUpData friendshipReward = rewards.GetFriendshipRewards(character.GetFriendship().friendship);
            if (friendshipReward!=null)
            {
                rewardTP += friendshipReward.m_tpGained;
            }
        }
        int TPCount = TPleveled + rewardTP;
        LocalizationInfo TPLabelText = new LocalizationInfo();
        if (TPCount > 0)
        {
            TPLabelText = new LocalizationInfo(TPCount);
        }

        int baseXP = 0;
        int bonusXP = 0;

        int xpAdded = totalXP - rewards.characterRewards[partyPosition].previousXP;

        string baseXPText = string.Empty;
        string bonusXPText = string.Empty;
        bool showBonusXPText = false;

        // Example with previousXP 1000, rewardXP 200, bonusXP 50 and GetTotalXP() of 250: at
        // counter 1230, xpAdded is 230, so the earned text reads +230. Because 230 is above
        // rewardXP, the bonus text reads +30 and the bonus label is shown.
        baseXP = Mathf.Clamp(xpAdded, 0, rewards.characterRewards[partyPosition].GetTotalXP());

        baseXPText = "+" + baseXP;
        float displayBaseXPBar = 0;

        // While the counter is within the base reward, the base bar follows it. Past that point
        // the base bar stays at the progress for previousXP plus rewardXP, or at 0 after a
        // level-up, and only the bonus bar keeps moving.
        if (xpAdded <= (rewards.characterRewards[partyPosition].rewardXP))
        {
            displayBaseXPBar = character.character.GetLevelProgress(totalXP);
        }
        else
        {
            if (!levelUp[partyPosition])
            {
                displayBaseXPBar = character.character.GetLevelProgress(rewards.characterRewards[partyPosition].previousXP + rewards.characterRewards[partyPosition].rewardXP);
            }

            bonusXP = Mathf.Clamp(xpAdded - rewards.characterRewards[partyPosition].rewardXP, 0, rewards.characterRewards[partyPosition].bonusXP);
            bonusXPText = "+" + bonusXP;
            showBonusXPText = true;
        }

        float bonusXPBar = character.character.GetLevelProgress(totalXP);

        Hashtable hash = new Hashtable
        {
            { GUIStrings.Name, character.character.Visual.GetLocalizationSelectionName()},
            { GUIStrings.Icon, character.PartyMenuIcon},
            { GUIStrings.LevelUp, new ViewData(ViewData.Action.SetActive, levelUp[partyPosition])},
            { GUIStrings.Level,level.ToString()},
            { GUIStrings.XPBar,displayBaseXPBar},
            { GUIStrings.BonusXPBar,bonusXPBar},
            { GUIStrings.NextXP,subXP.ToString()},
            { GUIStrings.EarnedXP, baseXPText},
            { GUIStrings.BonusXP,bonusXPText},
            { GUIStrings.BonusXPLabel, new ViewData(ViewData.Action.SetActive, showBonusXPText)},
            { GUIStrings.TP, new ViewData(ViewData.Action.SetActive,TPCount>0, TPLabelText)}
        };
        
        return hash;
    }

    /// <summary>
    /// Returns null when that pair has no friendship. Otherwise it returns the level stored in
    /// friendshipLevels and whether the bond-up marker shows.
    /// </summary>
    Hashtable VictoryFriendshipView(int friendshipPartyPosition)
    {
        GameFriendship friendship = friendships[friendshipPartyPosition];
        if (friendship == null)
        {
            return null;
        }

        Hashtable hash = new Hashtable
        {
            { GUIStrings.FriendshipLevelBar,friendshipLevels[friendshipPartyPosition]},
            { GUIStrings.BondUp, new ViewData(ViewData.Action.SetActive, fpLevelUp[friendshipPartyPosition])}
        };
        
        return hash;
    }

    /// <summary>
    /// A press during the count-up only finishes it. The next press closes the tournament menu or
    /// starts ending the battle, and m_isFinished makes any later press do nothing.
    /// </summary>
    void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        if (this.m_isFinished)
        {
            return;
        }

        if (this.m_stillTicking)
        {
            FinishCounters();
            return;
        }

        if (this.m_isTournamentVictory)
        {
            this.m_isFinished = true;
            GameManager.GUIManager.CloseMenu(MenuID.TournamentVictory);
        }
        else
        {
            this.m_isFinished = true;
            StartCoroutine(DoEndBattle());
        }
    }

    /// <summary>
    /// Waits 0.01 seconds of game time, so Victory runs in a later frame rather than inside the
    /// button handler.
    /// </summary>
    private IEnumerator DoEndBattle()
    {
        yield return new WaitForSeconds(0.01f);
        BattleManager.Instance.Victory(0.5f);
    }
}
