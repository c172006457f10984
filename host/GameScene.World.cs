using UnityEngine;
using UnityEngine.UI;

// The menus and windows the world's objects open: the save point's save menu, the
// warp gate's save menu with its warp page, a field tile's seed prompt and the items-received window.
public static partial class GameScene
{
    static void WireWorld(GameObject root)
    {
        var gui = root.GetComponentInChildren<GUIManager>(true);
        gui.menus.Add(new MenuSettings { ID = MenuID.Save, prefab = SaveMenu("SaveMenu") });

        // The warp gate's menu: a save menu with its warp page, a menu over the list of the
        // activated warps that sends its clicks to the page.
        GUIWindow warpGate = SaveMenu("WarpGateMenu");
        var warps = Child<WarpMenu>(warpGate, "Warps");
        Set(warps, "m_template", warps.gameObject.AddComponent<GUITemplate>());
        Set(warps, "m_menu", ListMenu(warps, warps.transform));
        warps.gameObject.SetActive(false);
        warpGate.GetComponent<SaveMenu>().m_warpSubMenu = warps;
        gui.menus.Add(new MenuSettings { ID = MenuID.Warp, prefab = warpGate });
        SeedPrompt(gui);

        // The items-received window: its frame with the list of the items (an item cloned per
        // entry) and the money panel.
        var items = Prefab<TextWindow>("ItemsReceivedWindow");
        items.gameObject.AddComponent<GUITemplate>();
        var frame = Child<RectTransform>(items, "Window");
        TemplateList(frame, "ItemsList");
        Child<TMPro.TextMeshProUGUI>(Child<RectTransform>(frame, "DalerPanel"), "Daler");
        root.GetComponentInChildren<TextWindowManager>(true).itemsReceivedPrefab = items;
    }

    // A save menu's window: the root page, a menu over its four buttons (continue, with the
    // current file's name; the slots page; warp; save and quit) that take the player's input, and
    // the slots page, a menu over the list of the saves.
    static GUIWindow SaveMenu(string name)
    {
        var window = Prefab<GUIWindow>(name);
        SaveMenu menu = Blank(window.gameObject.AddComponent<SaveMenu>());
        menu.m_menuRoot = Child<RectTransform>(window, "Root");
        var rootMenu = Blank(menu.m_menuRoot.gameObject.AddComponent<GUIMenuController>());
        rootMenu.handleInput = true;
        rootMenu.eventReceiver = window.transform;
        System.Func<string, UnityEngine.Events.UnityAction, Button> button = (label, click) =>
        {
            RectTransform rect = MenuButton(menu.m_menuRoot, label, click);
            rootMenu.buttons.Add(rect);
            return rect.GetComponent<Button>();
        };
        menu.m_continueButton = button("Continue", menu.SaveAndContinue);
        menu.m_continueButtonLocalizer = Child<TextLocalizer>(menu.m_continueButton, "Text");
        menu.m_slotsButton = button("Slots", menu.SaveMenu_Open);
        menu.m_warpButton = button("Warp", menu.Warp);
        button("Quit", menu.SaveAndQuit);
        menu.m_slotsMenu = Child<RectTransform>(window, "Slots");
        menu.m_slotsMenu.gameObject.AddComponent<GUITemplate>();
        ListMenu(menu.m_slotsMenu, window.transform);
        menu.m_slotsMenu.gameObject.SetActive(false);
        return window;
    }

    // A menu that takes the player's input over the list (ItemList, its item cloned per entry) on
    // the object given, sending its clicks to the receiver.
    static GUIMenuController ListMenu(Component parent, Transform receiver)
    {
        var menu = Blank(parent.gameObject.AddComponent<GUIMenuController>());
        menu.handleInput = true;
        menu.eventReceiver = receiver;
        menu.buttons.Add(TemplateList(parent, "ItemList").GetComponent<RectTransform>());
        return menu;
    }

    // A field tile's seed prompt: its menu over the list of the seeds (one button each; the prompt
    // passes it the player's input), the chosen seed's name and description and the tabs above,
    // and the current plant's; placed over the tile. The harvest manager's buttons for the tile's
    // actions: Action harvests, plants and waters, Cancel uproots.
    static void SeedPrompt(GUIManager gui)
    {
        var window = Prefab<GUIWindow>("SeedPrompt");
        var prompt = Blank(window.gameObject.AddComponent<HarvestingPromptMenu>());
        prompt.controller = Child<GUIMenuController>(window, "Menu");
        prompt.controller.eventReceiver = window.transform;
        prompt.submenuButtonList = TemplateList(prompt.controller, "Seeds");
        prompt.controller.buttons.Add(prompt.submenuButtonList.GetComponent<RectTransform>());
        prompt.currentSeedTemplate = Child<GUITemplate>(window, "Seed");
        prompt.currentPlantTemplate = Child<GUITemplate>(window, "Plant");
        prompt.promptRoot = window.gameObject.AddComponent<WorldToScreen>();
        gui.menus.Add(new MenuSettings { ID = MenuID.HarvestingTile, prefab = window });

        var harvest = gui.transform.parent.GetComponentInChildren<HarvestManager>(true);
        foreach (SpudTile.SpudTileActions action in new[] { SpudTile.SpudTileActions.Harvest, SpudTile.SpudTileActions.Plant, SpudTile.SpudTileActions.Water, SpudTile.SpudTileActions.Uproot })
            harvest.m_actionsInfo[action] = Blank(new HarvestActionInfo { m_button = action == SpudTile.SpudTileActions.Uproot ? InputManager.ButtonType.Cancel : InputManager.ButtonType.Action });
    }
}
