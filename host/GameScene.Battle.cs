using System;
using System.Reflection;
using TMPro;
using UnityEngine;

// The battle's player side: the utility actions the battle controls' inspector holds, the
// parts of the battle GUI its turns show, and the victory screen.
public static partial class GameScene
{
    static void WireBattleControls(GameObject root)
    {
        BattleControls controls = root.GetComponentInChildren<BattleManager>(true).controls;
        // One utility per action button (Action, Cancel, AltAction, Menu); in the special stance
        // its exit takes the stance change's place. The right bumper changes stance (exits the
        // special one), the left enters the special stance.
        Set(controls, "m_utilities", Utilities(AbilityManager.UtilityAction.Flee, AbilityManager.UtilityAction.Wait, AbilityManager.UtilityAction.Swap, AbilityManager.UtilityAction.Stance));
        Set(controls, "m_specialUtilityActions", Utilities(AbilityManager.UtilityAction.Flee, AbilityManager.UtilityAction.Wait, AbilityManager.UtilityAction.Swap, AbilityManager.UtilityAction.Exit_Special));
        Set(controls, "m_rbAction", Utilities(AbilityManager.UtilityAction.Stance).GetValue(0));
        Set(controls, "m_rbActionInSpecialMode", Utilities(AbilityManager.UtilityAction.Exit_Special).GetValue(0));
        Set(controls, "m_lbAction", Utilities(AbilityManager.UtilityAction.Special).GetValue(0));
        var gui = root.GetComponentInChildren<GUIManager>(true);
        BattleMenuParts(gui.battleCanvasPrefab.GetComponent<BattleMenu>());
        VictoryMenu(gui);
    }

    // What the battle GUI's player side shows: the fade in and out of the shortcut bar, the
    // submenu selector and the ability card, the cursor over a target with its name, and the
    // ability pages' pips (a toggle each).
    static void BattleMenuParts(BattleMenu menu)
    {
        menu.fadeInAnimation = new AnimationClip { name = "FadeIn" };
        menu.fadeOutAnimation = new AnimationClip { name = "FadeOut" };
        foreach (GUITemplate faded in new[] { menu.shortcutBar, menu.m_submenuSelector, menu.abilityInfoCard })
        {
            var animation = faded.gameObject.AddComponent<Animation>();
            animation.AddClip(menu.fadeInAnimation, menu.fadeInAnimation.name);
            animation.AddClip(menu.fadeOutAnimation, menu.fadeOutAnimation.name);
        }
        var cursor = Prefab<WorldToScreen>("TargetCursor");
        Child<TextMeshProUGUI>(Child<GUITemplate>(cursor, "Template"), "Name");
        menu.cursor = cursor;
        menu.pagePips = Child<PagePips>(menu, "PagePips");
        menu.pagePips.gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
        menu.pagePips.m_pipPrefab = Prefab<UnityEngine.UI.Toggle>("Pip").gameObject;
        menu.pagePips.m_pipPrefab.AddComponent<RectTransform>();
    }

    // The battle controls' utility entries (a class of their own), as the inspector lists them.
    static Array Utilities(params AbilityManager.UtilityAction[] actions)
    {
        Type type = typeof(BattleControls).GetNestedType("BattleControlUtilityAction", BindingFlags.NonPublic);
        Array utilities = Array.CreateInstance(type, actions.Length);
        for (int i = 0; i < actions.Length; i++)
        {
            object utility = Blank(Activator.CreateInstance(type, true));
            Set(utility, "m_action", actions[i]);
            utilities.SetValue(utility, i);
        }
        return utilities;
    }

    // The victory screen: its window and template with the two pairs' panels and a panel per
    // party slot, the XP and money earned, the loot list, and the menu whose Action confirms it.
    static void VictoryMenu(GUIManager gui)
    {
        var window = Prefab<GUIWindow>("BattleVictory");
        window.gameObject.AddComponent<GUITemplate>();
        foreach (string panel in new[] { "Pair1", "Pair2", "P1Panel", "P2Panel", "P3Panel", "P4Panel" })
            Child<RectTransform>(window, panel).gameObject.AddComponent<GUITemplate>();
        Child<TextMeshProUGUI>(window, "XPEarned");
        Child<TextMeshProUGUI>(window, "DalerEarned");
        TemplateList(Child<RectTransform>(window, "ItemPanel"), "ItemsList");
        Blank(window.gameObject.AddComponent<BattleVictoryMenu>());
        var menu = Child<GUIMenuController>(window, "Menu");
        menu.handleInput = true;
        menu.eventReceiver = window.transform;
        gui.menus.Add(new MenuSettings { ID = MenuID.BattleVictory, prefab = window });
    }
}
