using TMPro;
using UnityEngine;

// The party menu's pages as their prefabs hold them: each
// page's template binds its parts by name (the GUIStrings keys), and its menu's buttons are the
// list the player moves along.
public static partial class GameScene
{
    static void PartyMenuPages(PartyMenu menu)
    {
        // Items: the item list on its panel, the consumables panel (its own menu) and the recipe
        // panel with the recipe's materials; the character's status beside them.
        GUIMenuController items = Page(menu, MenuMode.Items, "ItemList", Child<RectTransform>(menu.modeTemplates[(int)MenuMode.Items], "ItemPanel"));
        menu.m_consumablesMenu = Child<GUIMenuController>(items, "ConsumablesPanel");
        menu.m_consumablesMenu.buttons.Add(NamedList(menu.m_consumablesMenu, "ConsumablesList").GetComponent<RectTransform>());
        TemplateList(Child<RectTransform>(items, "RecipePanel"), "RecipeMaterialList");
        Child<GUITemplate>(items, "StatusPanel");

        // Equipment: the weapons of the stance shown, the stance tabs (a menu of their own over
        // the stances list) and the character's status.
        GUIMenuController equipment = Page(menu, MenuMode.Equipment, "ItemList");
        var stances = Child<GUIMenuController>(equipment, "Stances");
        stances.buttons.Add(NamedList(stances, "FriendsList").GetComponent<RectTransform>());
        Child<GUITemplate>(equipment, "StatusPanel");

        // Abilities: the stance tabs over the ability list.
        GUIMenuController abilities = Page(menu, MenuMode.Abilities, "ItemList");
        Child<GUITemplate>(abilities, "TabHeader");
        Child<GUITemplate>(abilities, "StatusPanel");

        // Runes: the rune menu over the rune board (the page's own menu leaves the buttons to
        // it), with the list of the runes that fit the node chosen (a menu of its own, shown while
        // choosing, that sends its clicks to the rune menu), the character's and the rune's panels
        // and the hints.
        GUIMenuController runes = menu.modeTemplates[(int)MenuMode.Runes].GetComponent<GUIMenuController>();
        runes.ignoreButtonPresses = true;
        RuneMenu runeMenu = menu.m_runeMenu = Blank(runes.gameObject.AddComponent<RuneMenu>());
        runeMenu.m_runeMenu = Child<GUIMenuController>(runes, "RuneSelection");
        runeMenu.m_runeMenu.handleInput = true;
        Set(runeMenu.m_runeMenu, "m_initOnStartup", false);
        runeMenu.m_runeMenu.eventReceiver = runes.transform;
        runeMenu.m_runeList = NamedList(runeMenu.m_runeMenu, "RuneList");
        runeMenu.m_runeMenu.buttons.Add(runeMenu.m_runeList.GetComponent<RectTransform>());
        runeMenu.m_runeMenu.gameObject.SetActive(false);
        runeMenu.m_characterInfo = Child<GUITemplate>(runes, "CharacterInfo");
        runeMenu.m_runeInfo = Child<GUITemplate>(runes, "RuneInfo");
        runeMenu.m_characterStrip = menu.characterStrip;
        foreach (string hint in new[] { "Activate", "NoRune", "Rune", "Quit", "ReturnToGame", "ActivateNoCharacter", "SwapNoCharacter" })
            Set(runeMenu, "m_instructions" + hint, Child<RectTransform>(runes, "Instructions" + hint));

        // Friendships: the friends' tabs (a menu over the friends list) over the perks.
        GUIMenuController friendships = Page(menu, MenuMode.Friendships, "ItemList");
        var friends = Child<GUIMenuController>(friendships, "Friends");
        friends.buttons.Add(NamedList(friends, "FriendsList").GetComponent<RectTransform>());

        // The quest log: the quests of the tab shown, the main/side tabs and the quest's panel;
        // the journal: its entries and the text of the one chosen.
        GUIMenuController quests = Page(menu, MenuMode.QuestLog, "QuestLogList");
        Child<GUITemplate>(quests, "FriendsList");
        var questPanel = Child<RectTransform>(quests, "QuestLogPanel");
        Child<TextMeshProUGUI>(questPanel, "Title");
        Child<TextMeshProUGUI>(questPanel, "Text");
        TemplateList(questPanel, "Objectives");
        GUIMenuController journal = Page(menu, MenuMode.GnartsJournal, "QuestLogList");
        Child<TextMeshProUGUI>(journal, "Text");

        // The map: the zones' list, their icons on the world's image, the cursor on the chosen
        // one and the marker of where the party is.
        GUIMenuController map = Page(menu, MenuMode.Map, "ZoneList");
        map.gameObject.AddComponent<MapMenu>().m_directionMarker = Child<RectTransform>(map, "DirectionMarker");
        TemplateList(map, "ZoneIcons");
        Child<RectTransform>(map, "ZoneCursor");
        Child<UnityEngine.UI.Image>(map, "Image");

        // Tutorials: their list.
        Page(menu, MenuMode.Tutorials, "ItemList");
    }

