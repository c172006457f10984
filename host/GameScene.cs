using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

// What the game's first scene would hold, and the assets its boot reads: the GameManager object
// with one child per BaseGameManager type and the references their inspectors would hold, the
// platform settings, Rewired's object with the game's user data store, and blank settings,
// language and GUI assets; and the blank data a new game reads, with its start level's scene. Boot
// starts the game on a clean engine and runs frames until the title menu is open; ClickTitleButton
// works the title menu as the player would, and NewGame plays from it into the start level.
public static partial class GameScene
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    const string GlobalSettingsPath = "Database/Utility/Settings/GlobalSettings";

    // Boots the game with its files in persistentDataPath (null: the stand-in's default folder);
    // prints each game state passed through. True once the title menu is open.
    public static bool Boot(string persistentDataPath, Action<string> print, int frameLimit = 600)
    {
        EngineLoop.Reset();
        if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
        if (Resources.Load<GlobalSettings>(GlobalSettingsPath) == null) BuildAssets();
        Build();
        return RunUntil(TitleMenuOpen, print, frameLimit, null);
    }

    // Runs frames until done holds (true) or frameLimit frames have run (false); prints each game
    // state passed through after the state given.
    static bool RunUntil(Func<bool> done, Action<string> print, int frameLimit, GameManager.GameState? state)
    {
        for (int frame = 0; frame < frameLimit; frame++)
        {
            EngineLoop.Step();
            if (state != GameManager.CurrentGameState)
            {
                state = GameManager.CurrentGameState;
                print("game state: " + state);
            }
            if (done()) return true;
        }
        return false;
    }

    public static bool TitleMenuOpen()
    {
        TitleMenu menu = UnityEngine.Object.FindObjectOfType<TitleMenu>();
        return GameManager.CurrentGameState == GameManager.GameState.TitleMenu && menu != null && menu.gameObject.activeInHierarchy;
    }

    // ---- the assets in Resources ----
    static void BuildAssets()
    {
        Asset<GlobalSettings>(GlobalSettingsPath).m_buildConfigID = Asset<BuildConfig>("Database/Utility/Configs/BuildConfig", 1).ID;
        Asset<GlobalConversationSettings>("Database/Utility/Settings/GlobalConversationSettings");
        var input = Asset<GlobalInputSettings>("Database/Utility/Settings/InputSettings");
        input.m_inputGlyphSets = new[] { Blank(new InputGlyphSet()) };
        foreach (InputManager.InputMode mode in input.m_inputModes.Values)
        {
            foreach (var button in mode.m_buttonActions) Map(button.Value, Button(button.Key));
            foreach (var axis in mode.m_axisActions) Map(axis.Value, Axis(axis.Key));
        }
        Asset<GlobalAudioSettings>("Database/Utility/Settings/GlobalAudioSettings");
        Asset<AchievementSettings>("Database/Utility/Settings/AchievementSettings");
        Asset<AudioEvents>("Database/Audio/AudioEvents");

        var english = Asset<LanguageDetails>("GameContent/Languages/Details/English");
        Set(english, "m_language", FoMLanguage.English);
        Set(english, "m_name", "English");
        Asset<LanguagePackage>("GameContent/Languages/Packages/English").m_utility[LocalizationManager.UtilityType.GUI] =
            new TextAsset("#ID;Key;Text\n1;PressStart;Press any button\n");

        Resources.Add("GameContent/GUI/LoadingScreens/Blank", new Texture2D(1, 1) { name = "Blank" });
        NewGameAssets();
        DebugConsole();
    }

    // The Rewired actions the game's input settings map, the same in every input mode: a button
    // type's action is its number (0-15), an axis type's is 16 on (16-19).
    public static int Button(InputManager.ButtonType type) { return (int)type; }
    public static int Axis(InputManager.AxisType type) { return 16 + (int)type; }

    static void Map(InputManager.InputAction action, int id)
    {
        action.m_active = true;
        action.m_id = id;
    }

    // A blank asset in Resources, as the database folder would hold it.
    static T Asset<T>(string path, int id = 0) where T : ScriptableObject
    {
        T asset = Blank(ScriptableObject.CreateInstance<T>());
        asset.name = path.Substring(path.LastIndexOf('/') + 1);
        if (asset is BaseAsset) Set(asset, "id", id);
        Resources.Add(path, asset);
        return asset;
    }

    // ---- the scene ----
    static void Build()
    {
        // Rewired's input manager object, with the game's user data store, kept across level loads
        // as Rewired keeps it.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("Rewired Input Manager").AddComponent<Rewired.Data.FoMUserDataStore>().gameObject);

        // Built inactive, so that every object is in place before the first Awake.
        var root = new GameObject("GameManager");
        root.SetActive(false);
        foreach (Type type in typeof(GameManager).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseGameManager)) && !t.IsAbstract).OrderBy(ManagerOrder).ThenBy(t => t.Name))
            Child(root.transform, type.Name, type);
        Wire(root);

        var platforms = ScriptableObject.CreateInstance<FoMPlatformSettings>();
        platforms.m_platforms[FoMPlatformSettings.GetPlatform()] = Blank(new FoMPlatformSettings.PlatformSettings());
        DesktopPlatform(platforms.m_platforms[FoMPlatformSettings.GetPlatform()]);
        GameManager gameManager = root.AddComponent<GameManager>();
        Set(gameManager, "m_platformSettings", platforms);
        Set(gameManager, "m_levelPoolItems", root.GetComponentInChildren<LevelPoolItems>(true));
        root.SetActive(true);
    }

    // The managers' children in the order GameManager lists its managers (the order of every
    // broadcast, from Build to LateInit); the ones it does not list follow.
    static int ManagerOrder(Type type)
    {
        int index = Array.FindIndex(typeof(GameManager).GetFields(Fields), f => f.FieldType == type);
        return index < 0 ? int.MaxValue : index;
    }

    // The managers' inspector references.
    static void Wire(GameObject root)
    {
        var audio = root.GetComponentInChildren<AudioManager>(true);
        var music = root.GetComponentInChildren<MusicManager>(true);
        audio.musicManager = music;
        music.audioManager = audio;
        audio.listener = Child<Transform>(audio, "Listener");
        audio.sfx = Child<Fabric.GroupComponent>(audio, "SFX");
        audio.m_ambiences = Child<Fabric.GroupComponent>(audio, "Ambience");
        music.musicRoot = Child<Fabric.GroupComponent>(music, "Music");
        Child<Fabric.EventManager>(audio, "Fabric");

        var effects = root.GetComponentInChildren<CameraEffectsManager>(true);
        Camera effectsCamera = Child<Camera>(effects, "EffectsCamera");
        Set(effects, "m_effectsCamera", effectsCamera);
        var fade = Child<FadeCamera>(effectsCamera, "Fade");
        fade.m_fadeImage = Child<UnityEngine.UI.RawImage>(fade, "FadeImage");
        Set(effects, "fade", fade);

        var gui = root.GetComponentInChildren<GUIManager>(true);
        gui.masterCanvas = Child<Canvas>(gui, "MasterCanvas");
        gui.m_masterCanvasRoot = Child<RectTransform>(gui.masterCanvas, "Root");
        gui.m_utilityCanvas = Child<Canvas>(gui, "UtilityCanvas");
        gui.m_triggerPromptWindow = Child<TriggerPromptWindow>(gui.m_utilityCanvas, "TriggerPrompt");
        gui.m_dynamicLoadScreenPrefab = LoadScreen();
        gui.startMenuPrefab = TitleMenu().gameObject;
        var saveIndicator = Prefab<GUISaveIndicator>("SaveIndicator");
        Set(saveIndicator, "m_canvas", saveIndicator.gameObject.AddComponent<CanvasGroup>());
        Set(gui, "m_saveIndicatorPrefab", saveIndicator);
        WireGame(root);
        TradeMenus(gui);
        FloatingText(root);
        WorldGUI(root);
        PartyMenu(gui);
        WireBestiary(root);
        WireCredits(root);
        WireDeathMenu(gui);
        WireReset(root);
        WireCompass(root);
        WireWorld(root);
        WireSettings(gui);
        WireRunes(root);
        WireBattleControls(root);
        WireEngage(root);
    }

    // ---- the GUI prefabs ----
    static LoadScreen LoadScreen()
    {
        LoadScreen screen = Prefab<LoadScreen>("LoadScreen");
        screen.canvas = Child<CanvasGroup>(screen, "Canvas");
        screen.m_template = screen.canvas.gameObject.AddComponent<GUITemplate>();
        screen.m_insertImage = Child<UnityEngine.UI.RawImage>(screen.canvas, "Insert");
        screen.m_blackImage = Child<UnityEngine.UI.RawImage>(screen.canvas, "Black");
        screen.m_inserts.Add("Blank");
        return screen;
    }

    // The title menu: its template, the main menu with its six buttons, the load page with the
    // list of the saves (one button each), the settings page, the comic book page, the start slides
    // and the press-start prompt.
    static TitleMenu TitleMenu()
    {
        TitleMenu menu = Prefab<TitleMenu>("TitleMenu");
        Set(menu, "m_template", menu.gameObject.AddComponent<GUITemplate>());
        var main = Child<GUIMenuController>(menu, "MainMenu");
        Set(menu, "m_mainMenu", main);
        foreach (string button in new[] { "Continue", "NewGame", "Load", "Settings", "Comic", "Quit" })
        {
            RectTransform rect = Child<RectTransform>(main, button);
            main.buttons.Add(rect);
            Set(menu, "m_" + char.ToLower(button[0]) + button.Substring(1) + "Button", rect);
        }
        var load = Child<GUIMenuController>(menu, "LoadMenu");
        load.gameObject.AddComponent<GUITemplate>();
        load.buttons.Add(TemplateList(load, "ItemList").GetComponent<RectTransform>());
        Set(menu, "m_loadMenu", load);
        var settings = Child<GUIMenuController>(menu, "SettingsMenu");
        Set(menu, "m_settingsMenu", settings);
        TitleSettings(menu, settings);
        ComicPage(menu);
        StartScreen(menu);
        main.handleInput = load.handleInput = settings.handleInput = true;
        return menu;
    }

    // The battle GUI: a child for each of its templates (named after its field), the ability
    // frames of its shortcut bar, the enemy party's place in its main template, the fader of its
    // turn sequence, its fast forward icon and button, and its prompt window.
    static BattleMenu BattleMenu()
    {
        BattleMenu menu = Prefab<BattleMenu>("BattleMenu");
        foreach (FieldInfo f in typeof(BattleMenu).GetFields(Fields | BindingFlags.DeclaredOnly))
            if (f.FieldType == typeof(GUITemplate) || f.FieldType == typeof(GUITemplateList)) f.SetValue(menu, Child(menu.transform, f.Name, f.FieldType));
        Child<GUITemplate>(menu.shortcutBar, "AbilityFrames");
        Child<RectTransform>(menu.mainTemplate, "EnemyPartyTemplate");
        var turns = Child<TurnSequenceFader>(menu, "TurnSequenceFader");
        Set(turns, "m_template", menu.turnSequence);
        Set(menu, "m_turnSequenceController", turns);
        Set(menu, "m_fastForwardIcon", Child<RectTransform>(menu, "FastForwardIcon").gameObject);
        Set(menu, "m_fastForwardButton", Child<RectTransform>(menu, "FastForwardButton").gameObject);
        var prompt = Child<GUITemplate>(menu, "BattlePrompt");
        Child<RectTransform>(prompt, "Window");
        menu.battlePrompt = prompt.gameObject.AddComponent<TextWindow>();
        return menu;
    }

    // The GUI manager's party menu, on a canvas of its own (opening it turns the master and utility
    // canvases off): one template with its menu per menu mode (the party's holds the four main
    // party slots, the settings' the help and quit buttons, the other pages are PartyMenuPages'),
    // the top menu with a button per mode up to the settings, the reserve list, strip, cursor, hint,
    // window and raycaster; the camera of the background some modes show, and the GUI's sounds.
    static void PartyMenu(GUIManager gui)
    {
        gui.m_backgroundCamera = Child<Camera>(gui, "BackgroundCamera");
        gui.guiAudio = Child<GUIAudio>(gui, "GUIAudio");
        PartyMenu menu = Child<PartyMenu>(Child<Canvas>(gui, "PartyMenuCanvas"), "PartyMenu");
        Set(gui, "m_partyMenu", menu);
        menu.partyMenuTemplate = menu.gameObject.AddComponent<GUITemplate>();
        for (MenuMode mode = 0; mode < MenuMode.Max; mode++)
            menu.modeTemplates.Add(Child<GUIMenuController>(menu, "Mode_" + mode).gameObject.AddComponent<GUITemplate>());
        menu.mainCharacterMenu = menu.modeTemplates[(int)MenuMode.Party].GetComponent<GUIMenuController>();
        for (int slot = 1; slot <= 4; slot++)
            menu.mainCharacterMenu.buttons.Add(Child<RectTransform>(menu.mainCharacterMenu, "P" + slot));
        // The top menu's button i opens page i, the hidden ones counted.
        menu.topMenu = Child<GUIMenuController>(menu, "TopMenu");
        menu.topMenu.useInactiveButtons = true;
        for (MenuMode mode = 0; mode <= MenuMode.Settings; mode++)
            menu.topMenu.buttons.Add(Child<RectTransform>(menu.topMenu, mode.ToString()));
        // The settings page's buttons: help, quit to the title and quit the game.
        GUIMenuController settings = menu.modeTemplates[(int)MenuMode.Settings].GetComponent<GUIMenuController>();
        settings.buttons.Add(MenuButton(settings, "Help", menu.Help));
        settings.buttons.Add(MenuButton(settings, "QuitToTitle", menu.QuitToTitle));
        settings.buttons.Add(menu.m_quitGameButton = MenuButton(settings, "QuitGame", menu.Quit));
        Func<MenuMode, RectTransform> button = mode => menu.topMenu.buttons[(int)mode];
        menu.m_runeMenuButton = button(MenuMode.Runes);
        menu.m_pairsMenuButton = button(MenuMode.Pairs);
        menu.m_friendshipMenuButton = button(MenuMode.Friendships);
        menu.m_tutorialsMenuButton = button(MenuMode.Tutorials);
        menu.m_gnartsJournalButton = button(MenuMode.GnartsJournal);
        menu.m_questLogMenuButton = button(MenuMode.QuestLog);
        menu.m_bestiaryMenuButton = button(MenuMode.Bestiary);
        menu.m_equipmentMenuButton = button(MenuMode.Equipment);
        menu.m_mapMenuButton = button(MenuMode.Map);
        menu.reserveCharacterMenu = Child<GUIMenuController>(menu, "ReservePanel");
        menu.characterStrip = Child<CharacterStripMenu>(menu, "CharacterStrip");
        menu.menuCursor = Child<RectTransform>(menu, "Cursor");
        menu.m_changeCharacterInstructions = Child<RectTransform>(menu, "ChangeCharacter");
        Set(menu, "m_window", Child<GUIWindow>(menu, "Window"));
        Set(menu, "m_interactivity", menu.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>());
        PartyMenuPages(menu);
        foreach (GUIMenuController list in menu.GetComponentsInChildren<GUIMenuController>(true))
            if (list.eventReceiver == null) list.eventReceiver = menu.transform;
    }

    // A menu button whose click calls the listener given, as the inspector wires it.
    static RectTransform MenuButton(Component parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        RectTransform button = Child<RectTransform>(parent, name);
        button.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(onClick);
        return button;
    }

    // ---- as the editor makes objects ----
    // A child object holding a component, placed before the component is added (an asset's child
    // is an asset too).
    static Component Child(Transform parent, string name, Type type)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return Blank(go.AddComponent(type));
    }
    static T Child<T>(Component parent, string name) where T : Component { return (T)Child(parent.transform, name, typeof(T)); }

    // A prefab (an asset, not in the scene) whose root holds a component.
    static T Prefab<T>(string name) where T : Component { return Blank(EngineLoop.NewAsset(name).AddComponent<T>()); }

    // Sets a serialized field as the inspector would.
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // Fills what Unity's serializer never leaves null in a saved object: the script's serialized
    // arrays, lists and strings, and its serializable classes (to Unity's depth limit), also those
    // inside the ones its initialisers made.
    public static T Blank<T>(T target, int depth = 0)
    {
        if (depth > 7) return target;
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value != null)
                {
                    if (value.GetType().IsSerializable && value.GetType().Assembly == typeof(GameManager).Assembly && !(value is UnityEngine.Object)) Blank(value, depth + 1);
                    continue;
                }
                if (type == typeof(string)) f.SetValue(target, "");
                else if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(type));
                else if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(target, Blank(Activator.CreateInstance(type), depth + 1));
            }
        return target;
    }

    // ---- a new game's data and its start level ----
    public const int StartLevelID = 1, StartLevelBuildIndex = 3, StartCharacterID = 1;

    // What a new game reads: the player's party configuration (one era with its default inventory,
    // its party of one character), that character (the player's to control in battle) with its
    // stats, stance (with no abilities; its weapon a staff, the one type it takes) and visual
    // character (and its controller prefab), the player's crystal and party slots, the quest
    // settings, the start era, party and level in the build config, and the start level's database
    // entry, zone, build index and scene.
    static void NewGameAssets()
    {
        var config = Resources.Load<BuildConfig>("Database/Utility/Configs/BuildConfig");
        Blank(Asset<DatabaseCharacterStatProgression>("Database/Player/Stats/Characters/Hero_1", 1).m_statProgression);
        var hero = Asset<BaseCharacter>("Database/Player/Characters/Hero_1", StartCharacterID);
        hero.m_statProgressionID = 1;
        hero.m_playerControllable = true;
        var visual = Asset<DatabaseCharacter>("Database/VisualCharacters/Hero_1", 1);
        visual.controller.resourcePath = "GameContent/Player/Hero";
        Resources.Add(visual.controller.resourcePath, PlayerPrefab().gameObject);
        hero.visualActor = visual.ID;
        var stance = Asset<DatabaseCharacterStance>("Database/Player/Stances/Melee_1", 1);
        stance.abilities.Clear();
        stance.weaponTypes = BaseWeapon.WeaponType.Staff;
        hero.startStances.stances[0].stanceID = stance.ID;
        var staff = Asset<BaseWeapon>("Database/Items/Weapon/Staff_1", 1);
        staff.weaponType = BaseWeapon.WeaponType.Staff;
        hero.startStances.stances[0].weaponID = staff.ID;
        var party = Blank(new PlayerParty.PartyConfiguration("Party", 1));
        party.main.Add(new PlayerParty.CharacterConfiguration { id = hero.ID });
        var era = Blank(new PlayerParty.PartyEraConfiguration("Era", 1));
        era.parties.Add(party);
        era.inventory = Asset<DefaultInventory>("Database/Player/Inventory/DefaultInventories/Start_1", 1).ID;
        Asset<PlayerParty>("Database/Player/Party/PartyConfiguration").eras.Add(era);
        config.m_startEraID = era.ID;
        config.m_startPartyID = party.ID;
        Asset<QuestSettings>("Database/Utility/Settings/QuestSettings");

        var level = Asset<LevelInfo>("Database/Scenes/Levels/Start_1", StartLevelID);
        level.m_zoneID = Asset<DatabaseZone>("Database/Scenes/Zones/Start_1", 1).ID;
        config.m_startLevel = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level, level.ID);
        var settings = Resources.Load<GlobalSettings>(GlobalSettingsPath);
        settings.LevelSettings.SetLevelIndex(level.ID, StartLevelBuildIndex);
        settings.playerSettings.crystal.resourcePath = "GameContent/Player/Crystal";
        Resources.Add(settings.playerSettings.crystal.resourcePath, Prefab<CrystalActivator>("Crystal").gameObject);
        settings.playerSettings.defaultPlayerPartySlots.AddRange(new[] { SlotManager.Slots.Front_Left, SlotManager.Slots.Back_Left, SlotManager.Slots.Front_Right, SlotManager.Slots.Back_Right });
        UnityEngine.SceneManagement.SceneManager.Register(StartLevelBuildIndex, "Start", BuildStartLevel);
    }

    // The player's prefab: its controller with the character controller it moves through, and its
    // speeds (walk 2, run 4 units a second; turning 10 radians a second).
    static FoMPlayerController PlayerPrefab()
    {
        FoMPlayerController player = Prefab<FoMPlayerController>("Hero");
        player.controller = player.gameObject.AddComponent<CharacterController>();
        player.walkSpeed = 2f;
        player.runSpeed = 4f;
        player.turnSpeed = 10f;
        return player;
    }

    // The inspector references a game's start, loading and levels reach: the level manager's
    // loader, the NPC manager's interaction nodes, the desert heat mechanic with the bloom effect
    // it turns off, and the GUI's zone name bar.
    static void WireGame(GameObject root)
    {
        var mechanics = root.GetComponentInChildren<ActiveMechanicsManager>(true);
        mechanics.desertHeat = Child<DesertHeatMechanic>(mechanics, "DesertHeat");
        var effects = root.GetComponentInChildren<CameraEffectsManager>(true);
        var bloom = Child<CameraEffectBloom>(effects.EffectCamera, "Bloom");
        bloom.bloom = bloom.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
        Set(effects, "bloom", bloom);
        var zoneName = Prefab<RectTransform>("ZoneName");
        zoneName.gameObject.AddComponent<GUITemplate>();
        root.GetComponentInChildren<GUIManager>(true).zoneNamePrefab = zoneName.gameObject;
        var levels = root.GetComponentInChildren<LevelManager>(true);
        levels.levelLoader = levels.gameObject.AddComponent<FoMLevelLoader>();
        var npcs = root.GetComponentInChildren<NPCManager>(true);
        Set(npcs, "m_interactionManager", Child<NPCIneractionNodesManager>(npcs, "InteractionNodes"));
        WireBattle(root.GetComponentInChildren<BattleManager>(true));
        WireDialogs(root);
        WireTimers(root.GetComponentInChildren<GUIManager>(true));
    }

    // The boosts' timers (a fled battle's stealth boost): the root they hang under and the
    // timer's prefab.
    static void WireTimers(GUIManager gui)
    {
        Set(gui, "m_timersRoot", Child<Transform>(gui, "Timers"));
        Set(gui, "m_timerPrefab", Prefab<GUITemplate>("Timer"));
    }

    // The conversations' dialog window on the master canvas, beside the root that a level's unload
    // clears: its box with
    // the speaker's name, the text and the options list (an item with its text), and the menu
    // (with its cursor) over the options that takes the player's input and sends its clicks to the
    // window; the narration window's prefab, its fading canvas with the localized text; the text
    // window's prefab, its frame with the speaker's name and the text; and the confirm prompt's
    // prefab with its three layouts.
    static void WireDialogs(GameObject root)
    {
        var gui = root.GetComponentInChildren<GUIManager>(true);
        var window = Child<DialogWindow>(gui.masterCanvas, "DialogWindow");
        window.gameObject.AddComponent<GUITemplate>();
        window.gameObject.AddComponent<GUIWindow>();
        var box = Child<RectTransform>(window, "Dialog");
        Child<TextMeshProUGUI>(box, "CharacterName");
        Set(window, "m_uiText", Child<TextMeshProUGUI>(box, "DialogText"));
        var branches = Child<RectTransform>(box, "Branches");
        branches.gameObject.AddComponent<GUITemplateList>();
        var option = Child<RectTransform>(branches, "Option");
        option.gameObject.AddComponent<GUITemplate>();
        Child<TextMeshProUGUI>(option, "Text");
        var menu = Child<GUIMenuController>(window, "Menu");
        menu.buttons.Add(branches);
        menu.eventReceiver = window.transform;
        menu.menuCursor = Child<RectTransform>(menu, "Cursor");
        Set(window, "m_controller", menu);
        Set(window, "m_target", box.gameObject);
        box.gameObject.SetActive(false);
        var dialogs = root.GetComponentInChildren<DialogManager>(true);
        dialogs.dialogWindow = window;

        var narration = Prefab<NarrationWindow>("NarrationWindow");
        var canvas = Child<RectTransform>(narration, "Canvas");
        var text = Child<RectTransform>(canvas, "Text");
        Set(narration, "m_canvasTransform", canvas);
        Set(narration, "m_canvas", canvas.gameObject.AddComponent<CanvasGroup>());
        Set(narration, "m_textTransform", text);
        Set(narration, "m_text", text.gameObject.AddComponent<TextMeshProUGUI>());
        Set(narration, "m_localizer", text.gameObject.AddComponent<TextLocalizer>());
        dialogs.m_narrationWindowPrefab = narration;

        var textWindow = Prefab<TextWindow>("TextWindow");
        textWindow.gameObject.AddComponent<GUITemplate>();
        var frame = Child<RectTransform>(textWindow, "Window");
        Child<TextMeshProUGUI>(frame, "CharacterName");
        Child<TextMeshProUGUI>(frame, "DialogText");
        root.GetComponentInChildren<TextWindowManager>(true).textWindowPrefab = textWindow;

        var confirm = Prefab<BasicConfirmPrompt>("ConfirmPrompt");
        Set(confirm, "m_confirmPromptPrefab", Prompt("OkPrompt", "OK"));
        Set(confirm, "m_yesCancelPromptPrefab", Prompt("YesCancelPrompt", "OK", "Cancel"));
        Set(confirm, "m_yesNoCancelPromptPrefab", Prompt("YesNoCancelPrompt", "OK", "No", "Cancel"));
        gui.m_confirmPromptPrefab = confirm;
    }

    // A confirm prompt's prefab: its template with the body text and a label per button.
    static GUIPrompt Prompt(string name, params string[] buttons)
    {
        var prompt = Prefab<GUIPrompt>(name);
        Set(prompt, "m_template", prompt.gameObject.AddComponent<GUITemplate>());
        Child<TextMeshProUGUI>(prompt, "Body");
        foreach (string button in buttons)
            Child<TextMeshProUGUI>(prompt, button);
        return prompt;
    }

    // The GUI over the world (the floating texts are FloatingText's): a field tile's water level
    // window, its bar and sweet spot markers, anchored to the tile.
    static void WorldGUI(GameObject root)
    {
        var gui = root.GetComponentInChildren<GUIManager>(true);
        var water = Prefab<RectTransform>("WaterLevel");
        Blank(water.gameObject.AddComponent<GUIWindow>());
        water.gameObject.AddComponent<WorldToScreen>();
        Blank(water.gameObject.AddComponent<GUITemplate>());
        foreach (string bar in new[] { "WaterLevelBar", "Sweetspot_Max", "Sweetspot_Min" }) Child<RectTransform>(water, bar);
        gui.m_waterLevelPrefab = water.gameObject;
    }

    // The battle manager's parts, each on a child of its own, and the camera manager's sockets.
    static void WireBattle(BattleManager battle)
    {
        var cameras = battle.transform.parent.GetComponentInChildren<CameraManager>(true);
        foreach (string socket in new[] { "moveSocket", "effectSocket", "cameraSocket" })
            Set(cameras, socket, Child<Transform>(cameras, socket));
        battle.turnManager = Child<TurnManager>(battle, "Turns");
        battle.turnManager.battleManager = battle;
        battle.characterManager = Child<CharacterManager>(battle, "Characters");
        battle.cameraManager = Child<BattleCameraManager>(battle, "Cameras");
        battle.cameraManager.animationFocus = Child<Transform>(battle.cameraManager, "Focus");
        battle.cameraManager.animationTarget = Child<Animation>(battle.cameraManager.animationFocus, "Animation");
        battle.effectsManager = Child<BattleEffectsManager>(battle, "Effects");
        battle.abilityManager = Child<AbilityManager>(battle, "Abilities");
        battle.promptManager = Child<BattlePromptManager>(battle, "Prompts");
        battle.visualManager = Child<VisualBattleManager>(battle, "Visuals");
        battle.visualManager.characterIndicatorPrefab = EngineLoop.NewAsset("Indicator");
        battle.visualManager.m_characterIndicatorPrefab_Special = EngineLoop.NewAsset("SpecialIndicator");
        battle.controls = Child<BattleControls>(battle, "Controls");
        var gui = battle.transform.parent.GetComponentInChildren<GUIManager>(true);
        gui.battleCanvasPrefab = BattleMenu().gameObject;
        gui.m_guiHealthBarPrefab = Prefab<GUITemplate>("HealthBar");
        gui.m_guiCallManager = Child<GUICallManager>(gui, "GUICalls");
    }

    // The bestiary's grid: its camera, the root and mover the nodes hang under, four nodes to
    // a row, and the prefabs of a node, of an enemy's rune (with its icon's material) and of the
    // new-entry mark.
    static void WireBestiary(GameObject root)
    {
        var bestiary = root.GetComponentInChildren<BestiaryVisualManager>(true);
        var camera = Child<Camera>(bestiary, "GridCamera");
        camera.enabled = false;
        Set(bestiary, "m_gridCamera", camera);
        var gridRoot = Child<Transform>(bestiary, "Grid");
        Set(bestiary, "m_gridRoot", gridRoot);
        Set(bestiary, "m_gridMover", Child<Transform>(gridRoot, "Mover"));
        Set(bestiary, "m_nodeSize", Vector2.one);
        Set(bestiary, "m_gridWidth", 4);
        Set(bestiary, "m_nodePrefab", RuneNode("BestiaryNode"));
        Set(bestiary, "m_enemyFramePrefab", VisualRune("EnemyRune"));
        var isNew = Prefab<RectTransform>("NewEntry");
        isNew.gameObject.AddComponent<WorldToScreen>();
        Set(bestiary, "m_newIndicatorPrefab", isNew);
    }

    // The death menu: its window with the instructions (Continue, Return) and the game-over
    // text it fades in.
    static void WireDeathMenu(GUIManager gui)
    {
        var window = Prefab<GUIWindow>("Death");
        var death = window.gameObject.AddComponent<DeathMenu>();
        Set(death, "m_mainWindow", window);
        Set(death, "m_instructions", Child<CanvasGroup>(window, "Instructions"));
        Set(death, "m_instructionsExit", Child<CanvasGroup>(window, "InstructionsExit"));
        Set(death, "m_gameOverText", Child<CanvasGroup>(window, "GameOver"));
        gui.menus.Add(new MenuSettings { ID = MenuID.Death, prefab = window });
    }

    // The credits menu: its window with the roller, the canvas it fades in, and the main
    // roll and the end roll it moves up, each in one second; and the demo screen.
    static void WireCredits(GameObject root)
    {
        var window = Prefab<GUIWindow>("Credits");
        var roller = Blank(window.gameObject.AddComponent<CreditsRoller>());
        var canvas = Child<CanvasGroup>(window, "Canvas");
        Set(roller, "m_mainCanvas", canvas);
        Set(roller, "m_mainRoller", Child<RectTransform>(canvas, "MainRoll").gameObject);
        Set(roller, "m_toPosition", new Vector3(0f, 10f, 0f));
        Set(roller, "m_speed", 10f);
        Set(roller, "m_inputDelay", 2f);
        Set(roller, "m_endRoller", Child<RectTransform>(canvas, "EndRoll").gameObject);
        Set(roller, "m_endRollerToPosition", new Vector3(0f, 5f, 0f));
        Set(roller, "m_endRollerSpeed", 5f);
        root.GetComponentInChildren<GUIManager>(true).menus.Add(new MenuSettings { ID = MenuID.Credits, prefab = window });

        // The demo screen: its window, the canvas it fades in and the platform icons.
        var demoWindow = Prefab<GUIWindow>("Demo");
        var demo = demoWindow.gameObject.AddComponent<DemoMenu>();
        Set(demo, "m_window", demoWindow);
        Set(demo, "m_group", Child<CanvasGroup>(demoWindow, "Canvas"));
        Set(demo, "m_platformIcons", Child<RectTransform>(demoWindow, "PlatformIcons").gameObject);
        root.GetComponentInChildren<GUIManager>(true).menus.Add(new MenuSettings { ID = MenuID.Demo, prefab = demoWindow });
    }

    // What a reset to the title menu reaches: the GUI's current trigger prompt and timers' root
    // and the rune board with its camera (the pop-up texts' manager is FloatingText's).
    static void WireReset(GameObject root)
    {
        var gui = root.GetComponentInChildren<GUIManager>(true);
        Set(gui, "m_currentTriggerWindow", Child<TriggerPromptWindow>(gui.m_utilityCanvas, "CurrentTrigger"));
        Set(gui, "m_timersRoot", Child<RectTransform>(gui.m_utilityCanvas, "Timers"));
        var runes = root.GetComponentInChildren<RuneManager>(true);
        runes.m_runeVisualManager = Child<RuneBoardVisualManager>(runes, "RuneBoard");
        Set(runes.m_runeVisualManager, "m_gridCamera", Child<Camera>(runes.m_runeVisualManager, "GridCamera"));
    }

    // The overworld compass: its ring image, the icon origin whose height is the ring's
    // radius, and the list of map point icons cloned from one icon.
    static void WireCompass(GameObject root)
    {
        RectTransform compass = Prefab<RectTransform>("OverworldCompass");
        var view = Blank(compass.gameObject.AddComponent<OverworldCompass>());
        view.m_compassImage = Child<RectTransform>(compass, "Compass");
        view.m_mapIconOrigin = Child<RectTransform>(compass, "IconOrigin");
        view.m_mapIconOrigin.anchoredPosition = new Vector2(0f, 100f);
        view.m_mapIcons = Child<GUITemplateList>(compass, "MapIcons");
        var icon = Child<RectTransform>(view.m_mapIcons, "MapIcon");
        icon.gameObject.AddComponent<GUITemplate>();
        root.GetComponentInChildren<GUIManager>(true).overworldCompassPrefab = compass.gameObject;
    }

    // The start level's scene: its root with the GameLevel and the level managers the loading
    // (with the saved objects' states), a conversation's search for its speakers and a battle's
    // end reach, the level's camera (the player moves relative to it), the player's start
    // position and the floor.
    static void BuildStartLevel()
    {
        var root = new GameObject("Start");
        root.SetActive(false);
        root.AddComponent<GameLevel>().info = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level, StartLevelID);
        Child(root.transform, "Actions", typeof(LevelActionSequenceManager));
        Child(root.transform, "Objects", typeof(LevelInteractiveObjectsManager));
        Child(root.transform, "StartPosition", typeof(StartPosition));
        Physics.castHandler = Floor;
        Child(root.transform, "Connectors", typeof(LevelConnectorManager));
        Component camera = Child(Child(root.transform, "Cameras", typeof(LevelCameraManager)).transform, "StartCamera", typeof(StaticCamera));
        Child(camera.transform, "Camera", typeof(Camera));
        Child(root.transform, "Critters", typeof(CritterManager));
        root.SetActive(true);
    }

    // The start level's floor, the plane y = 0: a cast down from above it hits it within reach.
    static bool Floor(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hit)
    {
        float distance = ray.direction.y < 0f ? ray.origin.y / -ray.direction.y : -1f;
        hit = new RaycastHit { point = ray.origin + ray.direction * distance, normal = Vector3.up };
        return distance >= 0f && distance <= maxDistance;
    }

    // ---- the floating texts ----
    // The text manager's pop-up texts (the item and money notices over the world) with their
    // prompt prefab, and the GUI's canvas they float on.
    static void FloatingText(GameObject root)
    {
        var gui = root.GetComponentInChildren<GUIManager>(true);
        gui.m_floatingTextCanvas = Child<Canvas>(gui, "FloatingTextCanvas");
        BattleDamagePrompt prompt = Prefab<BattleDamagePrompt>("DamagePrompt");
        Set(prompt, "m_worldToScreen", prompt.gameObject.AddComponent<WorldToScreen>());
        Set(prompt, "m_template", prompt.gameObject.AddComponent<GUITemplate>());
        Set(prompt, "m_offsetMover", Child<RectTransform>(prompt, "Offset"));
        Set(prompt, "m_canvasGroup", prompt.gameObject.AddComponent<CanvasGroup>());
        var text = root.GetComponentInChildren<UtilityTextManager>(true);
        var popUps = Child<BattleDamageNumbersManager>(text, "PopUpText");
        Set(popUps, "m_damagePromptPrefab", prompt);
        Set(text, "m_popTextManager", popUps);
    }

    // ---- the shop menu ----
    // The shop's window: its menu over the list of the items for sale (one button each), the
    // buy/sell tabs and panels and the item detail; then the crafting menu.
    static void TradeMenus(GUIManager gui)
    {
        GUIWindow window = Prefab<GUIWindow>("ShopMenu");
        window.gameObject.AddComponent<GUITemplate>();
        ShopMenu shop = Blank(window.gameObject.AddComponent<ShopMenu>());
        GUIMenuController controller = Child<GUIMenuController>(window, "Menu");
        controller.eventReceiver = window.transform;
        GUITemplateList list = TemplateList(controller, "BuyList");
        controller.buttons.Add(list.GetComponent<RectTransform>());
        Set(shop, "controller", controller);
        Set(shop, "buyList", list);
        Set(shop, "m_buyPanel", Child<RectTransform>(window, "BuyPanel").gameObject);
        Set(shop, "m_sellPanel", Child<RectTransform>(window, "SellPanel").gameObject);
        Set(shop, "tabs", Child<GUITemplate>(window, "Tabs"));
        Set(shop, "itemDetail", Child<GUITemplate>(window, "ItemDetail"));
        gui.menus.Add(new MenuSettings { ID = MenuID.Shop, prefab = window });
        CraftingMenu(gui);
    }

    // ---- the crafting menu ----
    // The crafting manager's inventory and the item types it takes materials from, and the
    // crafting window: its menu over the list of the recipes (one button each), the shop's and
    // the recipe's details and the recipe's materials.
    static void CraftingMenu(GUIManager gui)
    {
        var crafting = gui.transform.parent.GetComponentInChildren<CraftingManager>(true);
        Set(crafting, "inventoryManager", gui.transform.parent.GetComponentInChildren<InventoryManager>(true));
        crafting.craftingItemTypes = new[] { InventoryManager.ItemType.Material };
        GUIWindow window = Prefab<GUIWindow>("CraftingMenu");
        CraftingMenu menu = Blank(window.gameObject.AddComponent<CraftingMenu>());
        menu.controller = Child<GUIMenuController>(window, "Menu");
        menu.controller.eventReceiver = window.transform;
        menu.recipeList = TemplateList(menu.controller, "RecipeList");
        menu.controller.buttons.Add(menu.recipeList.GetComponent<RectTransform>());
        menu.materialList = TemplateList(window, "MaterialList");
        menu.craftingShopDetails = Child<GUITemplate>(window, "ShopDetails");
        menu.recipeDetail = Child<GUITemplate>(window, "RecipeDetail");
        gui.menus.Add(new MenuSettings { ID = MenuID.Crafting, prefab = window });
    }

    // A GUI list with the item it clones.
    static GUITemplateList TemplateList(Component parent, string name)
    {
        RectTransform list = Child<RectTransform>(parent, name);
        Child<RectTransform>(list, "Item").gameObject.AddComponent<GUITemplate>();
        return Blank(list.gameObject.AddComponent<GUITemplateList>());
    }

    // ---- the title menu, as the player works it ----
    // Presses Start and a key at the start slides and the press-start prompt until the main menu
    // has the focus, then moves its cursor to the named main menu button with Down and presses
    // Action. False if the main menu never came or the button is not shown.
    public static bool ClickTitleButton(string button, int frameLimit = 300)
    {
        GUIMenuController main = UnityEngine.Object.FindObjectOfType<TitleMenu>().transform.Find("MainMenu").GetComponent<GUIMenuController>();
        for (int frame = 0; frame < frameLimit && !(main.gameObject.activeInHierarchy && main.IsFocused); frame++)
        {
            Input.SetKey(KeyCode.Return, frame % 2 == 0);
            Rewired.ReInput.SetButton(Button(InputManager.ButtonType.Start), frame % 2 == 0);
            EngineLoop.Step();
        }
        Input.SetKey(KeyCode.Return, false);
        Rewired.ReInput.SetButton(Button(InputManager.ButtonType.Start), false);
        EngineLoop.Step();
        int index = main.CurrentButtonList.FindIndex(b => b.name == button);
        if (!main.IsFocused || index < 0) return false;
        Choose(main, index);
        return true;
    }

    // Moves the menu's cursor to its button at index with Down and presses Action.
    public static void Choose(GUIMenuController menu, int index)
    {
        for (int presses = 0; presses < menu.CurrentButtonList.Count && menu.CurrentIndex != index; presses++)
            Press(InputManager.ButtonType.Down);
        Press(InputManager.ButtonType.Action);
    }

    // The player presses and releases a button (one frame down, then up).
    public static void Press(InputManager.ButtonType button)
    {
        Rewired.ReInput.SetButton(Button(button), true);
        EngineLoop.Step();
        Rewired.ReInput.SetButton(Button(button), false);
        EngineLoop.Step();
    }

    // Boots the game, clicks New Game on its title menu and plays until the start level is in.
    public static bool NewGame(string persistentDataPath, Action<string> print)
    {
        return Boot(persistentDataPath, print) && ClickTitleButton("NewGame") && PlayUntilInLevel(print);
    }

    // Runs frames until the game plays in a loaded level; prints each game state passed through.
    public static bool PlayUntilInLevel(Action<string> print, int frameLimit = 1200)
    {
        return RunUntil(InLevel, print, frameLimit, GameManager.CurrentGameState);
    }

    public static bool InLevel()
    {
        return GameManager.CurrentGameState == GameManager.GameState.Playing && GameManager.LevelManager.currentLevel != null
            && GameManager.LevelManager.currentLevel.Initialized;
    }
}
