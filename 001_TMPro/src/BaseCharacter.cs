/*
 * Holds the data for a character and the rules for the rewards it gives when defeated.
 * BaseCharacter keeps fields set in the inspector and looks up its progression table, visual actor
 * and traits by ID through DatabaseLoader on every read, so none of them is cached. The trait
 * queries walk characterTraits in list order and resolve each ID to an asset as they go. LoadChild
 * and UnLoadChild run as mirror images: the base class first, then the start stances, the dissolve
 * settings and the sub-part characters. CharacterRewards turns fixed XP, FP and currency settings
 * into per-battle amounts scaled by level and by party sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// The BaseCharacter is a stat container for all characters.  It contains the common stats that will 
/// be shared by all characters in the game.  
/// </summary>
public class BaseCharacter : BaseIconAsset
{
    /// <summary>
    /// GameCharacter.PartyMenuIcon falls back to this sprite only when the visual actor gives no
    /// party icon override.
    /// </summary>
    public Sprite m_partyMenuIcon;
    public Sprite m_characterUtilitySwitchIcon;

    /// <summary>
    /// ID of the DatabaseCharacter that Visual looks up; that asset also supplies localization and
    /// the IsLarge flag.
    /// </summary>
    public int visualActor;

    /// <summary>
    /// When false, GameCharacter.InitialControl reports BattleSide.Enemy whatever initial
    /// controller is stored.
    /// </summary>
    public bool m_playerControllable;

    /// <summary>
    /// IDs of CharacterTrait assets. The asset-based queries below resolve them in list order and
    /// skip IDs that resolve to nothing; HasTrait, HasAnyTrait and HasAllTraits compare the IDs
    /// without loading assets.
    /// </summary>
    public List<int> characterTraits = new List<int>();

    /// <summary>
    /// Serialized audio event IDs for each hit reaction, action kind and victory; the open flag is
    /// left out of serialization.
    /// </summary>
    [System.Serializable]
    public class CharacterAudioEvents
    {
        [NonSerialized]
        public bool open = false;
        public int hitReaction_Negative;
        public int hitReaction_Negative_Critical;
        public int hitReaction_Fall;

        public int hitReaction_Positive;
        public int hitReaction_Positive_Critical;
        public int hitReaction_StandUp;

        public int action_Magic;
        public int action_Ranged;
        public int action_Melee;

        public int victory;
    }

    /// <summary>
    /// Serialized list of status IDs that a character cannot receive.
    /// </summary>
    [System.Serializable]
    public class StatusImmunities
    {
        [NonSerialized]
        public bool open = false;
        [SerializeField]
        public List<int> immunities = new List<int>();

        /// <summary>
        /// Compares each stored ID with the status ID through FoMGUID.IsID and stops at the first
        /// match; an empty list gives false.
        /// </summary>
        public bool IsImmune(ActiveStatus status)
        {
            for (int i = 0; i < immunities.Count; i++)
            {
                if (FoMGUID.IsID(immunities[i], status.ID))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// GameCharacter's constructor uses this when it is given level 0.
    /// </summary>
    public int startLevel = 1;
    /// <summary>
    /// Source of the runtime stance list, of the stance weights and of the special stance index
    /// read by GameStances; loaded and unloaded along with the character.
    /// </summary>
    public CharacterStanceSettings startStances = new CharacterStanceSettings();

    /// <summary>
    /// Returned unchanged by CanBeController.
    /// </summary>
    public bool m_canPlayerControl = true;
    public bool m_canFleeFrom = true;

    public const int maxLevel = 99;
    /// <summary>
    /// Selects a CharacterStats asset. StatProgression re-reads that asset on every access, so
    /// every XP and level helper below needs it to exist.
    /// </summary>
    public int m_statProgressionID;
    public StatProgressionSystem.CharacterStatProgression StatProgression
    {
        get { 
            return DatabaseLoader.CharacterStats.GetAsset(m_statProgressionID).m_statProgression;
        }
    }

    /// <summary>
    /// Looked up on every access; IsLarge, GetLocalization and GameCharacter.DisplayName all go
    /// through it.
    /// </summary>
    public DatabaseCharacter Visual
    {
        get { return DatabaseLoader.VisualCharacters.GetAsset(visualActor); }
    }

    public ArenaConnection m_arenaOverride;

    public bool IsLarge
    {
        get { return Visual.m_large; }
    }

    public int m_battleMusic;
    
    /// <summary>
    /// Reads the Experience threshold for a level from the progression table; the out value is
    /// returned whatever bool GetStat reports.
    /// </summary>
    public int XPForLevel(int level)
    {
        int xp;
        StatProgression.GetStat(Stats.Static.Experience, level, out xp);
        return xp;
    }

    /// <summary>
    /// Reverse lookup: finds the level that an XP total reaches in the Experience column.
    /// </summary>
    public int LevelForXP(int xp)
    {
        int level;
        StatProgression.GetLevel(Stats.Static.Experience, xp, out level);
        return level;
    }

    /// <summary>
    /// Finds the level for xp, then the thresholds of that level and of the next, and passes all
    /// three to FoMUtility.GetProgress. For example, with thresholds 100 at level 3 and 200 at
    /// level 4, xp 150 resolves to level 3 with bounds 100 and 200.
    /// </summary>
    public float GetLevelProgress(int xp)
    {
        int currentLevel = LevelForXP(xp);
        int currentLevelXP = XPForLevel(currentLevel);
        int nextLevelXP = XPForLevel(currentLevel + 1);



        return FoMUtility.GetProgress(currentLevelXP, nextLevelXP, xp);
    }

    public int GetMaxLevel()
    {
        return StatProgression.GetMaxLevel(Stats.Static.Experience);
    }

    /// <summary>
    /// GameStats.AddXP uses this value as the hard cap on stored experience.
    /// </summary>
    public int GetMaxXP()
    {
        return StatProgression.GetMaxValue(Stats.Static.Experience);
    }


    /// <summary>
    /// GameCharacter.ApplyResult reads this: when death is applied and it is false, the result and
    /// the battle actor are marked destroyed.
    /// </summary>
    public bool leaveCorpse;
    public DissolveSettings m_dissolveSettings;
    public CharacterRewards m_rewards;
    public bool m_destroyCorpse = true;

    [System.Serializable]
    public class DeathSettings
    {
        public bool leaveCorpse;
        public bool m_overrideDissolveSettings;
        public DissolveSettings m_dissolveSettings;
        public bool m_battleComplete;
        public bool m_continueActionsAfterDeath;
        public bool m_destroyCorpse = true;
    }
    
    public DeathSettings m_deathSettings = new DeathSettings();

    #region item drops

    public LootDropData itemDrops = new LootDropData();

    #endregion



    #region inventory data

    public CharacterInventoryData inventoryData = new CharacterInventoryData();

    #endregion

    #region ai

    [SerializeField]
    public AISettings aiSettings = new AISettings();

    #endregion

    #region Party Buffer

    public StatModSystem.StatModificationProgression m_friendStatModificationProgress = new StatModSystem.StatModificationProgression();

    #endregion


    /// <summary>
    /// True only for a non-null weapon that either has an empty required-character ID or requires
    /// exactly this asset's ID.
    /// </summary>
    public bool CanEquip(BaseWeapon weapon)
    {
        return weapon != null && (FoMGUID.IsEmpty(weapon.characterRequiredID) || weapon.characterRequiredID == ID);
    }



    /// <summary>
    /// Appends to the caller's list and never clears it; GameCharacter.GetStatMods clears its
    /// shared list before calling. Traits that fail to resolve, or that do not touch the stat, add
    /// nothing.
    /// </summary>
    public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods)
    {
        for (int i = 0; i < characterTraits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(characterTraits[i]);
            if (trait && trait.statModification.ContainsKey(stat))
            {
                statmods.Add(trait.statModification.GetStatMod(stat));
            }
        }
    }

    /// <summary>
    /// True as soon as any resolved trait reports immunity; false for an empty trait list.
    /// </summary>
    public bool IsImmune(ActiveStatus status)
    {
        for (int i = 0; i < characterTraits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(characterTraits[i]);
            if (trait && trait.IsImmune(status))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passes currentRestriction through every resolved trait in list order, so each trait receives
    /// the previous trait's result and may replace it; with no traits the input comes back
    /// unchanged.
    /// </summary>
    public TargetRestrictions.TargetRestriction.Restriction GetTargetRestriction(TargetRestrictions.TargetRestriction.Restriction currentRestriction, BaseAbility.AbilityType actionType)
    {
        for (int i = 0; i < characterTraits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(characterTraits[i]);
            if (trait)
            {
                currentRestriction = trait.targetResitrictions.GetTargetRestriction(actionType, currentRestriction);
            }
        }
        return currentRestriction;
    }

    public bool HasTrait(int traitID)
    {
        for (int i = 0; i < characterTraits.Count; i++)
        {
            if (FoMGUID.IsID(characterTraits[i], traitID))
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Nested scan that stops at the first shared ID; false when either list is empty.
    /// </summary>
    public bool HasAnyTrait(List<int> checkList)
    {
        for (int i = 0; i < characterTraits.Count; i++)
        {
            for (int j = 0; j < checkList.Count; j++)
            {
                if (FoMGUID.IsID(characterTraits[i], checkList[j]))
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// For each required ID, scans the trait list and breaks on a match; reaching the last trait
    /// without a match returns false. An empty checkList returns true, while any requirement
    /// returns false for a character with no traits. Example: traits [A, B], check [B, C]: B
    /// matches at j = 1, C misses through j = 1, so the method returns false.
    /// </summary>
    public bool HasAllTraits(List<int> checkList)
    {
        for (int i = 0; i < checkList.Count; i++)
        {
            if (characterTraits.Count > 0)
            {
                for (int j = 0; j < characterTraits.Count; j++)
                {
                    if (FoMGUID.IsID(characterTraits[j], checkList[i]))
                    {
                        break;
                    }
                    else if (j == characterTraits.Count - 1) // We checked our trait list, but did not find a match.
                    {

                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// A trait with a non-empty sourceStatusRequirement refuses hits from any source whose statuses
    /// lack that status. Traits with an empty requirement, or that do not resolve, impose nothing,
    /// so a character with no traits can always be hit.
    /// </summary>
    public bool CanBeHitBy(GameCharacter sourceCharacter)
    {
        for (int i = 0; i < characterTraits.Count; i++)
        {
            CharacterTrait trait = DatabaseLoader.CharacterTraits.GetAsset(characterTraits[i]);
            if (trait != null && !FoMGUID.IsEmpty(trait.sourceStatusRequirement) && !sourceCharacter.statuses.Contains(trait.sourceStatusRequirement))
                return false;
        }

        return true;
    }
    
    public bool CanBeController()
    {
        return m_canPlayerControl; 
    }



    /// <summary>
    /// m_useRuneGrid gates the origin-rune visual override and UnlockAllAbilities in GameCharacter.
    /// </summary>
    public DatabaseRuneGrid m_runeGrid = new DatabaseRuneGrid();
    public bool m_useRuneGrid = false;

    /// <summary>
    /// Sub-part IDs are resolved through PlayerCharacters and loaded and unloaded together with
    /// this character.
    /// </summary>
    public CharacterPart m_partsInfo = new CharacterPart();



    /// <summary>
    /// Delegates to the visual actor; when that asset is missing, a fixed placeholder message is
    /// returned instead of localized text.
    /// </summary>
    public override string GetLocalization(UtilityLocalizationData.BaseLocalization.Info infoType)
    {
        DatabaseCharacter character = Visual;
        if (character)
        {
            return character.GetLocalization(infoType);
        }
        return "Localization: Visual Actor Missing";
    }

    /// <summary>
    /// Loads the base class first, then every start stance entry that has a non-null Stance, the
    /// dissolve settings and each sub-part character that resolves.
    /// </summary>
    protected override void LoadChild()
    {
        base.LoadChild();

        for (int i = 0; i < startStances.stances.Count; i++)
        {
            if (startStances.stances[i] != null && startStances.stances[i].Stance != null)
            {
                startStances.stances[i].Stance.Load();
            }
        }

        m_dissolveSettings.Load();

        for (int i = 0; i < m_partsInfo.m_subParts.Count; i++)
        {
            BaseCharacter character = DatabaseLoader.PlayerCharacters.GetAsset(m_partsInfo.m_subParts[i]);
            if (character)
                character.Load();
        }
    }

    /// <summary>
    /// Mirror of LoadChild; it releases the same stances, settings and sub-parts after the base
    /// unload.
    /// </summary>
    protected override void UnLoadChild()
    {
        base.UnLoadChild();

        for (int i = 0; i < startStances.stances.Count; i++)
        {
            if (startStances.stances[i] != null && startStances.stances[i].Stance != null)
            {
                startStances.stances[i].Stance.UnLoad();
            }
        }

        m_dissolveSettings.UnLoad();

        for (int i = 0; i < m_partsInfo.m_subParts.Count; i++)
        {
            BaseCharacter character = DatabaseLoader.PlayerCharacters.GetAsset(m_partsInfo.m_subParts[i]);
            if (character)
                character.UnLoad();
        }
    }

    /// <summary>
    /// Rune IDs that GameCharacter.ForceTalents adds to the inventory whenever the player holds
    /// none of them.
    /// </summary>
    public List<int> m_forceTalents = new List<int>();
}

/// <summary>
/// Reward settings for defeating a character, with helpers that scale them into the XP, FP and
/// money handed out after a battle.
/// </summary>
[System.Serializable]
public class CharacterRewards
{
    public MinMaxRange m_currencyRange = new MinMaxRange(100, 100);
    public int m_xp;
    public int m_fp;
    /// <summary>
    /// Multiplies the per-level share of XP and FP by the enemy's level.
    /// </summary>
    public float m_levelScalar = 1f;
    public int m_money;
    /// <summary>
    /// When set, GetXP skips the weighting by enemy and player counts and keeps only the level
    /// scaling.
    /// </summary>
    public bool m_onlyAddXP;

    /// <summary>
    /// Level gap at which XP drops to zero; each level the enemy is below the player removes one
    /// fifth.
    /// </summary>
    const int LevelDiffernce = 5;

    /// <summary>
    /// Extra XP fraction for each enemy beyond the number of players.
    /// </summary>
    const float m_bonusXpMult = 0.125f;

    public CharacterRewards()
    {

    }

    public CharacterRewards(int xp, int fp, int money)
    {
        m_xp = xp;
        m_fp = fp;
        m_money = money;
    }

    /// <summary>
    /// Returns 1 when the enemy is at or above the player's level. Otherwise the result falls by
    /// 1/5 per level of gap and is clamped at 0; levelDiff is a float, so the division is not
    /// integer division. Player 12 against enemy 10 gives 1 - 2/5 = 0.6; a gap of 5 or more gives
    /// 0.
    /// </summary>
    float ComputeLevelMultiplier(int playerLevel, int enemyLevel)
    {
        if (enemyLevel >= playerLevel)
        {
            //player is less than or equal to our level
            return 1;
        }

        float levelDiff = playerLevel - enemyLevel;
        float m = 1 - (levelDiff / LevelDiffernce);

        if (m < 0f)
        {
            return 0f;
        }

        return m;
    }

    /// <summary>
    /// Returns 0 unless both counts are positive. The base XP is m_xp plus m_xp × m_levelScalar ×
    /// enemyLevel. The count weighting follows, then the level multiplier, and the total is rounded
    /// up. Example: m_xp 10, scalar 1, enemy level 4, 3 enemies, 2 players, player level 4: 10 + 40
    /// = 50, × 1.125 = 56.25, × 1, giving 57.
    /// </summary>
    public int GetXP(int enemyLevel, int playerLevel, int numEnemies, int numPlayers)
    {
        if (numPlayers > 0 && numEnemies > 0)
        {
            float xp = m_xp + (m_xp * m_levelScalar * enemyLevel);

            float EnemyWeight = 1;

            if (numEnemies > numPlayers)
            {
                EnemyWeight = 1 + ((numEnemies - numPlayers) * m_bonusXpMult);
            }
            else
            {
                // Equal counts give a weight of 1, and fewer enemies than players reduce it; for
                // example, 1 enemy against 4 players gives 0.25.
                EnemyWeight = (float)numEnemies / (float)numPlayers;
            }

            if (!m_onlyAddXP)
            {
                xp *= EnemyWeight;
            }

            xp *= ComputeLevelMultiplier(playerLevel, enemyLevel);

            return Mathf.CeilToInt(xp);
        }
        return 0;
    }
    
    /// <summary>
    /// Only the level-scaled part is rounded up. m_fp 10, scalar 0.5, level 3: 10 + ceil(15) = 25.
    /// </summary>
    public int GetFP(int level)
    {
        return m_fp + Mathf.CeilToInt(m_fp * m_levelScalar * level);
    }
    
    public int GetMoney(int level)
    {
        int money = m_currencyRange.RandomIntValue;

        return money;
    }
}