    // A page's menu (the one its template sits on), whose buttons are the named list, made under
    // the parent given (the page itself by default).
    static GUIMenuController Page(PartyMenu menu, MenuMode mode, string list, Component parent = null)
    {
        GUIMenuController page = menu.modeTemplates[(int)mode].GetComponent<GUIMenuController>();
        page.buttons.Add(NamedList(parent ?? page, list).GetComponent<RectTransform>());
        return page;
    }

    // A GUI list whose items show a name.
    static GUITemplateList NamedList(Component parent, string name)
    {
        GUITemplateList list = TemplateList(parent, name);
        Child<TextMeshProUGUI>(list.transform.GetChild(0), "Name");
        return list;
    }

    // The rune board the rune menu shows: the grid's root and the mover its nodes hang
    // under, the node and rune prefabs and the glows between runes, the socket of the node chosen,
    // and the rune manager's error effect and error text; and the interactive tutorial of the runes,
    // two steps showing the language package's GUI text 1, with the window that shows a
    // step's text.
    static void WireRunes(GameObject root)
    {
        var tutorials = root.GetComponentInChildren<TutorialRenderer>(true);
        tutorials.m_runesTutorial = Blank(ScriptableObject.CreateInstance<InteractiveTutorial>());
        tutorials.m_runesTutorial.name = "RunesTutorial";
        for (int step = 0; step < 2; step++)
            tutorials.m_runesTutorial.m_events.Add(new InteractiveTutorialEvents.InteractiveTutorialEvent { m_localizationID = 1 });
        var window = Prefab<GUIWindow>("InteractiveTutorial");
        window.gameObject.AddComponent<GUITemplate>();
        Child<TextMeshProUGUI>(window, "Text");
        tutorials.m_interactiveTutorialPrefab = window;

        var runes = root.GetComponentInChildren<RuneManager>(true);
        var board = (RuneBoardVisualManager)runes.m_runeVisualManager;
        var gridRoot = Child<Transform>(board, "Grid");
        Set(board, "m_gridRoot", gridRoot);
        Set(board, "m_gridMover", Child<Transform>(gridRoot, "Mover"));
        Set(board, "m_currentRuneSocket", Child<Transform>(board, "CurrentRune"));
        Set(board, "m_nodeSize", Vector2.one);
        Set(board, "m_nodePrefab", RuneNode("RuneNode"));
        foreach (string rune in new[] { "Ability", "Perk", "Stat", "Broken", "Origin" })
            Set(board, "m_" + char.ToLower(rune[0]) + rune.Substring(1) + "RunePrefab", VisualRune(rune + "Rune"));
        Set(board, "m_verticalGlowPrefab", Prefab<Transform>("VerticalGlow"));
        Set(board, "m_horizontalGlowPrefab", Prefab<Transform>("HorizontalGlow"));
        runes.m_errorEffectPrefab = EngineLoop.NewAsset("RuneError");
        var error = Prefab<RectTransform>("RuneErrorText");
        error.gameObject.AddComponent<GUITemplate>();
        Child<TextMeshProUGUI>(error, "Text");
        runes.m_errorCanvasPrefab = error.gameObject;
    }

    // A rune grid's node prefab: its highlight and the renderer of its socket's texture.
    static RuneNodeObject RuneNode(string name)
    {
        var node = Prefab<RuneNodeObject>(name);
        Set(node, "m_highlighter", Child<RuneHighlighter>(node, "Highlight"));
        var socket = node.gameObject.AddComponent<MeshRenderer>();
        socket.sharedMaterial = new Material(Shader.Find("Standard")) { name = "Socket" };
        Set(node, "m_renderer", socket);
        return node;
    }

    // A rune's prefab: its mesh, its icon (with the icon's material) and its highlight.
    static VisualRune VisualRune(string name)
    {
        var rune = Prefab<VisualRune>(name);
        Set(rune, "m_runeMesh", rune.gameObject.AddComponent<MeshRenderer>());
        var icon = Child<MeshRenderer>(rune, "Icon");
        icon.sharedMaterial = new Material(Shader.Find("Standard")) { name = "RuneIcon" };
        Set(rune, "m_runeIconMesh", icon);
        Set(rune, "m_highlighter", Child<RuneHighlighter>(rune, "Highlight"));
        return rune;
    }
}
