using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// What the area tests share: a files folder of their own, the host's assets in Resources before a
// test adds its own, a second language for them to switch to, and enemies to defeat.
static partial class TestGame
{
    // Database assets go in before the first boot: the game caches each database folder's list
    // the first time it reads it (the character folder among them).
    static TestGame()
    {
        BattleAssets();
        Enemies();
    }

    // An object under the parent holding a component, placed before the component wakes.
    public static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // The host puts its assets into Resources on the process's first boot.
    public static void HostAssets()
    {
        if (Resources.Load<GlobalSettings>("Database/Utility/Settings/GlobalSettings") != null) return;
        string folder = NewFolder();
        GameScene.Boot(folder, s => { });
        Directory.Delete(folder, true);
    }

    // French beside the host's English: its details and package with one GUI text (ID 1, as the
    // English one), and the build config including it. Once per process.
    public static void AddFrench()
    {
        HostAssets();
        if (Resources.Load<LanguageDetails>("GameContent/Languages/Details/French") != null) return;
        var details = Asset<LanguageDetails>("GameContent/Languages/Details/French");
        GameScene.Set(details, "m_language", FoMLanguage.French);
        GameScene.Set(details, "m_name", "Français");
        Asset<LanguagePackage>("GameContent/Languages/Packages/French").m_utility[LocalizationManager.UtilityType.GUI] =
            new TextAsset("#ID;Key;Text\n1;PressStart;Appuyez sur un bouton\n");
        Resources.Load<BuildConfig>("Database/Utility/Configs/BuildConfig").m_includedLanguages.Add(FoMLanguage.French);
    }

    // The state chains of the tests that set game states, in before the database first loads
    // their folder (once per process): one whose state carries achievements, and a journal
    // chain whose first and third states are journal entries, with their English journal texts.
    // Once per process.
    public static void StateChains()
    {
        HostAssets();
        if (Resources.Load<StateChain>("Database/States/Side/Achievements_7001") != null) return;
        Asset<StateChain>("Database/States/Side/Achievements_7001", 7001).stateList.states.Add(new StateList.State("Reached", 7002)
        {
            m_unlockStoryAchievement = AchievementsManager.StoryAchievement.DEBUG,
            m_achievementProgress = AchievementsManager.ProgressAchievement.Achievement_20,
            m_achievementProgressValue = 1f,
        });

        var journal = Asset<StateChain>("Database/States/Side/Journal_7100", 7100);
        journal.m_stateChainType = StateChain.StateChainType.Journal_Main;
        journal.stateList.states.Add(new StateList.State("Arrived", 7101) { m_isJournalState = true, m_localizationID = 1 });
        journal.stateList.states.Add(new StateList.State("Waited", 7102));
        journal.stateList.states.Add(new StateList.State("MetTrader", 7103) { m_isJournalState = true, m_localizationID = 2 });
        Resources.Load<LanguagePackage>("GameContent/Languages/Packages/English").m_utility[LocalizationManager.UtilityType.Journal] =
            new TextAsset("#ID;Key;Name;Text\n1;Arrived;Arrival;We reached the town.\n2;MetTrader;The trader;A trader sells rope.\n");
    }

    // A level's action that sets the state of the state chain given, run at a trigger (Run).
    public static bool ReachState(int chainID, int stateID)
    {
        var action = ScriptableObject.CreateInstance<ActionActivateState>();
        action.stateSideChainID = chainID;
        action.stateID = stateID;
        return Run(action);
    }

