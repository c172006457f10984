/*
 * Builds display text from localization entries and spawns it as pop-up text. Lines fetched
 * through GameManager.Localization can have their $ inserts filled from caller arguments. The
 * inserts table maps each lowercase insert to a handler that picks fitting arguments by type and
 * renders them. Button sprite tags can also be swapped for the glyph text of the current input
 * mode. PreInit creates the sprite asset parent, and SetPlatformStyle does nothing until it
 * exists. The helpers at the end wrap messages in LocalizationInfo objects or hand them to the
 * pop-up text manager.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using TMPro;

public class UtilityTextManager : BaseGameManager
{


    /// <summary>
    /// Created in PreInit only when the global GUI settings provide a prefab. Otherwise it stays
    /// null and platform styling is skipped.
    /// </summary>
    private TMPro.SpriteAssetParent m_mainSpriteAssetParent;
    public TMPro.SpriteAssetParent MainSpriteAssetParent { get => m_mainSpriteAssetParent; }

    [SerializeField]
    private BattleDamageNumbersManager m_popTextManager;
    public BattleDamageNumbersManager PopUpText { get => m_popTextManager; }

    /// <summary>
    /// Handler for one $ insert: IsValidFor decides which arguments may fill it, and GetTextFor
    /// turns such an argument into text. ParseLineObject only calls GetTextFor on non-null
    /// arguments that passed IsValidFor, so the casts in the subclasses hold.
    /// </summary>
    private abstract class InfoType
    {
        public abstract bool IsValidFor(object obj);
        public abstract string GetTextFor(object obj);
    }

    private class InfoTypeStat : InfoType
    {
        public UtilityLocalizationData.BaseLocalization.Info info;

        public InfoTypeStat(UtilityLocalizationData.BaseLocalization.Info info)
        {
            this.info = info;
        }

        public override bool IsValidFor(object obj)
        {
            return obj is Stats.StatRef;
        }

        public override string GetTextFor(object obj)
        {
            // Resolves the referenced stat through the localization manager under the Stats
            // utility type, with info choosing which form of the text is returned.
            return GameManager.Localization.GetLocalizationInfo(((Stats.StatRef)obj).stat, LocalizationManager.UtilityType.Stats, info);
        }
    }

    private class InfoTypeGeneric : InfoType
    {
        public Type type;
        public UtilityLocalizationData.BaseLocalization.Info info;
        public LocalizationManager.UtilityType utility;

        public InfoTypeGeneric(Type type, UtilityLocalizationData.BaseLocalization.Info info, LocalizationManager.UtilityType utility = LocalizationManager.UtilityType.Non)
        {
            this.type = type;
            this.info = info;
            this.utility = utility;
        }

        public override bool IsValidFor(object obj)
        {
            // The exact type or a subclass counts. An int argument fits the quantity insert but a
            // long does not, because neither struct derives from the other. Callers skip nulls,
            // because GetType would throw on them.
            return obj.GetType() == type || obj.GetType().IsSubclassOf(type);
        }

        public override string GetTextFor(object obj)
        {
            // The text is the argument's ToString, so the int 3 becomes "3".
            return obj.ToString();
        }
    }

    /// <summary>
    /// Matches T or any subclass of it. The $assetname entry is built on BaseAsset, so it accepts
    /// any asset argument, and assets of every kind count together when the nth one is picked.
    /// </summary>
    private class InfoTypeAsset<T> : InfoType where T : BaseAsset
    {
        public UtilityLocalizationData.BaseLocalization.Info info;

        public InfoTypeAsset(UtilityLocalizationData.BaseLocalization.Info info)
        {
            this.info = info;
        }

        public override bool IsValidFor(object obj)
        {
            return obj.GetType() == typeof(T) || obj.GetType().IsSubclassOf(typeof(T));
        }

        public override string GetTextFor(object obj)
        {
            // info selects which form of the asset's localized text comes back, such as the name
            // or its plural.
            return (obj as BaseAsset).GetLocalization(info);
        }
    }

    private class InfoTypeLocalization : InfoType
    {
        public InfoTypeLocalization()
        {

        }

        public override bool IsValidFor(object obj)
        {
            return obj is LocalizationInfo;
        }

        public override string GetTextFor(object obj)
        {
            // Lets a LocalizationInfo built elsewhere, for example by GetText, be nested inside
            // another line through $loc.
            return  ((LocalizationInfo)obj).GetText();
        }
    }

    /// <summary>
    /// Insert names must be lowercase, because ParseLineObject lowercases every match before
    /// looking it up in inserts; a mixed-case key would never be found.
    /// </summary>
    private const string quantityInsert = "$quantity";
    private const string characterNameInsert = "$charactername";
    private const string characterNameFullInsert = "$characternamefull";
    private const string actorNameInsert = "$actorname";
    private const string actorNameFullInsert = "$actornamefull";
    private const string npcNameInsert = "$npcname";
    private const string npcNameFullInsert = "$npcnamefull";
    private const string itemNameInsert = "$itemname";
    private const string itemNamePluralInsert = "$itemnameplural";
    private const string statusNameInsert = "$statusname";
    private const string statusNamePastInsert = "$statusnamepast";
    private const string abilityNameInsert = "$abilityname";
    private const string statNameInsert = "$stat";
    private const string statNameFullInsert = "$statfull";
    private const string statNameFullPluralInsert = "$statfullplural";
    private const string assetNameInsert = "$assetname";
    private const string userNameInsert = "$username";
    private const string locInsert = "$loc";

    /// <summary>
    /// Maps each insert to its handler. Several inserts share a handler type and differ only in the
    /// text form they request; for example, $itemname and $itemnameplural both take a BaseItem
    /// argument.
    /// </summary>
    private static readonly Dictionary<string, InfoType> inserts = new Dictionary<string, InfoType>()
    {
        { quantityInsert, new InfoTypeGeneric(typeof(int), UtilityLocalizationData.BaseLocalization.Info.Non, LocalizationManager.UtilityType.Non) },
        { userNameInsert, new InfoTypeGeneric(typeof(string), UtilityLocalizationData.BaseLocalization.Info.Non, LocalizationManager.UtilityType.Non) },
        { characterNameInsert, new InfoTypeAsset<BaseCharacter>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { characterNameFullInsert, new InfoTypeAsset<BaseCharacter>(UtilityLocalizationData.BaseLocalization.Info.Name_Long) },
        { actorNameInsert, new InfoTypeAsset<DatabaseActor>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { actorNameFullInsert, new InfoTypeAsset<DatabaseActor>(UtilityLocalizationData.BaseLocalization.Info.Name_Long) },
        { npcNameInsert, new InfoTypeAsset<DatabaseNPC>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { npcNameFullInsert, new InfoTypeAsset<DatabaseNPC>(UtilityLocalizationData.BaseLocalization.Info.Name_Long) },
        { itemNameInsert, new InfoTypeAsset<BaseItem>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { itemNamePluralInsert, new InfoTypeAsset<BaseItem>(UtilityLocalizationData.BaseLocalization.Info.Name_Plural) },
        { statusNameInsert, new InfoTypeAsset<BaseStatus>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { statusNamePastInsert, new InfoTypeAsset<BaseStatus>(UtilityLocalizationData.BaseLocalization.Info.Name_Past) },
        { abilityNameInsert, new InfoTypeAsset<BaseAbility>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { statNameInsert, new InfoTypeStat(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { statNameFullInsert, new InfoTypeStat(UtilityLocalizationData.BaseLocalization.Info.Name_Long) },
        { statNameFullPluralInsert, new InfoTypeStat(UtilityLocalizationData.BaseLocalization.Info.Name_Long_Plural) },
        { assetNameInsert, new InfoTypeAsset<BaseAsset>(UtilityLocalizationData.BaseLocalization.Info.Name) },
        { locInsert, new InfoTypeLocalization() }
    };

    /// <summary>
    /// Message identifiers. Only the numeric values matter, not the declaration order, and
    /// GetUtilityID returns them as ints; for example, Prompt_Yes gives 401.
    /// </summary>
    public enum UtilityType
    {
        // 0 - 99 : Messages
        Non = 0,

        // Item Text
        Item_Received = 1,           // $item recieved
        Item_Recieved_Plural = 2,    // $items recieved
        Items_Received = 40,         // $items received
        Item_Received_Simple = 41,   // $item received
        Item_Received_Multiple_Simple = 42, // $item x #

        // Currency Text
        Currency_Found = 48,

        // Harvest Message
        Plant_Mutated = 51,         // "Plant has mutated!"
        Plant_Upgraded = 52,        // "Plant has been improved!"

        XP_Recieved = 53,         // $"$x Experience Recieved"


        Item_Removed = 20,           // $item removed
        Item_Removed_Plural = 21,    // $items removed

        Item_PickedUp = 22,
        Item_PickedUp_Plural = 23,

        Stole_Item = 3,             // $actor stole a(n) $item
        Stole_Item_Plural = 4,      // $actor stole a(n) $items
        Stole_Currency = 5,         // $actor stole $gil
        Stole_Nothing = 6,          // $actor steal nothing

        No_Damage = 7,              // No damage dealt
        Death = 8,                  // $user dies      
        Miss = 9,                   // $user misses $enemy
        Critical = 19,              // "Critical"
        Glancing = 27,              // "Glancing"
        Recover = 26,               // "Recover"

        Immune = 30,                // "Immune"
        Damage = 31,                // "Damage"
        Healing = 32,               // "Healing"
        Status_Immune = 33,         // "Status Immune"
        Trait_Immune = 34,          // "Trait Immune"
        Element_Immune = 35,        // "Element Immune"
        Missed_Items = 43,          // "Missed Items"
        Missed_Currency = 44,       // "Missed Currency"
        Nothing_To_Steal = 46,      // "NothingToSteal"
        Success_Steal_Complete = 47,  // "SuccessfullySteal_Complete"

        Ready = 10,                 // $user is Ready
        Start_Game = 17,            // Start Game
        Options = 18,               // Options

        Use_Ability = 11,           // $user uses $ability
        Status_Applied = 12,        // $user is now affected by $status
        Stat_Restored = 13,         // $user recovers $stat
        Stat_Removed = 14,          // $user's $stat is drained
        Stat_Percentage_Restored = 54,         // $user recovers $stat
        Joined_Party = 15,          // $user joined
        Left_Party = 16,            // $user left

        Sneak_Attack = 24,          // "Sneak Attack"
        Ambushed = 25,              // "Ambushed"
        Player_fled = 26,           // "Party fled"
        Fair_Fight = 28,            // "Fair Fight"
        Enemy_fled = 29,            // "Enemy fled"


        // 100 - 199 : Battle Actions
        BattleMenu_Utility = 100,
        BattleMenu_Items = 101,
        BattleMenu_Special = 102,

        // 200 - 299: Battle Messages, 
        Ability_Charging = 200,        // $user is charging
        Ability_Charged = 201,         // $user is fully charged
        Character_Fled = 202,          // $user fled battle
        Character_FeignedDeath = 203,  // $user is feigning death
        Learned_Ability = 204,          // $user learnt $ability
        Learned_Nothing = 206,    // $user didn't learn anything
        Unlock_Tutorial = 205,

        // 300 - 399 : Battle Actions Menu

        BattleAction_Swap_Character = 300,
        BattleAction_Switch_Stance = 301,
        BattleAction_Flee_Party = 302,
        BattleAction_Feign_Death = 303,
        BattleAction_Wait = 304,
        BattleAction_Recharge = 305,
        BattleAction_Delay = 306,
        BattleAction_Exit_Special = 307,
        BattleAction_Enter_Special = 308,

        // 400 - 499 : Prompts
        Prompt_Confirm = 400,           // Confirm
        Prompt_Yes = 401,               // Yes
        Prompt_No = 402,                // No
        Prompt_Cancel = 403,            // Cancel
        Prompt_Exit = 404,              // Exit
        Prompt_LogIn = 405,              // Log In

        /// <summary>
        /// Members without a value count up from here, so SystemMessage_GamePaused is 501 and
        /// SystemMessage_ExitToTitle is 506. Inserting a member between them would renumber every
        /// one after it.
        /// </summary>
        SystemMessage_ControllerDisconnected = 500,
        SystemMessage_GamePaused,
        SystemMessage_UserSignedOut,
        SystemMessage_LoginRequired,
        SystemMessage_LoseProgress,
        SystemMessage_QuitGame,
        SystemMessage_ExitToTitle,

        Save_Overwrite = 601, // "Are you sure you want to overwrite your data?"
        Harvest_Uproot = 602, // "Uproot Plant"
        Settings_Corrupted = 603, // "Settings are corrupted, are you sure you want to reset?"
        Save_Corrupted = 604, // "Save is corrupted, are you sure you want to delete it?"

        Rune_Error_IsNextToActivatedNode = 701,
        Rune_Error_CanAfford = 702,
        Rune_Error_IsBroken = 703,
        Rune_Error_NonStackable = 704,

        Bonus_No_Damage = 801,
        Bonus_Multiple_Enemy = 802,
        Bonus_No_Death = 803,
        Bonus_Tough_Enemy = 804,
        Bonus_Long_Battle = 805,
        Bonus_OutNumbered = 806,

        // 900-1000 :  Character Boost
        Boost_FP = 901,
        Boost_XP = 902,
        Boost_Stealth = 903,
        Boost_Speed = 904,
    }

    /// <summary>
    /// Instantiates the configured sprite asset parent before applying the glyph atlas, because
    /// SetPlatformStyle has nothing to write to until the instance exists.
    /// </summary>
    public override void PreInit()
    {
        if (DatabaseLoader.GlobalSettings.gui.m_mainSpriteAssetParent)
        {
            m_mainSpriteAssetParent = GameObject.Instantiate(DatabaseLoader.GlobalSettings.gui.m_mainSpriteAssetParent);
        }

        UpdatePlatformStyle();
    }

    /// <summary>
    /// Asks the input manager for its current atlas on every call, so calling this again picks up a
    /// different atlas.
    /// </summary>
    public void UpdatePlatformStyle()
    {
        TMPro.TMP_SpriteAsset atlas = GameManager.InputManager.GetGlyphAtlas();
        SetPlatformStyle(atlas);
    }

    private void SetPlatformStyle(TMPro.TMP_SpriteAsset spriteAsset)
    {
        // Assigns only when the atlas differs, so repeated calls with the same atlas leave the
        // sprite asset untouched.
        if(m_mainSpriteAssetParent && m_mainSpriteAssetParent.SpriteAsset != spriteAsset)
        {
            m_mainSpriteAssetParent.SpriteAsset = spriteAsset;
        }
    }

    #region New Text Management
    /// <summary>
    /// Inserts are filled before sprite tags are converted, so a sprite tag that arrives inside
    /// inserted text is converted too.
    /// </summary>
    public string GetLocalization(LocalizationManager.UtilityType type, int id, UtilityLocalizationData.BaseLocalization.Info info, bool parseLine, bool parseInlineGraphics, params object[] args)
    {
        string text = GameManager.Localization.GetLocalizationInfo(id, type, info, false);

        if (parseLine)
        {
            text = ParseLine(text, args);
        }

        if (parseInlineGraphics)
        {
            text = ParseInlineGraphics(text);
        }

        return text;
    }

    /// <summary>
    /// Uses composite formatting instead of $ inserts: {0} and {1} take args by position.
    /// string.Format throws a FormatException when the text names an index past the end of args.
    /// </summary>
    public string GetLocalizationFormatted(LocalizationManager.UtilityType type, int id, UtilityLocalizationData.BaseLocalization.Info info, bool parseInlineGraphics, params object[] args)
    {
        string text = GameManager.Localization.GetLocalizationInfo(id, type, info, false);
        text = string.Format(text, args);

        if (parseInlineGraphics)
        {
            text = ParseInlineGraphics(text);
        }

        return text;
    }

    public string GetFormattedDialog(string text, params object[] args)
    {
        // A line given arguments fills its "$" inserts from them; one without keeps its text.
        if (args.Length > 0)
        {
            text = ParseLine(text, args);
        }
        return ParseInlineGraphics(text);
    }

    /// <summary>
    /// Returns an unresolved LocalizationInfo holding the type and arguments; the text comes from
    /// that object's own GetText when needed.
    /// </summary>
    public LocalizationInfo GetText(UtilityTextManager.UtilityType type, params object[] args)
    {
        for (int i = 0; i < args.Length; i++)
            if (args[i] != null)
            {
            }

        return new LocalizationInfo(type, args);
    }
    #endregion

    private string ParseInlineGraphics(string line)
    {
        // The lazy .*? stops at the first '>', so several tags on one line match separately. For
        // example, "<sprite=ButtonBattleConfirm>" gives Battle in group 2 and Confirm in group 3.
        MatchCollection matches = Regex.Matches(line, "(<sprite=Button(Menu|Battle|Overworld)(.*?)>)", RegexOptions.IgnoreCase);
        for (int i = 0; i < matches.Count; i++)
        {
            // 2 is 'Menu', 'Battle', or 'Overworld'
            // 3 is the sprite name
            // ie <sprite=ButtonMenuConfirm> to Xbox A Button
            InputManager.Mode mode = (InputManager.Mode)Enum.Parse(typeof(InputManager.Mode), matches[i].Groups[2].Value);
            InputManager.ButtonType buttonType = (InputManager.ButtonType)Enum.Parse(typeof(InputManager.ButtonType), matches[i].Groups[3].Value);
            string replacementText = GameManager.InputManager.GetTextForAction(buttonType, mode); //  text equals to "<sprite=[index]>"

            // Replace swaps every copy of this tag at once, so the later match of a repeated tag
            // finds nothing left to replace.
            line = line.Replace(matches[i].Value, replacementText);
        }

        return line;
    }

    private string ParseLine(string line, object[] args)
    {
        // Each insert is a $ followed by word characters, so "$itemnameplural" is taken whole
        // rather than as "$itemname" plus "plural".
        MatchCollection matches = Regex.Matches(line, @"(\$\w+)", RegexOptions.IgnoreCase);

        // With a single insert, the argument index stays at its default of 1.
        if (matches.Count == 1)
        {
            string match = matches[0].Value.ToLower(); // Only take the first instance
            string replacementText = ParseLineObject(match, args);

            // An empty result leaves the insert in the line. The not-found markers are non-empty,
            // so they do get written into the text.
            if (!String.IsNullOrEmpty(replacementText))
            {
                // Regex.Escape keeps the $ literal, since unescaped it would be an end-of-line
                // anchor. The pattern ignores case like the search did, and the count of 1
                // replaces only the first occurrence.
                Regex expression = new Regex(System.Text.RegularExpressions.Regex.Escape(match), RegexOptions.IgnoreCase);

                line = expression.Replace(line, replacementText, 1);
            }

        }
        else if (matches.Count > 1)
        {
            //First we get how many times each special char has been used
            Dictionary<string, int> chars = new Dictionary<string, int>();

            for (int i = 0; i < matches.Count; i++)
            {
                string match = matches[i].Value.ToLower();

                // The running count makes the nth occurrence of an insert take the nth argument
                // that fits it. In "$itemname and $itemname" with a sword and a shield, the first
                // gets the sword and the second the shield.
                if (!chars.ContainsKey(match))
                {
                    chars[match] = 1;
                }
                else
                {
                    chars[match]++;
                }
                string replacementText = ParseLineObject(match, args, chars[match]);

                if (!String.IsNullOrEmpty(replacementText))
                {
                    Regex expression = new Regex(System.Text.RegularExpressions.Regex.Escape(match), RegexOptions.IgnoreCase);
                    line = expression.Replace(line, replacementText, 1);
                }

            }
        }

        return line;
    }

    /// <summary>
    /// index is 1-based: the method returns the text of the index-th non-null argument that the
    /// insert's handler accepts. Example: for $quantity with args (an item, 5, 2) and index 2, the
    /// item is skipped, 5 counts as the first, and 2 is returned as "2".
    /// </summary>
    private string ParseLineObject(string insert, object[] args, int index = 1)
    {
        int count = 0;

        if (inserts.TryGetValue(insert.ToLower(), out InfoType info))
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != null)
                {
                    if (info.IsValidFor(args[i]))
                    {
                        count++;

                        if (count >= index)
                            return info.GetTextFor(args[i]);
                    }
                }
            }

            // Fewer fitting arguments than index, or none at all, yields the insert followed by a
            // marker, which ParseLine writes into the line.
            return insert + "(Loc NOT FOUND)"; // Can't find loc for insert
        }

        // Reached for any $ word that is not in inserts, including a literal $ word in the text.
        return insert + "(Key NOT FOUND)"; // Can't find associate key
    }

    public int GetUtilityID(UtilityType utilityType)
    {
        return (int)utilityType;
    }

    #region Helpers
    /// <summary>
    /// Any of the three recovery flags yields Stat_Restored with Stats.Main.Health as its argument;
    /// with none set, a default LocalizationInfo comes back.
    /// </summary>
    public LocalizationInfo GetHealthRestoredMessage(ActionRecoverHealth.RestoreInfo restoreInfo)
    {
        if (restoreInfo.recoverHealth || restoreInfo.recoverSP || restoreInfo.recoverStatusEffects)
        {
            return new LocalizationInfo(UtilityType.Stat_Restored, Stats.Main.Health);
        }
        else
        {
            return new LocalizationInfo();
        }
    }

    public void SpawnStatRestoredText(ActionRecoverHealth.RestoreInfo restoreInfo, Transform origin)
    {
        // The pop-up starts at the origin's current position and swirls, with no icon.
        LocalizationInfo restoreText = GameManager.TextWindowManager.GetStatRestoredText(restoreInfo);

        PopUpText.SpawnText(origin, origin.position, Color.white, BattleDamagePrompt.MovementType.Swirl, restoreText, null);
    }

    public void SpawnItemsReceivedText(List<GameItem> items, Transform origin)
    {
        // A null or empty list spawns nothing; otherwise each item gets its own swirl pop-up
        // carrying the item's icon.
        if (items != null && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                PopUpText.SpawnText(origin, origin.position, Color.white, BattleDamagePrompt.MovementType.Swirl, GameManager.TextWindowManager.GetItemText(items[i]), items[i].DatabaseItem.Icon);
            }
        }
    }

    public void SpawnItemsReceivedTextLinear(List<GameItem> items, Transform origin, Vector3 position, Color color)
    {
        if (items != null && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                PopUpText.SpawnText(origin, position, color, BattleDamagePrompt.MovementType.Linear, GameManager.TextWindowManager.GetItemText(items[i]), items[i].DatabaseItem.Icon);
            }
        }
    }

    /// <summary>
    /// White is the default colour for linear item pop-ups.
    /// </summary>
    public void SpawnItemsReceivedTextLinear(List<GameItem> items, Transform origin, Vector3 position)
    {
        SpawnItemsReceivedTextLinear(items, origin, position, Color.white);
    }

    public void ShowHarvestResultText(HarvestResult result, Transform origin, Vector3 position)
    {
        // Both results can appear together, before the plain harvest items.
        if (result.m_mutated)
        {
            PopUpText.SpawnText(origin, position, Color.white, BattleDamagePrompt.MovementType.Linear, GameManager.TextManager.GetText(UtilityType.Plant_Mutated));
            SpawnItemsReceivedTextLinear(result.m_mutatedItems, origin, position);
        }

        if (result.m_upgraded)
        {
            PopUpText.SpawnText(origin, position, Color.white, BattleDamagePrompt.MovementType.Linear, GameManager.TextManager.GetText(UtilityType.Plant_Upgraded));
            SpawnItemsReceivedTextLinear(result.m_upgradedItems, origin, position);
        }

        // Plain harvested items come last, after any mutation or upgrade block; every pop-up
        // shares one position and moves linearly.
        SpawnItemsReceivedTextLinear(result.m_harvestedItems, origin, position);
    }


    #endregion

    #region Statics 
    /// <summary>
    /// Resets the base state first, then the pop-up text manager, which comes from the inspector
    /// and is not created here.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_popTextManager.Reset();
    }
    #endregion
}
