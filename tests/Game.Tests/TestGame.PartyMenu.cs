using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The party menu as the player works it.
static partial class TestGame
{
    // Presses Menu (when the party menu is closed), then Down along the top menu to the page's
    // button and Action; the party menu.
    public static PartyMenu OpenPage(MenuMode mode)
    {
        PartyMenu menu = GameManager.GUIManager.GetPartyMenu();
        if (menu == null || !menu.IsOpen)
        {
            GameScene.Press(InputManager.ButtonType.Menu);
            EngineLoop.Step(10);
            menu = GameManager.GUIManager.GetPartyMenu();
        }
        GameScene.Choose(menu.topMenu, (int)mode);
        return menu;
    }

    // The texts of a page's list (the names of its entries shown).
    public static string[] Listed(PartyMenu menu, MenuMode mode, string list)
    {
        var items = menu.modeTemplates[(int)mode].transform.Find(list).GetComponent<GUITemplateList>();
        var names = new List<string>();
        for (int i = 0; i < items.Count; i++) names.Add(items.ItemTemplates[i].GetComponentInChildren<TextMeshProUGUI>(true).text);
        return names.ToArray();
    }
}