    // A test's own asset in Resources, named after the last part of its path; a database asset
    // gets its ID.
    public static T Asset<T>(string path, int id = 0) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        BaseAsset databaseAsset = asset as BaseAsset;
        if (databaseAsset != null) databaseAsset.ID = id;
        Resources.Add(path, asset);
        return asset;
    }

    // What the inventory, shop and crafting tests trade: a potion (price 10, sells for
    // 4) healing 20 Health (the hero's is 100), an ore, the recipe that crafts one potion from two
    // ores, a sword (the start stance takes swords), a shop selling
    // three potions and buying them back, and the alchemist's crafting shop with the potion recipe
    // in its one category. An earlier test's game may have read their folders already: they are
    // read again. Once per process.
    public static ConsumableItem Potion { get { return Resources.Load<ConsumableItem>("Database/Items/Consumable/Potion_1"); } }
    public static MaterialItem Ore { get { return Resources.Load<MaterialItem>("Database/Items/Material/Ore_1"); } }
    public static CraftingRecipe PotionRecipe { get { return Resources.Load<CraftingRecipe>("Database/Items/Recipe/PotionRecipe_1"); } }
    public static BaseWeapon Sword { get { return Resources.Load<BaseWeapon>("Database/Items/Weapon/Sword_2"); } }
    public static ShopInfo PotionShop { get { return Resources.Load<ShopInfo>("Database/Utility/Shops/Shop_1"); } }
    public static CraftingShopInfo Alchemist { get { return Resources.Load<CraftingShopInfo>("Database/Utility/CraftingShops/Alchemist_1"); } }

    public static void TradeItems()
    {
        HostAssets();
        if (Potion != null) return;
        var potion = Asset<ConsumableItem>("Database/Items/Consumable/Potion_1", 1);
        potion.baseValue = 10;
        potion.baseSellValue = 4;
        var ore = Asset<MaterialItem>("Database/Items/Material/Ore_1", 1);
        var recipe = Asset<CraftingRecipe>("Database/Items/Recipe/PotionRecipe_1", 1);
        recipe.craftItem = new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 1);
        recipe.itemsRequired.Add(new GameItem(InventoryManager.ItemType.Material, ore.ID, 2));
        potion.abilityID = Ability("Database/Abilities/Abilities/Mend_2", 2, BaseAbility.ModifyStatType.Restoration, 20).ID;
        HeroHealth();
        Asset<BaseWeapon>("Database/Items/Weapon/Sword_2", 2).weaponType = BaseWeapon.WeaponType.Sword;
        Resources.Load<DatabaseCharacterStance>("Database/Player/Stances/Melee_1").weaponTypes |= BaseWeapon.WeaponType.Sword;
        var shop = Asset<ShopInfo>("Database/Utility/Shops/Shop_1", 1);
        shop.itemsForSale.Add(new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 3));
        shop.itemsForPurchase.Add(new GameItem(InventoryManager.ItemType.Consumable, potion.ID, 1));
        var potions = new CraftingCategory();
        potions.m_recipes.Add(new GameItem(InventoryManager.ItemType.Recipe, recipe.ID, 1));
        Asset<CraftingShopInfo>("Database/Utility/CraftingShops/Alchemist_1", 1).m_craftingCategories.Add(potions);

        DatabaseItems.ItemList<ConsumableItem>().LoadList();
        DatabaseItems.ItemList<MaterialItem>().LoadList();
        DatabaseItems.ItemList<CraftingRecipe>().LoadList();
        DatabaseItems.ItemList<BaseWeapon>().LoadList();
        DatabaseLoader.Shops.LoadList();
        DatabaseLoader.CraftingShops.LoadList();
    }

    // An ability (made as Unity's serializer makes it) whose one component changes Health by a
    // fixed value and inflicts a status (0: none), in the abilities folder, read again in case an
    // earlier game read it.
    public static BaseAbility Ability(string path, int id, BaseAbility.ModifyStatType type, int value, int status = 0)
    {
        var ability = GameScene.Blank(Asset<BaseAbility>(path, id));
        ability.components.Add(Effect(type, value, status));
        DatabaseLoader.Abilities.LoadList();
        return ability;
    }

    // An ability's effect: a fixed change to Health, inflicting a status (0: none).
    public static AbilityComponent Effect(BaseAbility.ModifyStatType type, int value, int status = 0)
    {
        var component = GameScene.Blank(new AbilityComponent());
        component.m_statAttack.m_modifyStatType = type;
        component.m_statAttack.m_modifyStat = Stats.Main.Health;
        component.m_statAttack.m_statAttackInfos.Add(new AbilityComponent.ModInfo { m_formula = BaseAbility.Formula.Fixed, m_modeValue = value });
        if (status != 0) component.inflictStatuses.statuses.Add(new AbilityComponent.StatusInfo(status));
        return component;
    }

    // Whether the start character grows on its rune grid (its abilities then come from the runes
    // placed) or learns its stance's abilities; set before the new game that reads it.
    public static void RuneGrid(bool on)
    {
        HostAssets();
        DatabaseLoader.PlayerCharacters.GetAsset(GameScene.StartCharacterID).m_useRuneGrid = on;
    }

    // The start character's Health (100 at level 1) in its stat progression.
    public static void HeroHealth()
    {
        Resources.Load<DatabaseCharacterStatProgression>("Database/Player/Stats/Characters/Hero_1").m_statProgression
            .SetStatProgression(Stats.Main.Health, new List<int> { 100 });
    }

    // A second party character (the start character duplicated, ID 2, off the rune grid) with a
    // stat progression of its own (ID 2: experience and skill points by level, levels 1 to 5), a
    // second party of the start era (ID 2) with that character, and a friendship between the two
    // characters (ID 1) with its stat progression (the same, with other skill points) and a perk
    // from level 2 (status ID 1). The game reads each database folder once per process, and an earlier test's
    // game may have read these already: they are read again. Once per process.
    public static void PartyAssets()
    {
        HostAssets();
        if (Resources.Load<BaseCharacter>("Database/Player/Characters/Friend_2") != null) return;
        BaseCharacter friend = UnityEngine.Object.Instantiate(DatabaseLoader.PlayerCharacters.GetAsset(GameScene.StartCharacterID));
        friend.name = "Friend_2";
        friend.ID = 2;
        friend.m_statProgressionID = 2;
        friend.m_useRuneGrid = false;
        Resources.Add("Database/Player/Characters/Friend_2", friend);
        Progression(Asset<DatabaseCharacterStatProgression>("Database/Player/Stats/Characters/Friend_2", 2).m_statProgression = new StatProgressionSystem.CharacterStatProgression(), 0, 2, 3, 4, 5);
        var party = new PlayerParty.PartyConfiguration("Friend", 2);
        party.main.Add(new PlayerParty.CharacterConfiguration { id = friend.ID });
        DatabaseLoader.PlayerParty.GetDefaultPartyEra().parties.Add(party);

        Progression(Asset<DatabaseFriendshipStatProgression>("Database/Player/Stats/Friendships/Friends_1", 1).m_statProgression, 0, 1, 2, 3, 4);
        var friendship = Asset<Friendship>("Database/Player/Friendships/HeroAndFriend_1", 1);
        friendship.characters[0] = GameScene.StartCharacterID;
        friendship.characters[1] = friend.ID;
        friendship.m_statProgressionID = 1;
        friendship.perks.Add(new AbilityInfoStat { ability = Asset<ActiveStatus>("Database/Abilities/StatusSystem/ActiveStatuses/Bond_1", 1).ID, level = 2 });

        DatabaseLoader.PlayerCharacters.LoadList();
        DatabaseLoader.CharacterStats.LoadList();
        DatabaseLoader.FriendshipStats.LoadList();
        DatabaseLoader.Friendships.LoadList();
        DatabaseLoader.ActiveStatuses.LoadList();
    }

    // A stat progression's tables, as Unity's serializer fills them, with experience 0, 100, 250,
    // 450 and 700 for levels 1 to 5 and the skill points given for each level.
    static void Progression(StatProgressionSystem.CharacterStatProgression progression, params int[] skillPoints)
    {
        foreach (FieldInfo table in typeof(StatProgressionSystem.CharacterStatProgression).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            table.SetValue(progression, Activator.CreateInstance(table.FieldType));
        progression.SetStatProgression(Stats.Static.Experience, new List<int> { 0, 100, 250, 450, 700 });
        progression.SetStatProgression(Stats.Utility.SkillPoints, new List<int>(skillPoints));
    }

    // The player walks up to a level's trigger holding the action and presses Action; the
    // trigger.
    public static ActionActivateTrigger AtTrigger(ActionBase action)
    {
        var trigger = new GameObject(action.name + "Trigger").AddComponent<ActionActivateTrigger>();
        trigger.singleAction = action;
        WalkUpTo(trigger);
        PressAndWait(InputManager.ButtonType.Action);
        return trigger;
    }

    // The same for an action object of the level (a chest, a cutscene): the trigger's action uses
    // it.
    public static ActionActivateTrigger AtTrigger(ActionBaseObject actionObject)
    {
        var use = ScriptableObject.CreateInstance<ActionIndividual>();
        use.m_indieObject = actionObject;
        return AtTrigger(use);
    }

    // As AtTrigger; true once the trigger has run its action to its end.
    public static bool Run(ActionBase action) { return !AtTrigger(action).IsActivated; }
    public static bool Run(ActionBaseObject actionObject) { return !AtTrigger(actionObject).IsActivated; }

    // The battle tests' enemy party (the start character as its one enemy, on the right front
    // slot), ending without the victory screen, with its arena and its intro and
    // default camera clip.
    public const int BattlePartyID = 1, ArenaID = 1, BattleCameraID = 1;
    static void BattleAssets()
    {
        var arena = Asset<ArenaInfo>("Database/Scenes/Arenas/Arena_1", ArenaID);
        var party = Asset<PartySetup>("Database/Enemy/Parties/Party_1", BattlePartyID);
        party.arenaOverride = new ArenaConnection { arenaID = arena.ID };
        party.teams[0].setup = GameScene.StartCharacterID;
        party.teams[0].slot = SlotManager.Slots.Front_Right;
        party.m_endWithoutVictory = true;
        Asset<DatabaseBattleCamera>("Database/Utility/Cameras/Camera_1", BattleCameraID).clip = new AnimationClip { name = "Intro" };
        party.introCameras.Add(BattleCameraID);
        party.defaultCameras.Add(BattleCameraID);
    }

    // Three enemies beside the host's hero, each with its visual character: a beast with its
    // alternate form and a bird.
    public const int Beast = 101, BeastAlt = 102, Bird = 103;
    static void Enemies()
    {
        foreach (string enemy in new[] { "Beast_101", "BeastAlt_102", "Bird_103" })
        {
            int id = int.Parse(enemy.Substring(enemy.IndexOf('_') + 1));
            Asset<BaseCharacter>("Database/Player/Characters/" + enemy, id).visualActor = Asset<DatabaseCharacter>("Database/VisualCharacters/" + enemy, id).ID;
        }
    }
}
