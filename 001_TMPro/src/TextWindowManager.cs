/*
 * Creates and tracks on-screen text windows for game messages such as party changes, items gained
 * or lost, restored stats and character remarks. Each Show method builds a LocalizationInfo,
 * either through GameManager.TextManager or through a LocalizationInfo constructor. It then
 * instantiates one of three prefabs, records the new window in textWindows and calls
 * ShowDialogWindow on it. A window stays in that list until TextFinished removes and destroys it,
 * or until CloseAllWindows or Reset destroys every tracked window, so IsVisible reports whether
 * any window created here is still tracked. The Get methods are public as well and return text
 * without opening a window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextWindowManager : BaseGameManager
{
    public TextWindow textWindowPrefab;
    public TextWindow modalWindowPrefab;
    public TextWindow itemsReceivedPrefab;

    /// <summary>
    /// Every window instantiated by GetTextWindow, GetModalWindow or GetItemsWindow is added here;
    /// entries leave only through TextFinished or CloseAllWindows.
    /// </summary>
    private List<TextWindow> textWindows = new List<TextWindow>();

    public bool IsVisible
    {
        get { return textWindows.Count > 0; }
    }

    public void ShowPartyMemberJoinedText(BaseCharacter character, TextWindow.TextFinished finishedHandler)
    {
        ShowDialog(finishedHandler, GetPartyMemberJoinedText(character), TextWindow.Type.Input_Close, Position.Center);
    }

    private LocalizationInfo GetPartyMemberJoinedText(BaseCharacter character)
    {
        return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Joined_Party, character);
    }

    public void ShowPartyMemberLeftText(BaseCharacter character, TextWindow.TextFinished finishedHandler)
    {
        ShowDialog(finishedHandler, GetPartyMemberLeftText(character), TextWindow.Type.Input_Close, Position.Center);
    }

    private LocalizationInfo GetPartyMemberLeftText(BaseCharacter character)
    {
        return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Left_Party, character);
    }

    /// <summary>
    /// Forwards to ShowItemsReceived, which fills the items prefab's template instead of passing a
    /// text.
    /// </summary>
    public void ShowItemsReceivedText(List<GameItem> items, int daler, TextWindow.TextFinished finishedHandler)
    {
        ShowItemsReceived(items, daler, finishedHandler);
    }

    /// <summary>
    /// Picks the template by quantity: 1 uses the singular form, and above 1 the multiple form with
    /// the count, so a stack of 3 gives Item_Received_Multiple_Simple with 3. Zero or negative
    /// quantities give null, which callers have to handle.
    /// </summary>
    public LocalizationInfo GetItemText(GameItem item)
    {
        if (item.Quantity == 1)
        {
            return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Received_Simple, item.DatabaseItem, item.Quantity);
        }
        else
            if (item.Quantity > 1)
        {
            return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Received_Multiple_Simple, item.DatabaseItem, item.Quantity);
        }
        else
        {
            return null;
        }
    }

    public LocalizationInfo GetMoneyText(int money)
    {
        return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Currency_Found, money);
    }

    public LocalizationInfo GetAwardedXP(int xp)
    {
        return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.XP_Recieved, xp);
    }

    /// <summary>
    /// Builds a header line, then the item lines from GetItemsListText; the currency line is
    /// appended only for a positive daler, so 0 or a negative amount adds nothing.
    /// </summary>
    public LocalizationInfo GetItemsReceivedText(List<GameItem> items, int daler = 0)
    {
        var text = GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Items_Received);

        text.AddLine(GetItemsListText(items));

        if (daler > 0)
        {
            text.AddLine(GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Currency_Found, daler));
        }

        return text;
    }

    /// <summary>
    /// Lines come in this order: mutation section, upgrade section, then the harvested items. Each
    /// section appears only when its flag is set, while the harvested list is appended
    /// unconditionally.
    /// </summary>
    public LocalizationInfo GetHarvestResultText(HarvestResult result)
    {
        LocalizationInfo text = new LocalizationInfo();

        if (result.m_mutated)
        {
            text.AddLine(GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Plant_Mutated));
            text.AddLine(GetItemsListText(result.m_mutatedItems));
        }

        if (result.m_upgraded)
        {
            text.AddLine(GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Plant_Upgraded));
            text.AddLine(GetItemsListText(result.m_upgradedItems));
        }

        text.AddLine(GetItemsListText(result.m_harvestedItems));

        return text;
    }



    public LocalizationInfo GetItemsListText(List<GameItem> items)
    {
        var text = new LocalizationInfo();

        // Items with quantity 0 or less are skipped rather than producing a line, so the result
        // can hold fewer lines than there are items.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].Quantity == 1)
            {
                text.AddLine(GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Received_Simple, items[i].DatabaseItem, items[i].Quantity));
            }
            else
                if (items[i].Quantity > 1)
            {
                text.AddLine(GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Received_Multiple_Simple, items[i].DatabaseItem, items[i].Quantity));
            }
        }
        return text;
    }

    public void ShowItemReceivedText(GameItem item, TextWindow.TextFinished finishedHandler)
    {
        // Wraps the single item in a list with no currency so it goes through the same
        // items-window path as ShowItemsReceivedText.
        var items = new List<GameItem>();
        items.Add(item);

        ShowItemsReceived(items, 0, finishedHandler);
    }

    /// <summary>
    /// Unlike GetItemText, this uses the sentence forms Item_Received and Item_Recieved_Plural;
    /// null comes back when DatabaseItem tests false or the quantity is below 1.
    /// </summary>
    public LocalizationInfo GetItemReceivedText(GameItem gameItem)
    {
        var item = gameItem.DatabaseItem;

        if (item)
        {
            if (gameItem.Quantity == 1)
            {
                return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Received, item);
            }
            else
                if (gameItem.Quantity > 1)
            {
                return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Recieved_Plural, item, gameItem.Quantity);
            }
        }
        return null;
    }

    public void ShowItemRemovedText(GameItem item, TextWindow.TextFinished finishedHandler)
    {
        ShowDialog(finishedHandler, GetItemRemovedText(item), TextWindow.Type.Input_Close, Position.Center);
    }

    /// <summary>
    /// Same quantity split as GetItemReceivedText with removal templates: quantity 1 passes only
    /// the item, a quantity above 1 also passes the count, and anything else or a missing database
    /// item gives null.
    /// </summary>
    private LocalizationInfo GetItemRemovedText(GameItem gameItem)
    {
        var item = gameItem.DatabaseItem;

        if (item)
        {
            if (gameItem.Quantity == 1)
            {
                return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Removed, item);
            }
            else
                if (gameItem.Quantity > 1)
            {
                return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_Removed_Plural, item, gameItem.Quantity);
            }
        }
        return null;
    }

    /// <summary>
    /// Shown with Auto_Close, unlike the Input_Close used for the removed and party messages.
    /// </summary>
    public void ShowItemPickedUpText(GameItem item, TextWindow.TextFinished finishedHandler)
    {
        ShowDialog(finishedHandler, GetItemPickedUpText(item), TextWindow.Type.Auto_Close, Position.Center);
    }

    private LocalizationInfo GetItemPickedUpText(GameItem gameItem)
    {
        var item = gameItem.DatabaseItem;

        if (item)
        {
            if (gameItem.Quantity == 1)
            {
                return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_PickedUp, item);
            }
            else
                if (gameItem.Quantity > 1)
            {
                return GameManager.TextManager.GetText(UtilityTextManager.UtilityType.Item_PickedUp_Plural, item, gameItem.Quantity);
            }
        }
        return null;
    }

    public void ShowStatRestoredText(ActionRecoverHealth.RestoreInfo restoreInfo, TextWindow.TextFinished finishedHandler, bool floaty = false)
    {
        ShowDialog(finishedHandler, GetStatRestoredText(restoreInfo), TextWindow.Type.Input_Close, Position.Center);
    }

    public LocalizationInfo GetStatRestoredText(ActionRecoverHealth.RestoreInfo restoreInfo)
    {
        // Any of the three recover flags leads to a health message; with none set, an empty
        // LocalizationInfo is returned instead of null. A full 100 gives Stat_Restored, while 40,
        // for example, gives Stat_Percentage_Restored carrying 40.
        if (restoreInfo.recoverHealth || restoreInfo.recoverSP || restoreInfo.recoverStatusEffects)
        {
            if (restoreInfo.m_healthPercentage == 100)
            {
                return new LocalizationInfo(UtilityTextManager.UtilityType.Stat_Restored, Stats.Main.Health);
            }
            else
            {
                return new LocalizationInfo(UtilityTextManager.UtilityType.Stat_Percentage_Restored, Stats.Main.Health, restoreInfo.m_healthPercentage);
            }
        }
        return new LocalizationInfo();
    }

    public void ShowInfoLineText(UtilityLocalizationData.CharacterInfoKey info, TextWindow.TextFinished finishedHandler)
    {
        // Passes the current visual character's name as the speaker through the private overload
        // that accepts a name.
        ShowDialog(finishedHandler, GetInfoLineText(info), GetInfoLineName(), TextWindow.Type.Input_Close, Position.Center);
    }

    public void ShowMonolouge(int id, TextWindow.TextFinished finishedHandler)
    {
        ShowDialog(finishedHandler, GetMonolougeText(id), TextWindow.Type.Input_Close, Position.Center);
    }

    public void ShowUtility(int id)
    {
        // Passes null as the finished handler and shows the utility text with Auto_Close.
        ShowDialog(null, GetUtilityText(id), TextWindow.Type.Auto_Close, Position.Center);
    }

    public LocalizationInfo GetMonolougeText(int id)
    {
        return new LocalizationInfo(LocalizationManager.UtilityType.Monolouges, id, UtilityLocalizationData.BaseLocalization.Info.Text);
    }

    public LocalizationInfo GetInfoLineText(UtilityLocalizationData.CharacterInfoKey info)
    {
        // Delegates to CharacterInfoLines.GetInfoLine, which picks a random entry for the key and
        // returns null when the key has no entries.
        return GameManager.PlayerManager.m_currentVisualCharacter.m_infoLines.GetInfoLine(info);
    }

    public LocalizationInfo GetInfoLineName()
    {
        return GameManager.PlayerManager.m_currentVisualCharacter.GetLocalizationSelectionName();
    }

    public LocalizationInfo GetUtilityText(int id)
    {
        return new LocalizationInfo(LocalizationManager.UtilityType.Utility, id, UtilityLocalizationData.BaseLocalization.Info.Text);
    }

    public TextWindow ShowModal(TextWindow.TextFinished finishedHandler, TextWindow.TextFinished cancelHandler, LocalizationInfo text)
    {
        // Uses the modal prefab and the longer ShowDialogWindow overload that also takes a cancel
        // handler; the window is returned so callers can keep a reference to it.
        var window = GetModalWindow();

        window.ShowDialogWindow(finishedHandler, text, null, cancelHandler, TextWindow.Type.Input_Close, true, false);

        return window;
    }

    public TextWindow ShowDialog(TextWindow.TextFinished finishedHandler, LocalizationInfo text, TextWindow.Type type, Position position = Position.Center)
    {
        return ShowDialog(finishedHandler, text, null, type, position);
    }

    private TextWindow ShowDialog(TextWindow.TextFinished finishedHandler, LocalizationInfo text, LocalizationInfo name, TextWindow.Type type, Position position = Position.Center)
    {
        // Every call creates a new window and earlier windows are not closed here, so several can
        // be tracked at once.
        var window = GetTextWindow();

        window.ShowDialogWindow(finishedHandler, text, name, type, true);

        return window;
    }

    public TextWindow ShowItemsReceived(List<GameItem> items, int daler, TextWindow.TextFinished finishedHandler)
    {
        var window = GetItemsWindow();

        // The Hashtable maps GUIStrings keys to view data that the template applies in
        // OnUpdateGUI. The currency panel is activated only for a positive daler, so 0 hides it
        // while its text is still set to "0".
        Hashtable data = new Hashtable();

        data.Add(GUIStrings.ItemsList, FoMViews.ItemInfoListView(items, false));
        data.Add(GUIStrings.Daler, daler.ToString());
        data.Add(GUIStrings.DalerPanel, new ViewData(ViewData.Action.SetActive, daler > 0));

        GUITemplate template = window.GetComponent<GUITemplate>();
        template.OnUpdateGUI(data);

        // Text and name are null because the content comes from the template, which is updated
        // above before the window is shown.
        window.ShowDialogWindow(finishedHandler, null, null, TextWindow.Type.Input_Close, true);

        return window;
    }

    private TextWindow GetTextWindow()
    {
        TextWindow window = GameObject.Instantiate(textWindowPrefab);

        textWindows.Add(window);

        return window;
    }

    private TextWindow GetModalWindow()
    {
        TextWindow window = GameObject.Instantiate(modalWindowPrefab);

        textWindows.Add(window);

        return window;
    }

    private TextWindow GetItemsWindow()
    {
        TextWindow window = GameObject.Instantiate(itemsReceivedPrefab);

        textWindows.Add(window);

        return window;
    }

    public void TextFinished(TextWindow window)
    {
        // The Unity bool test skips null references and windows that are already destroyed.
        if (window)
        {
            textWindows.Remove(window);

            GameObject.Destroy(window.gameObject);
        }
    }

    public void CloseAllWindows()
    {
        for (int i = 0; i < textWindows.Count; i++)
        {
            // Entries destroyed elsewhere compare equal to null under Unity's overloaded equality
            // and are skipped.
            if (textWindows[i] != null)
            {
                GameObject.Destroy(textWindows[i].gameObject);
            }
        }
        // The list is cleared after the loop rather than during it, so the indices stay valid
        // while windows are destroyed.
        textWindows.Clear();
    }

    public override void Reset()
    {
        base.Reset();

        // Destroys every tracked window after the base reset, which leaves IsVisible false.
        CloseAllWindows();
    }

    public enum Position
    {
        Left, Center, Right,
        Top_Left, Top_Center, Top_Right,
        Bottom_Left, Bottom_Center, Bottom_Right
    }
}
