/*
 * Drives the in-game party menu: a top menu of modes, where each mode shows the GUITemplate stored
 * in modeTemplates at the index of its MenuMode value, plus a character strip and one shared
 * cursor. Open pushes HandleInput onto the input manager. When HandleInput is called, it reads a
 * MenuAction, refreshes the character strip and passes the action to UpdateCurrentMenu.
 * UpdateCurrentMenu feeds the action to currentMenu, then calls the handler for the current mode
 * and moves the cursor. SetMode hides the previous template, shows the new one and resets shared
 * selection state such as the pending swap and the pending assignments. Button callbacks arrive
 * through OnButtonClicked, OnCancelClicked and OnAltClicked, and Equipment mode previews weapons
 * on the real character until a cached snapshot restores them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Fabric;

public class PartyMenu : MonoBehaviour
{
	[Header("Internal References")]
	public RectTransform menuCursor;
    public GUIMenuController topMenu;
    public GUIMenuController mainCharacterMenu;
    public GUIMenuController reserveCharacterMenu;
    public GUIMenuController m_consumablesMenu;
    /// <summary>
    /// The controller that receives navigation. In this class only ActivateMenu and ActivateSubMenu
    /// reassign it, and most handlers read its CurrentIndex and PreviousIndex as the current
    /// selection.
    /// </summary>
    public GUIMenuController currentMenu;
	public GUITemplate partyMenuTemplate;
    public CharacterStripMenu characterStrip;
	public RectTransform m_changeCharacterInstructions;
	public RectTransform m_runeMenuButton;
	public RectTransform m_pairsMenuButton;
	public RectTransform m_friendshipMenuButton;
	public RectTransform m_tutorialsMenuButton;
	public RectTransform m_gnartsJournalButton;
	public RectTransform m_questLogMenuButton;
	public RectTransform m_bestiaryMenuButton;
	public RectTransform m_equipmentMenuButton;
	public RectTransform m_mapMenuButton;
    public RectTransform m_quitGameButton;
    public RuneMenu m_runeMenu;
    public LanguageMenu m_languageMenu;
    public ControlsMenu m_controlsMenu;

    /// <summary>
    /// Indexed by casting a MenuMode to int, so the list order must follow the enum order. SetMode
    /// reads modeTemplates[(int)newMode] without a bounds check.
    /// </summary>
    [EnumListAttribute(typeof(MenuMode))]
    public List<GUITemplate> modeTemplates;

	[Header("Prompts")]
	public GUIConfirmPrompt m_confirmPrompt;
	public GUIConfirmPrompt m_okPrompt;

	//Keep track of previous indices so when new index is selected, views get updated
	MenuMode currentMode = MenuMode.Max;
    /// <summary>
    /// Set from the top menu button number in OnButtonClicked_TopMenu and reset to Max at the start
    /// of every accepted SetMode.
    /// </summary>
    MenuMode targetMode = MenuMode.Max;
	int currentItemIndex;
	/// <summary>
	/// Holds the alphabetically sorted items of the current non-consumable tab, filled by
	/// RefreshItemList. The consumables tab reads OrderedConsumables from the inventory instead.
	/// </summary>
	List<GameItem> currentItemList = new List<GameItem>();

    /// <summary>
    /// The selected stance tab in Abilities mode. HandleCharacterStrip clamps it to the new
    /// character's stance count when the character changes.
    /// </summary>
    int currentStanceIndex;
    List<AbilityInfoStat> currentAbilities = new List<AbilityInfoStat>();
	/// <summary>
	/// -1 means no row has been handled yet. The Tutorials, journal, quest log and map handlers
	/// compare it with CurrentIndex to tell when a row is newly highlighted, so the reset in
	/// SetMode makes the first call after a mode change clear the "new" flag of the starting row.
	/// </summary>
	int lastMenuIndex = -1;
	int m_currentTutorialSlideIndex = 0;
	TutorialEvent m_currentTutorial = null;
	int m_currentQuestTypeIndex;

	//Current Character stuff
	public GameCharacter currentCharacter;
    public int currentCharacterIndex;
	public int m_currentCharacterStance = 0;
    GameCharacter swapCharacter;
    RectTransform swapCharacterPanel;
    Vector3 m_swapToPosition;

    //Assign stuff
    AbilityInfoStat assignAbility = null;
    GameItem assignItem = null;

    //Perks friends list
    GUITemplateList perksFriendsList;

	VideoInfo m_currentMovie = null;

    /// <summary>
    /// The order of this array is the tab order of Items mode. currentItemTypeIndex indexes it, and
    /// GetNewItemTypes keys its "new" markers by position in it.
    /// </summary>
    InventoryManager.ItemType[] visibleItemTypes = { InventoryManager.ItemType.Consumable, InventoryManager.ItemType.Ammo,
                                                     InventoryManager.ItemType.Rune, InventoryManager.ItemType.Material,
                                                     InventoryManager.ItemType.SpudSeed, InventoryManager.ItemType.Recipe,
													 InventoryManager.ItemType.Quest };
    int currentItemTypeIndex;
    /// <summary>
    /// No bounds check. HandleTabHeader wraps currentItemTypeIndex inside the array length, but
    /// SetTabHeader_Items(int) takes its index from the caller as it is.
    /// </summary>
    InventoryManager.ItemType currentItemType
    {
        get
        {
            return visibleItemTypes[currentItemTypeIndex];
        }
    }

	/// <summary>
	/// ActivateSubMenu sets this, and UpdateCurrentMenu resets it at the start of each call.
	/// </summary>
	bool m_submenuActivatedThisFrame = false;

	//GUI
	GameObject m_background;
	GUITemplate m_backgroundTemplate;
	/// <summary>
	/// The window animation and the raycaster are toggled together: Open enables pointer input on
	/// the menu and Close disables it.
	/// </summary>
	[SerializeField]
	GUIWindow m_window;
	[SerializeField]
	UnityEngine.UI.GraphicRaycaster m_interactivity;
	Transform m_parentCanvas;

	//Curent Party Stats
	bool showStatus = false;
    bool showChangeCharacter;

    //Equipment
    Stats.SavedStats m_equipmentSavedStats;
    GameCharacter m_cachedCharacter;
    int m_cachedStanceID;
    BaseWeapon m_cachedWeapon;

	/// <summary>
	/// Starts true, so the menu counts as closed until Open runs. UpdateCurrentMenu stops after the
	/// menu-level step while this is set.
	/// </summary>
	bool m_closed = true;
    public bool IsOpen { get { return !m_closed; } }

    /// <summary>
    /// Runs Init as soon as the component wakes, so every mode template is hidden before the first
    /// Open.
    /// </summary>
    public void Awake()
    {
        Init();
    }

	/// <summary>
	/// Needs a Canvas among the parents, because the lookup below dereferences the result. The
	/// canvas transform is later used by MoveCursorTo to place the cursor.
	/// </summary>
	public void Init()
	{
		//Find root canvas
		m_parentCanvas = GetComponentInParent<Canvas>().transform;

		// Hides every mode template; SetMode later activates the one it needs. Null entries are
		// skipped, so the list may have gaps for modes without a template.
		foreach (GUITemplate inactiveTemplate in modeTemplates)
		{
			if (inactiveTemplate)
			{
				inactiveTemplate.gameObject.SetActive(false);
			}
		}

		// Hides the quit button on setups where GameManager.CanQuit is false. Quit checks the same
		// condition again before prompting.
		if (!GameManager.CanQuit())
		{
			m_quitGameButton.gameObject.SetActive(false);
		}
	}

    public void Open()
    {
        // Cleared first because SetMode calls UpdateCurrentMenu, which stops early while m_closed
        // is true.
        m_closed = false;
		// Cleared so that ValidateCurrentCharacter inside SetMode picks the first occupied main
		// party slot again. SetMode then copies the strip's character into this field.
		currentCharacter = null;
        // Button visibility is refreshed before SetMode so that modes that became available or
        // unavailable since the last opening are shown correctly.
        UpdateModeButtons();
        SetMode(MenuMode.Party);
        // Set after SetMode(Party) has made topMenu current, so the cursor starts on the first top
        // button.
        topMenu.CurrentIndex = 0;

        // Paired with the PopHandler calls in Close and ConfirmExitToTitle. Input reaches
        // HandleInput only while this handler is on the stack.
        GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);
		GameManager.GameEventsManager.SetPresence(EarthlockPresence.PresenceType.Menu_Game);

		m_window.Open();

		m_interactivity.enabled = true;
        characterStrip.Open();

		// Done after the window opens, so the "new" markers on the top buttons reflect the state
		// at opening time.
		UpdatePartyNewIcons();

		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Menu_Opened);
    }

    /// <summary>
    /// Walks all MenuMode values, including Max, and shows or hides each mode's button according to
    /// CanSetMode.
    /// </summary>
    void UpdateModeButtons()
    {
        var modes = (MenuMode[])Enum.GetValues(typeof(MenuMode));
        for (int i = 0; i < modes.Length; i++)
        {
            SetModeEnabled(modes[i], CanSetMode(modes[i]));
        }
    }

    /// <summary>
    /// Only modes that have a dedicated button field are toggled. Party, Items, Abilities,
    /// Settings, Max and any value without a case are left unchanged.
    /// </summary>
    void SetModeEnabled(MenuMode menuMode, bool enabled)
    {
        switch (menuMode)
        {
            case MenuMode.Pairs:
                m_pairsMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Party:
                break;
            case MenuMode.Items:
                break;
            case MenuMode.Abilities:
                break;
            case MenuMode.Friendships:
                m_friendshipMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Runes:
                m_runeMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Tutorials:
                m_tutorialsMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Map:
                m_mapMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.GnartsJournal:
                m_gnartsJournalButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.QuestLog:
                m_questLogMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Settings:
                break;
            case MenuMode.Bestiary:
                m_bestiaryMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Equipment:
                m_equipmentMenuButton.gameObject.SetActive(enabled);
                break;
            case MenuMode.Max:
                break;
        }
    }

    /// <summary>
    /// Outside a story game every mode is allowed. In a story game, Pairs needs more than one party
    /// member, the modes listed below ask their managers, and any other mode is allowed.
    /// </summary>
    bool CanSetMode(MenuMode mode)
    {
		if (!GameManager.IsStoryGame)
		{
			return true;
		}

        switch (mode)
        {
			case MenuMode.Pairs:
				return GameManager.PartyManager.GetEntireParty().Count > 1;
			case MenuMode.Runes:
				return GameManager.RuneManager.RunesEnabled();
			case MenuMode.Tutorials:
                return GameManager.TutorialRenderer.TutorialsEnabled();
            case MenuMode.Map:
                return GameManager.MapManager.MapVisible();
			case MenuMode.Friendships:
				return GameManager.PartyManager.HasFriendships();
			case MenuMode.GnartsJournal:
				return GameManager.JournalManager.JournalEnabled();
			case MenuMode.Bestiary:
				return GameManager.BestiaryManager.BestiaryEnabled();
			case MenuMode.Equipment:
				return GameManager.PartyManager.EquipmentEnabled();
            default:
                return true;
        }
    }

    /// <summary>
    /// Tears the menu down in a fixed order: it closes the background and notifies the GUI manager,
    /// marks the menu closed, closes the prompts, strip and window, disables pointer input, and
    /// pops the input handler. It then restores level presence, clears the new-entry records held
    /// by NewEntryManager and saves the settings. Null checks let Close run even when some
    /// references are missing.
    /// </summary>
    public void Close()
    {
		GameManager.GUIManager.CloseBackground();

		GameManager.GUIManager.PartyMenuClosed();

		m_closed = true;

        // Reactivates the current menu's GameObject, whichever menu was focused when the menu
        // closed.
        if (currentMenu)
        {
            currentMenu.gameObject.SetActive(true);
        }

		if (m_confirmPrompt != null)
		{
			m_confirmPrompt.Close();
		}

		if (m_okPrompt != null)
		{
			m_okPrompt.Close();
		}

        if (characterStrip)
        {
            characterStrip.Close();
        }

		if (m_window)
		{
			m_window.Close();
		}

		if (m_interactivity)
        {
            m_interactivity.enabled = false;
        }
		
        GameManager.InputManager.PopHandler(HandleInput);

		GameManager.GameEventsManager.SetLevelPresence();

		GameManager.NewEntryManager.ClearEntries();

		GameManager.SettingsManager.SaveSettings();

		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Menu_Closed);
	}

    /// <summary>
    /// Int overload for callers that can only pass a number, such as inspector-bound events. The
    /// value is cast directly, so it must be a valid MenuMode.
    /// </summary>
    public void SetMode(int modeInt)
    {
        SetMode((MenuMode)modeInt);
    }

    public void SetMode(MenuMode newMode)
    {
        // Runs before the permission check, so a panel nudged for a pending swap goes back into
        // place even when the mode change is refused.
        CancelSwapCharacter();

        // A refused mode returns here, leaving the current mode, template and menu as they were.
        if (!CanSetMode(newMode))
        {
            return;
        }

		// Refreshes the money shown in the top panel on every accepted mode change.
		UpdateTopPanelTemplate();

        targetMode = MenuMode.Max;

        if (newMode == MenuMode.Party)
        {
            ActivateMenu(topMenu);
        }

        // Pairs has no separate view here. It focuses the main character submenu and then
        // continues as Party, so the Party template is the one shown.
        if (newMode == MenuMode.Pairs)
        {
            ActivateSubMenu(mainCharacterMenu); 
            newMode = MenuMode.Party;
        }

        ValidateCurrentCharacter();

        //Reset assignment
        assignItem = null;
        assignAbility = null;

        swapCharacter = null;

        // Takes the character from the strip after the validation above, so every mode starts on
        // the character the strip shows.
        currentCharacter = characterStrip.currentCharacter;

        GUITemplate newTemplate = modeTemplates[(int)newMode];

		// Hides the previous mode's template. It stops any running iTween on that template and
		// resets its position and scale, so it is back at its neutral transform when shown again.
		if ((int)currentMode < modeTemplates.Count)
		{
			var template = modeTemplates[(int)currentMode];
			if (template != null)
			{
				iTween.Stop(template.gameObject);
				template.transform.localPosition = Vector3.zero;
				template.transform.localScale = Vector3.one;
				template.gameObject.SetActive(false);
			}
		}

        if (newMode == MenuMode.Runes)
        {
            m_runeMenu.Init();
        }

		// Gives the bestiary manager the template's IsNew target and registers UpdateBestiaryView
		// as its selection callback, so that changing the selected creature redraws the name and
		// description. It then draws once immediately.
		if (newMode == MenuMode.Bestiary)
		{
			GameManager.BestiaryManager.Init(newTemplate.GetTarget(GUIStrings.IsNew));
			GameManager.BestiaryManager.m_onSelected = UpdateBestiaryView;
			UpdateBestiaryView();
		}

		newTemplate.gameObject.SetActive(true);

		if (newTemplate.GetComponent<Animation>() != null)
		{
			newTemplate.GetComponent<Animation>().Play("CanvasGroupFadeIn");
		}

		// Only Bestiary and Runes show the shared GUI background; every other mode closes it.
		if (newMode == MenuMode.Bestiary || newMode == MenuMode.Runes)
		{
			GameManager.GUIManager.ShowBackground();
		}
		else
		{
			GameManager.GUIManager.CloseBackground();
		}

        // Non-Party modes take their controller from the template itself. ActivateMenu calls
        // OnFocus on it, so the template must carry a GUIMenuController.
        if (newMode != MenuMode.Party)
        {
            ActivateMenu(newTemplate.GetComponent<GUIMenuController>());
        }

        currentMode = newMode;
		// Forces the next list handler call to treat the current row as newly highlighted.
		lastMenuIndex = -1;

        // The list-based modes rebuild their rows before currentMenu.UpdateMenu, so the
        // controller's buttons match the new entries.
        switch (currentMode)
        {
            case MenuMode.Tutorials:
                GUITemplate tutorialTemplate = modeTemplates[(int)MenuMode.Tutorials];
                UpdateTutorialListTemplate(tutorialTemplate);
                currentMenu.UpdateMenu();
                break;
			case MenuMode.GnartsJournal:
				GUITemplate gnartsJournal = modeTemplates[(int)MenuMode.GnartsJournal];
				UpdateGnartsJournalListTemplate(gnartsJournal);
				currentMenu.UpdateMenu();
				break;
            case MenuMode.QuestLog:
				// The quest log always reopens on the first quest type tab. ToggleStripView(0, 2)
				// highlights the first of the two tabs.
				m_currentQuestTypeIndex = 0;
				GUITemplate questLogTemplate = modeTemplates[(int)MenuMode.QuestLog];
				UpdateQuestLogListTemplate(questLogTemplate);
				currentMenu.UpdateMenu();
				questLogTemplate.OnUpdateGUI(GUIStrings.FriendsList, FoMViews.ToggleStripView(m_currentQuestTypeIndex, 2));
				questLogTemplate.OnUpdateGUI(GUIStrings.FriendsList, GetNewQuestTypes());
				// NotSet is neither Left nor Right, so no tab change happens, and it differs from
				// None, so HandleQuestLog also draws the content panel for the selected quest.
				HandleQuestLog(MenuAction.NotSet);
                break;
            case MenuMode.Abilities:
                GUITemplate abilityTemplate = modeTemplates[(int)MenuMode.Abilities];
                UpdateAbilityListTemplate(abilityTemplate);
                currentMenu.UpdateMenu();
                break;
        }

        // Runs the mode handler once with no action to fill the views, then broadcasts UpdateMenu
        // so the controllers pick up the new buttons.
        UpdateCurrentMenu(MenuAction.None);
        UpdateMenu();

        // Runs after the general update so the inventory is rebuilt for the remembered item tab
        // and the matching submenu is focused.
        if (newMode == MenuMode.Items)
        {
            OnItemTypeChanged();
        }

        // perksFriendsList is assigned lazily in HandlePerks. The UpdateCurrentMenu call above
        // normally reaches HandlePerks in this mode, and this block depends on that call having
        // set the field.
        if (newMode == MenuMode.Friendships)
        {
            GUITemplate perksTemplate = modeTemplates[(int)MenuMode.Friendships];
            GUIMenuController friendsMenuController = perksFriendsList.transform.parent.GetComponent<GUIMenuController>();
            friendsMenuController.UpdateMenu();
            friendsMenuController.CurrentIndex = 0;
            UpdatePerkListTemplate(perksTemplate, friendsMenuController);
        }
        else if (newMode == MenuMode.Equipment)
        {
            InitEquipmentMode();
        }
        else if (newMode == MenuMode.Controls)
        {
            // On non-console platforms, returning from the controls mapper goes back to Settings.
            // MapperClosed removes its own subscription, so each entry into Controls subscribes
            // once.
            if (!GameManager.SocialManager.IsConsolePlatform())
            {
                GameManager.GUIManager.m_mapper.ScreenClosedEvent += MapperClosed;
            }
        }
    }

    void MapperClosed()
    {
        GameManager.GUIManager.m_mapper.ScreenClosedEvent -= MapperClosed;
        SetMode(MenuMode.Settings);
    }

	/// <summary>
	/// Builds the "new" markers for the two quest type tabs. Key 0 holds the main quest flag and
	/// key 1 the side quest flag, hashed as strings the same way GetNewItemTypes keys its tabs.
	/// </summary>
	Hashtable GetNewQuestTypes()
	{
		var table = new Hashtable();

		var t = new Hashtable();
		t.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsMainQuestsNew()));
		table.Add("0".GetHashCode(), t);

		t = new Hashtable();
		t.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsSideQuestsNew()));
		table.Add("1".GetHashCode(), t);

		return table;
	}

    public void OpenMapAtCurrent()
    {
        int index = GameManager.MapManager.GetCurrentMapPointIndex();
        OpenMapAtIndex(index);
    }

    /// <summary>
    /// Enters Map mode and then reads the selected entry back through currentMenu.CurrentIndex, so
    /// whichever index the controller accepted decides the background, cursor position and icons.
    /// The coroutine applies the index again at the end of the frame.
    /// </summary>
    public void OpenMapAtIndex(int index)
    {
        SetMode(MenuMode.Map);
        currentMenu.CurrentIndex = index;
        var mapPoints = GameManager.WarpManager.GetMapWarpList(false);
        GUITemplate mapTemplate = modeTemplates[(int)MenuMode.Map];
        GUITemplateList mapPointsList = mapTemplate.GetBindingTarget(GUIStrings.ZoneIcons) as GUITemplateList;
        var selectedPoint = mapPoints[currentMenu.CurrentIndex];
        UpdateMapBackground(mapTemplate, selectedPoint.MapPoint);
        RectTransform cursor = mapTemplate.GetBindingTarget(GUIStrings.ZoneCursor).GetComponent<RectTransform>();
        cursor.anchoredPosition = selectedPoint.DatabaseMapPoint.m_position;
		UpdateMapIcons(mapPointsList, mapPoints, selectedPoint.DatabaseMapPoint, cursor);

        StartCoroutine(SetCurrentMapPoint(index));
    }

    /// <summary>
    /// Waits for WaitForEndOfFrame before reapplying the index. Negative indices are not applied.
    /// </summary>
    IEnumerator SetCurrentMapPoint(int index)
    {
        yield return new WaitForEndOfFrame();
        if (index >= 0)
        {
            currentMenu.CurrentIndex = index;
        }
    }

	/// <summary>
	/// Builds the "new" markers of the top menu buttons, keyed by the hash of the mode's name; for
	/// example, Items uses "Items".GetHashCode(). Items is always included, and the other modes are
	/// included only when CanSetMode allows them.
	/// </summary>
	void UpdatePartyNewIcons()
	{
		GUITemplate partyTemplate = modeTemplates[(int)MenuMode.Party];

		Hashtable table = new Hashtable();

		table.Add(MenuMode.Items.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.Items));

		if (CanSetMode(MenuMode.Friendships))
		{
			table.Add(MenuMode.Friendships.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.Friendships));
		}

		if (CanSetMode(MenuMode.Tutorials))
		{
			table.Add(MenuMode.Tutorials.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.Tutorials));
		}

		if (CanSetMode(MenuMode.Map))
		{
            table.Add(MenuMode.Map.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.Map));
        }

		if (CanSetMode(MenuMode.QuestLog))
		{
			table.Add(MenuMode.QuestLog.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.QuestLog));
		}

		if (CanSetMode(MenuMode.GnartsJournal))
		{
			table.Add(MenuMode.GnartsJournal.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.GnartsJournal));
		}

		if (CanSetMode(MenuMode.Bestiary))
		{
			table.Add(MenuMode.Bestiary.ToString().GetHashCode(), GetIsNewModeTable(MenuMode.Bestiary));
		}

		partyTemplate.OnUpdateGUI(table);
	}

	/// <summary>
	/// Returns a single-entry table that shows or hides the IsNew marker according to
	/// NewEntryManager.IsMenuEntryNew for that mode.
	/// </summary>
	Hashtable GetIsNewModeTable(MenuMode menuMode)
	{
		Hashtable table;

		table = new Hashtable();
		table.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsMenuEntryNew(menuMode)));

		return table;
	}

	/// <summary>
	/// BroadcastMessage calls UpdateMenu on every component of currentMenu's object and its
	/// children. The flag is false for Party and Map and true for every other mode.
	/// </summary>
	void UpdateMenu()
    {
        bool incrementLayer = (int)currentMode != (int)MenuMode.Party && currentMode != MenuMode.Map;
        currentMenu.gameObject.BroadcastMessage("UpdateMenu", incrementLayer);
    }

    /// <summary>
    /// Runs only when no character is set. It picks the first non-null entry of the ordered main
    /// party, which can contain empty slots, and syncs the strip index to it. If every slot is
    /// null, the character stays null.
    /// </summary>
    void ValidateCurrentCharacter()
    {
        if (currentCharacter == null)
        {
            List<GameCharacter> activeCharacters = GameManager.PartyManager.GetOrderedMainParty();
            for (int i = 0; i < activeCharacters.Count; i++)
            {
                if (activeCharacters[i] != null)
                {
                    characterStrip.currentCharacterIndex = i;
                    currentCharacterIndex = i;
                    currentCharacter = activeCharacters[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while the strip is hidden. The strip component is disabled during an item or
    /// ability assignment so that the character cannot change mid-assignment.
    /// </summary>
    void HandleCharacterStrip(MenuAction action)
    {
        if (!characterStrip.gameObject.activeSelf)
        {
            return;
        }

        //Disable selection if assigning
        if (assignAbility != null || assignItem != null)
        {
            characterStrip.enabled = false;
        }
        else
        {
            characterStrip.enabled = true;
        }

        // In Party mode the character comes from HandleParty, so the strip is followed only in the
        // other modes.
        if (currentMode != MenuMode.Party)
        {
            if (characterStrip.currentCharacterIndex != currentCharacterIndex)
            {
                // A new character resets the list cursor to the top row.
                currentMenu.CurrentIndex = 0;
                currentCharacterIndex = characterStrip.currentCharacterIndex;
				currentCharacter = characterStrip.currentCharacter;
                // Keeps the stance tab valid for the new character. For example, tab 1 becomes 0
                // for a character with a single stance.
                currentStanceIndex = Mathf.Clamp(currentStanceIndex, 0, currentCharacter.stances.stances.Count - 1);
				UpdateCharacterForCurrentMode();
            }
        }
    }

	/// <summary>
	/// Only Equipment mode keeps per-character state here: its preview snapshot must be restored
	/// and retaken when the character changes.
	/// </summary>
	void UpdateCharacterForCurrentMode()
	{
		if (currentMode == MenuMode.Equipment)
		{
			InitEquipmentMode();
		}
	}

	/// <summary>
	/// Restores the previous preview and snapshots the current character first. It then resets the
	/// stance menu to its first entry, previews that stance through TempSetStance and builds the
	/// weapon list for it.
	/// </summary>
	void InitEquipmentMode()
	{
		InitCachedEquipmentInfo();

        //Update equipment
        GUITemplate equipmentTemplate = modeTemplates[(int)MenuMode.Equipment];
        GUITemplateList stancesList = equipmentTemplate.GetBindingTarget(GUIStrings.FriendsList) as GUITemplateList;
        GUIMenuController friendsMenuController = stancesList.transform.parent.GetComponent<GUIMenuController>();
        friendsMenuController.UpdateMenu();
        friendsMenuController.CurrentIndex = 0;
        m_currentCharacterStance = friendsMenuController.CurrentIndex;
        stancesList.OnUpdateGUI(FoMViews.StancesListView(currentCharacter, friendsMenuController.CurrentIndex));
        friendsMenuController.UpdateMenu();
        TempSetStance(friendsMenuController.CurrentIndex);
        UpdateEquipmentListTemplate(equipmentTemplate, friendsMenuController);
	}

    void InitCachedEquipmentInfo()
    {
        // Undoes any preview on the previously cached character before the snapshot moves to the
        // current one. Without this step, a weapon previewed on one character would stay equipped
        // after switching to another.
        ReturnCharacterToCurrentSettings();
        UpdateCachedEquipmentInfo();
    }

    void UpdateCachedEquipmentInfo()
    {
        m_cachedCharacter = currentCharacter;
        m_cachedStanceID = currentCharacter.stances.currentStanceIndex;
        m_cachedWeapon = currentCharacter.Stance.weapon.m_weapon;
        m_equipmentSavedStats = new Stats.SavedStats(m_cachedCharacter);
    }

    /// <summary>
    /// TempSetStance keeps m_cachedWeapon equal to the real weapon of the active stance. Equip
    /// therefore undoes a weapon preview on that stance, and SetStance then returns to the stance
    /// that was active when the snapshot was taken. Clearing the character makes a second call do
    /// nothing.
    /// </summary>
    void ReturnCharacterToCurrentSettings()
    {
        if (m_cachedCharacter != null)
        {
            m_cachedCharacter.Stance.Equip(m_cachedWeapon);
            m_cachedCharacter.stances.SetStance(m_cachedStanceID);
        }
        
        m_cachedCharacter = null;
    }

    void HandleInput()
	{
		MenuAction action = GUIManager.GetMenuAction();

        // While the reserve submenu is focused, the strip and cursor refresh below are skipped and
        // the action goes straight to UpdateCurrentMenu, which still moves the cursor.
        if (currentMenu == reserveCharacterMenu)
        {
            UpdateCurrentMenu(action);
            return;
		}

		if (currentMenu.ShouldRefreshButtons())
		{
			currentMenu.UpdateMenu();
		}

        HandleCharacterStrip(action);
		UpdateCharacterStrip();

		if (currentMenu != null)
		{
			if (action != MenuAction.None)
			{
				// Actionless calls are skipped here. SetMode and the button handlers issue their
				// own UpdateCurrentMenu(None) when they need a redraw.
				UpdateCurrentMenu(action);
			}

			if (currentMenu.CurrentButton != null)
			{
				MoveCursorTo(currentMenu.CurrentButton);
			}
			else
			{
				menuCursor.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// First lets currentMenu handle the action, which can fire button callbacks. If those
	/// callbacks switched mode, the method stops so that the old mode's handler does not run. It
	/// also stops if they closed the menu. Otherwise it calls the current mode's handler, moves the
	/// cursor, and shows the status panel and change-character hint as that mode requires.
	/// </summary>
	void UpdateCurrentMenu(MenuAction action)
    {
        MenuMode previousMode = currentMode;
		m_submenuActivatedThisFrame = false;

		if (currentMenu != null && !m_submenuActivatedThisFrame)
		{
			currentMenu.HandleMenuAction(action);

			if (currentMenu.CurrentButton != null)
			{
				MoveCursorTo(currentMenu.CurrentButton);
			}
		}

        if (currentMode != previousMode)
        {
            return;
        }

		if (m_closed)
		{
			return;
		}
        
        showStatus = false;
        showChangeCharacter = false;

        switch (currentMode)
        {
            case MenuMode.Party:
                HandleParty(action);
                break;
            case MenuMode.Items:
                HandleItems(action);
                // In Items mode, only the consumables tab targets a character, so only it shows
                // status and the change-character hint.
                showStatus = currentItemType == InventoryManager.ItemType.Consumable;
                showChangeCharacter = showStatus;
                break;
            case MenuMode.Abilities:
                HandleAbilities(action);
                showStatus = true;
                showChangeCharacter = true;
                break;
            case MenuMode.Equipment:
                HandleEquipment(action);
                showChangeCharacter = true;
                break;
            case MenuMode.Friendships:
                HandlePerks(action);
                showStatus = true;
                showChangeCharacter = true;
                break;
            case MenuMode.Tutorials:
                HandleTutorials(action);
                break;
            case MenuMode.QuestLog:
                HandleQuestLog(action);
                break;
			case MenuMode.GnartsJournal:
				HandleGnartsJournal(action);
				break;
			case MenuMode.Map:
                HandleMap(action);
                break;
            case MenuMode.Runes:
                HandleRunes(action);
                showChangeCharacter = true;
                break;
			case MenuMode.Bestiary:
				HandleBestiary(action);
				break;
            case MenuMode.Controls:
                HandleControls(action);
                break;
        }

        if (currentMenu.CurrentButton != null)
        {
            MoveCursorTo(currentMenu.CurrentButton);
        }

        // The template may be null for modes without a template, as the existing comment notes, so
        // it is checked before use.
        if (showStatus && currentCharacter != null)
        {
            GUITemplate template = modeTemplates[(int)currentMode];
			if (template != null) //Some modes may not have templates if they aren't being displayed (demo)
			{
				template.OnUpdateGUI(GUIStrings.StatusPanel, FoMViews.CharacterDetailedView(currentCharacter, null));
			}
        }

        if (showChangeCharacter)
        {
            m_changeCharacterInstructions.gameObject.SetActive(true);
        }
        else
        {
            m_changeCharacterInstructions.gameObject.SetActive(false);
        }
		
    }

	#region Party mode
	/// <summary>
	/// Clicks in the reserve and main lists both go through the same swap logic.
	/// GetCharactersInMenu picks the list by which submenu is focused.
	/// </summary>
	public void OnButtonClickedReserve(MenuButtonEvent menuEvent)
    {
        OnButtonClicked_Mode_Party(menuEvent);
    }

    /// <summary>
    /// Hovering a reserve entry focuses the reserve submenu and selects that entry, so a following
    /// click swaps against the reserve list.
    /// </summary>
    public void OnPointerEnterReserve(int index)
    {
        ActivateSubMenu(reserveCharacterMenu);
        currentMenu.CurrentIndex = index;
    }

    public void OnButtonClickedMain(MenuButtonEvent menuEvent)
    {
        OnButtonClicked_Mode_Party(menuEvent);
    }

    public void OnPointerEnterMain(int index)
    {
        ActivateSubMenu(mainCharacterMenu);
        currentMenu.CurrentIndex = index;
    }

    /// <summary>
    /// At this point currentCharacterIndex still holds the row from before this action, while the
    /// menu has already moved. Next on main row 3 moves to reserve row 0; Previous on main row 0
    /// moves to the last reserve row; the reserve ends wrap back to main rows 0 and 3. The fixed 3
    /// assumes four main slots. Wrapping happens only when the reserve is not empty.
    /// </summary>
    void HandleParty(MenuAction action)
    {
        // Rebuilds every party panel on each call, including actionless ones.
        UpdatePartyTemplate(); //Will be expensive

        //Switching character if in sub menu
        if (currentMenu != topMenu)
        {
            var mainParty = GameManager.PartyManager.GetOrderedMainParty();
            var reserveParty = GameManager.PartyManager.GetReserveParty();

			if (reserveParty.Count > 0)
            {
                if (currentMenu == reserveCharacterMenu) //Currently in reserve party
                {
                    if (currentCharacterIndex == 0 && action == MenuAction.Previous)
                    {
                        ActivateSubMenu(mainCharacterMenu);
                        currentMenu.CurrentIndex = 3;
                    }

                    if (currentCharacterIndex == currentMenu.CurrentButtonList.Count - 1 && action == MenuAction.Next)
                    {
                        ActivateSubMenu(mainCharacterMenu);
                        currentMenu.CurrentIndex = 0;
                    }
                }
                else
                {
                    if (currentCharacterIndex == 3 && action == MenuAction.Next)
                    {
                        ActivateSubMenu(reserveCharacterMenu);
                        currentMenu.CurrentIndex = 0;
                    }

                    if (currentCharacterIndex == 0 && action == MenuAction.Previous)
                    {
                        ActivateSubMenu(reserveCharacterMenu);
                        currentMenu.CurrentIndex = reserveCharacterMenu.CurrentButtonList.Count-1;
                    }
                }
            }

            // Adopts the focused menu's index afterwards, so currentCharacter comes from the list
            // that matches the focused submenu.
            currentCharacterIndex = currentMenu.CurrentIndex;

            if (currentMenu == reserveCharacterMenu)
            {
                currentCharacter = reserveParty[currentCharacterIndex];
            }
            else
            {
                currentCharacter = mainParty[currentCharacterIndex];
            }
        }
    }
	#endregion

	#region Category header menus
	/// <summary>
	/// Steps a wrapping tab index and reports whether it changed. With tabCount 7, Right on 6 gives
	/// 0 and Left on 0 gives 6. Any other action leaves the index alone and returns false.
	/// </summary>
	public static bool HandleTabHeader(MenuAction action, ref int index, int tabCount)
	{
		bool indexChanged = false;

		if (action == MenuAction.Right)
		{
			index++;
			if (index >= tabCount)
			{
				index = 0;
			}
			indexChanged = true;
		}
		else if (action == MenuAction.Left)
		{
			index--;
			if (index < 0)
			{
				index = tabCount - 1;
			}
			indexChanged = true;
		}

		return indexChanged;
	}
	#endregion

    #region Inventory mode

    /// <summary>
    /// Used when a tab is clicked directly. Clicking the open tab does nothing. The index is not
    /// range-checked, so it must be below visibleItemTypes.Length.
    /// </summary>
    public void SetTabHeader_Items(int typeIndex)
    {
        if (currentItemTypeIndex != typeIndex)
        {
            currentItemTypeIndex = typeIndex;
            SetTabHeader_Items(visibleItemTypes[typeIndex]);
        }
    }

    /// <summary>
    /// Rebuilds the tab, plays the move sound, refreshes the buttons and then redraws the
    /// description of the highlighted item.
    /// </summary>
    void SetTabHeader_Items(InventoryManager.ItemType type)
    {
        OnItemTypeChanged();

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
        UpdateMenu(); //Refresh buttons

        GUITemplate inventoryTemplate = modeTemplates[(int)MenuMode.Items];
        UpdateCurrentItem(inventoryTemplate, currentItemType);
    }

    /// <summary>
    /// Ignored while an ability is being assigned. A stance the character cannot show falls back to
    /// tab 0, and the list is redrawn only when the tab really changed, with a menu update before
    /// and after the rebuild.
    /// </summary>
    public void SetTabHeader_Abilities(int newIndex)
    {
        if (assignAbility != null)
        {
            return;
        }

        if (!currentCharacter.stances.CanShowStance(newIndex))
        {
            newIndex = 0;
        }

        bool changed = currentStanceIndex != newIndex;
        currentStanceIndex = newIndex;

        if (changed)
        {
            GUITemplate abilityTemplate = modeTemplates[(int)MenuMode.Abilities];
            currentMenu.UpdateMenu();
            UpdateAbilityListTemplate(abilityTemplate);
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
            currentMenu.UpdateMenu(); 
        }
    }

    /// <summary>
    /// Left and Right switch item tabs with wraparound over the seven visible types. The
    /// description is redrawn on every call so it follows the cursor.
    /// </summary>
    void HandleItems(MenuAction action)
    {
        GUITemplate inventoryTemplate = modeTemplates[(int)MenuMode.Items];

        bool newTab = HandleTabHeader(action, ref currentItemTypeIndex, visibleItemTypes.Length);

        if (newTab)
        {
            OnItemTypeChanged();
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
            UpdateMenu(); //Refresh buttons
        }

        UpdateCurrentItem(inventoryTemplate, currentItemType);
    }

    /// <summary>
    /// Assumes that currentItemList holds recipes, as it does while the Recipe tab is open. The
    /// bounds check skips the update when the cursor is outside the list.
    /// </summary>
    void UpdateRecipeMaterials(GUITemplate template)
    {
        int currentIndex = currentMenu.CurrentIndex;
        if (currentIndex >= 0 && currentIndex < currentItemList.Count)
        {
            CraftingRecipe recipeItem = currentItemList[currentIndex].DatabaseItem as CraftingRecipe;
            var craftingMaterialsView = FoMViews.CraftingMaterialsView(recipeItem.itemsRequired);
            template.OnUpdateGUI(GUIStrings.RecipeMaterialList, craftingMaterialsView);
        }
    }

    /// <summary>
    /// Rebuilds the list for the current tab and redraws the tab strip highlight and its "new"
    /// markers. Non-consumable tabs drop any pending item assignment, focus the template's own menu
    /// and hide the status panel. The consumables tab focuses the consumables submenu and shows the
    /// status panel. It ends with an actionless update so the views match.
    /// </summary>
    void OnItemTypeChanged()
    {
        GUITemplate inventoryTemplate = modeTemplates[(int)MenuMode.Items];
        UpdateInventoryTemplate(inventoryTemplate, currentItemType);

        inventoryTemplate.OnUpdateGUI(GUIStrings.ItemTypeStrip, FoMViews.ToggleStripView(currentItemTypeIndex, visibleItemTypes.Length));
        inventoryTemplate.OnUpdateGUI(GUIStrings.ItemTypeStrip, GetNewItemTypes(visibleItemTypes));

        if (currentItemType != InventoryManager.ItemType.Consumable)
        {
            assignItem = null;
            var menu = inventoryTemplate.GetComponent<GUIMenuController>();
            if (currentMenu != menu)
            {
                ActivateSubMenu(menu);
            }
			
			inventoryTemplate.OnUpdateGUI(GUIStrings.StatusPanel, new ViewData(ViewData.Action.SetActive, false));
        }
        else
        {
            if (m_consumablesMenu != null)
            {
                ActivateSubMenu(m_consumablesMenu); 
            }
            else
            {
                Debug.LogError("No consumables submenu on ConsumablesPanel!");
            }
			
			inventoryTemplate.OnUpdateGUI(GUIStrings.StatusPanel, new ViewData(ViewData.Action.SetActive, true));
        }

        // The recipe materials panel exists only for the Recipe tab; it is hidden on every other
        // tab.
        var recipePanel = inventoryTemplate.GetBindingTarget(GUIStrings.RecipePanel);
        if (currentItemType == InventoryManager.ItemType.Recipe)
        {
            recipePanel.gameObject.SetActive(true);
            UpdateRecipeMaterials(inventoryTemplate);
        }
        else
        {
            recipePanel.gameObject.SetActive(false); 
        }

        UpdateCurrentMenu(MenuAction.None);
    }

    /// <summary>
    /// Keys each tab's "new" marker by the hash of its position as a string; for example, position
    /// 2 (Rune) uses "2".GetHashCode().
    /// </summary>
    Hashtable GetNewItemTypes(InventoryManager.ItemType[] itemTypes)
    {
        Hashtable table = new Hashtable();

        for (int i = 0; i < itemTypes.Length; i++)
        {
            Hashtable t = new Hashtable();
            t.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsItemTypeNew(itemTypes[i])));
            table.Add(i.ToString().GetHashCode(), t);
        }

        return table;
    }

    #endregion

    /// <summary>
    /// While no ability is being assigned, Left and Right step the stance tab with wraparound from
    /// 0 to BattleStance.Melee, which this code treats as the highest stance index. Right on Melee
    /// gives 0. SetTabHeader_Abilities then falls back to 0 for a stance the character cannot show.
    /// </summary>
    void HandleAbilities(MenuAction action)
    {
        int stanceIndex = currentStanceIndex;
        if (assignAbility == null)
        {
            if (action == MenuAction.Right)
            {
                stanceIndex++;
                if (stanceIndex > BattleCharacter.BattleStance.Melee)
                {
                    stanceIndex = 0;
                }
            }
            else if (action == MenuAction.Left)
            {
                stanceIndex--;
                if (stanceIndex < 0)
                {
                    stanceIndex = BattleCharacter.BattleStance.Melee;
                }
            }
        }

        GUITemplate abilityTemplate = modeTemplates[(int)MenuMode.Abilities];
        UpdateAbilityListTemplate(abilityTemplate);
        SetTabHeader_Abilities(stanceIndex);
    }

    /// <summary>
    /// The friends list target is looked up once and cached. The list is rebuilt on every call, and
    /// Left and Right move the selected friend with wraparound over the list count. After a friend
    /// change, the perk menu's previous index is reset before UpdatePerkListTemplate reads
    /// PreviousIndex to clear a row's "new" flag.
    /// </summary>
    void HandlePerks(MenuAction action)
    {
        GUITemplate perksTemplate = modeTemplates[(int)MenuMode.Friendships];

		if (perksFriendsList == null)
		{
			perksFriendsList = perksTemplate.GetBindingTarget(GUIStrings.FriendsList) as GUITemplateList;
		}

		GUIMenuController friendsMenuController = perksFriendsList.transform.parent.GetComponent<GUIMenuController>();

        perksFriendsList.OnUpdateGUI(FoMViews.FriendsListView(currentCharacter));

        friendsMenuController.UpdateMenu(false);
        int idx = friendsMenuController.CurrentIndex;
        bool newTab = HandleTabHeader(action, ref idx, perksFriendsList.Count);
        friendsMenuController.CurrentIndex = idx;

		if (newTab)
        {
            currentMenu.ResetPrevious();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
			currentMenu.UpdateMenu();
        }

        UpdatePerkListTemplate(perksTemplate, friendsMenuController);
    }

    /// <summary>
    /// Returns at once while UpdateEquipmentListTemplate is running, because equipping a preview
    /// can lead back here. Left and Right switch the stance tab and preview that stance. The weapon
    /// list is redrawn only on a real action.
    /// </summary>
    void HandleEquipment(MenuAction action)
    {
        if (m_updatingEquipment)
        {
            return;
        }

        //Update stances
        GUITemplate equipmentTemplate = modeTemplates[(int)MenuMode.Equipment];
        GUITemplateList stancesList = equipmentTemplate.GetBindingTarget(GUIStrings.FriendsList) as GUITemplateList;
        GUIMenuController stancesMenuController = stancesList.transform.parent.GetComponent<GUIMenuController>();

        int idx = stancesMenuController.CurrentIndex;
        bool newTab = HandleTabHeader(action, ref idx, stancesList.Count);

        if (newTab)
        {
            stancesMenuController.CurrentIndex = idx;
            m_currentCharacterStance = idx;
            stancesList.OnUpdateGUI(FoMViews.StancesListView(currentCharacter, stancesMenuController.CurrentIndex));
            stancesMenuController.UpdateMenu(false);
            TempSetStance(stancesMenuController.CurrentIndex);
            currentMenu.ResetPrevious();
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
            currentMenu.UpdateMenu();
        }

        if (action != MenuAction.None)
        {
            UpdateEquipmentListTemplate(equipmentTemplate, stancesMenuController);
        }
    }

    /// <summary>
    /// Acts only when the highlighted row changes. It restarts the slide index, redraws the list,
    /// shows the selected tutorial, clears its "new" flag and turns off the "new" icon of the row
    /// that was highlighted before.
    /// </summary>
    void HandleTutorials(MenuAction action)
    {
        if (currentMenu.CurrentIndex != lastMenuIndex)
        {
            lastMenuIndex = currentMenu.CurrentIndex;
            m_currentTutorialSlideIndex = 0;
            GUITemplate tutorialTemplate = modeTemplates[(int)MenuMode.Tutorials];
            UpdateTutorialListTemplate(tutorialTemplate);

            var tutorials = GameManager.TutorialRenderer.GetMenuTutorials();

            if (currentMenu.CurrentIndex >= 0 && currentMenu.CurrentIndex < tutorials.Count)
            {
                m_currentTutorial = tutorials[currentMenu.CurrentIndex];
                UpdateTutorialSlide(m_currentTutorial, tutorialTemplate);
                GameManager.NewEntryManager.UnSetTutorial(m_currentTutorial.ID);
           }

			int previousOptionIndex = currentMenu.PreviousIndex;
			if (previousOptionIndex >= 0 && previousOptionIndex < tutorials.Count)
			{
				tutorialTemplate.OnUpdateGUI(GUIStrings.ItemList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
			}
        }
	}

    /// <summary>
    /// Shows the selected tutorial through its prefab view and hides both slide views.
    /// </summary>
    void UpdateTutorialSlide(TutorialEvent tutorial, GUITemplate template)
    {
        template.OnUpdateGUI(GUIStrings.SlidesInstruction, new ViewData(ViewData.Action.SetActive, false));
        template.OnUpdateGUI(GUIStrings.SlideTutorial, new ViewData(ViewData.Action.SetActive, false));
        template.OnUpdateGUI(GUIStrings.PrefabTutorial, new ViewData(ViewData.Action.SetActive, true, tutorial.m_tutorialPrefab));
    }

	void HandleBestiary(MenuAction action)
	{
		GameManager.BestiaryManager.HandleAction(action);
	}

    void HandleControls(MenuAction action)
    {
        m_controlsMenu.HandleAction(action);
    }

	/// <summary>
	/// Writes empty strings when nothing is selected, so the text of the previous creature does not
	/// remain on screen.
	/// </summary>
	void UpdateBestiaryView()
	{
		var character = GameManager.BestiaryManager.GetSelectedCharacter();
		var table = new Hashtable();
		if (character)
		{
			table.Add(GUIStrings.Name, character.Visual.GetLocalizationSelectionName());
			table.Add(GUIStrings.Description, character.Visual.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description));
		}
		else
		{
			table.Add(GUIStrings.Name, string.Empty);
			table.Add(GUIStrings.Description, string.Empty);
		}

		var t = modeTemplates[(int)MenuMode.Bestiary];
		t.OnUpdateGUI(table);
	}

    void HandleRunes(MenuAction action)
    {
        m_runeMenu.HandleAction(action);
    }

	/// <summary>
	/// Works on the journal flattened into a single list, so the menu index selects directly into
	/// it. The "new" flag of an entry is cleared with its chain ID when it is first highlighted,
	/// and the description text follows the cursor.
	/// </summary>
	void HandleGnartsJournal(MenuAction action)
	{
		var entries = GetJournalEntries();

		if (entries.Count > 0)
		{
			bool openedNew = currentMenu.CurrentIndex != lastMenuIndex;
			lastMenuIndex = currentMenu.CurrentIndex;

			var contentTemplate = modeTemplates[(int)MenuMode.GnartsJournal];

			var currentQuest = entries[currentMenu.CurrentIndex];
			UpdateGnartsJournalListTemplate(contentTemplate);

			if (openedNew)
			{
				GameManager.NewEntryManager.UnSetJournal(GetJournalID(currentQuest), currentQuest.ID);
			}

			int previousOptionIndex = currentMenu.PreviousIndex;
			if (previousOptionIndex >= 0 && previousOptionIndex < entries.Count)
			{
				contentTemplate.OnUpdateGUI(GUIStrings.QuestLogList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
			}

			contentTemplate.OnUpdateGUI(GUIStrings.Text, currentQuest.Description);
		}
	}

    /// <summary>
    /// The quest log has two tabs, main and side, switched with Left and Right. A tab change
    /// rebuilds the list and resets the menu's previous index. The content panel is drawn only for
    /// a non-None action, and an empty quest list hides it.
    /// </summary>
    void HandleQuestLog(MenuAction action)
    {
        GUITemplate contentTemplate = modeTemplates[(int)MenuMode.QuestLog];
		GUITemplate typeTemplate = contentTemplate.GetBindingTarget(GUIStrings.TabHeader) as GUITemplate;

        bool newTab = HandleTabHeader(action, ref m_currentQuestTypeIndex, 2);

        if (newTab)
        {
            contentTemplate.OnUpdateGUI(GUIStrings.FriendsList, FoMViews.ToggleStripView(m_currentQuestTypeIndex, 2));
            contentTemplate.OnUpdateGUI(GUIStrings.FriendsList, GetNewQuestTypes());
			UpdateQuestLogListTemplate(contentTemplate);
			currentMenu.ResetPrevious();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
			currentMenu.UpdateMenu();
		}

        if (action != MenuAction.None)
        {
            var quests = GameManager.QuestManager.GetQuestEntries(m_currentQuestTypeIndex, false);

            if (quests.Count > 0)
            {
                bool openedNew = currentMenu.CurrentIndex != lastMenuIndex;
                lastMenuIndex = currentMenu.CurrentIndex;

                var currentQuest = quests[currentMenu.CurrentIndex];
                if (openedNew)
                {
                    GameManager.NewEntryManager.UnSetQuestLog(currentQuest.ID);
                }

                int previousOptionIndex = currentMenu.PreviousIndex;
                if (previousOptionIndex >= 0 && previousOptionIndex < quests.Count)
                {
                    contentTemplate.OnUpdateGUI(GUIStrings.QuestLogList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
                }

                contentTemplate.OnUpdateGUI(UpdateCurrentQuestView(currentQuest));
            }
            else
            {
                contentTemplate.OnUpdateGUI(UpdateCurrentQuestView(null));
            }
        }
    }

    /// <summary>
    /// A null quest only hides the panel. The XP and daler rows are shown only when their amount is
    /// above zero, and the whole rewards block is hidden when the quest has no rewards.
    /// </summary>
    Hashtable UpdateCurrentQuestView(QuestManager.QuestInfo currentQuest)
    {
        Hashtable table = new Hashtable();
        if (currentQuest != null)
        {
            table.Add(GUIStrings.QuestLogPanel, new ViewData(ViewData.Action.SetActive, true));
            table.Add(GUIStrings.Title, currentQuest.Title);
            table.Add(GUIStrings.Text, currentQuest.Text);
            table.Add(GUIStrings.Objectives, ObjectivesView(currentQuest.Objectives));

            if (currentQuest.HasRewards())
            {
                table.Add(GUIStrings.Rewards, new ViewData(ViewData.Action.SetActive, true));
                table.Add(GUIStrings.XPEarned, new ViewData(ViewData.Action.SetActive, currentQuest.Rewards.m_xp > 0, currentQuest.Rewards.m_xp.ToString()));
                table.Add(GUIStrings.DalerEarned, new ViewData(ViewData.Action.SetActive, currentQuest.Rewards.m_daler > 0, currentQuest.Rewards.m_daler.ToString()));
                table.Add(GUIStrings.ItemsList, FoMViews.ItemInfoListView(currentQuest.Rewards.m_items, false));
            }
            else
            {
                table.Add(GUIStrings.Rewards, new ViewData(ViewData.Action.SetActive, false));
            }
        }
        else
        {
            table.Add(GUIStrings.QuestLogPanel, new ViewData(ViewData.Action.SetActive, false));
        }

        return table;
    }

    /// <summary>
    /// Styles objectives by state, checking active first: active objectives are yellow, scaled by
    /// 1.1 and prefixed with three spaces; failed ones are red; all others are white. The last
    /// value of the Active view is true only in the white case.
    /// </summary>
    List<Hashtable> ObjectivesView(List<QuestManager.ObjectiveInfo> objectives)
    {
        List<Hashtable> newObjectives = new List<Hashtable>();

        for (int i = 0; i < objectives.Count; i++)
        {
            Hashtable table = new Hashtable();

            if (objectives[i].IsActive)
            {
                LocalizationInfo text = objectives[i].Text;
                text.m_prefix = "   ";
                table.Add(GUIStrings.Title, new ViewData(ViewData.Action.Color, Color.yellow, text));
                table.Add(GUIStrings.Active, new ViewData(
                    new ViewDataAction(ViewData.Action.Scale, 1.1f),
                    new ViewDataAction(ViewData.Action.Non, false)));
                table.Add(GUIStrings.Body, new ViewData(ViewData.Action.Color, Color.yellow));
            }
            else if (objectives[i].Failed)
            {
                table.Add(GUIStrings.Title, new ViewData(ViewData.Action.Color, Color.red, objectives[i].Text));
                table.Add(GUIStrings.Active, new ViewData(
                    new ViewDataAction(ViewData.Action.Scale, 1f),
                    new ViewDataAction(ViewData.Action.Non, false)));
                table.Add(GUIStrings.Body, new ViewData(ViewData.Action.Color, Color.red));
            }
            else
            {
                table.Add(GUIStrings.Title, new ViewData(ViewData.Action.Color, Color.white, objectives[i].Text));
                table.Add(GUIStrings.Active, new ViewData(
                    new ViewDataAction(ViewData.Action.Scale, 1f),
                    new ViewDataAction(ViewData.Action.Non, true)));
                table.Add(GUIStrings.Body, new ViewData(ViewData.Action.Color, Color.white));
            }

            newObjectives.Add(table);
        }

        return newObjectives;
    }

    /// <summary>
    /// An empty warp list leaves the map view as it was. Otherwise the background, zone list and
    /// icons follow the highlighted point, its "new" flag is cleared when it is first highlighted,
    /// and the quest text is shown or hidden.
    /// </summary>
    void HandleMap(MenuAction action)
    {
        var mapPoints = GameManager.WarpManager.GetMapWarpList(false);

        if (mapPoints.Count > 0)
        {
            bool openedNew = currentMenu.CurrentIndex != lastMenuIndex;
            lastMenuIndex = currentMenu.CurrentIndex;

            GUITemplate mapTemplate = modeTemplates[(int)MenuMode.Map];
            GUITemplateList mapPointsList = mapTemplate.GetBindingTarget(GUIStrings.ZoneIcons) as GUITemplateList;
            RectTransform cursor = mapTemplate.GetBindingTarget(GUIStrings.ZoneCursor).GetComponent<RectTransform>();
            var selectedPoint = mapPoints[currentMenu.CurrentIndex];

            UpdateMapBackground(mapTemplate, selectedPoint.MapPoint);
			UpdateMapPointsListTemplate(mapTemplate, mapPoints);
			UpdateMapIcons(mapPointsList, mapPoints, selectedPoint.DatabaseMapPoint, cursor);

            if (openedNew)
            {
                GameManager.NewEntryManager.UnSetMapPoint(selectedPoint.DatabaseMapPoint.ID);
            }

            int previousOptionIndex = currentMenu.PreviousIndex;
            if (previousOptionIndex >= 0 && previousOptionIndex < mapPoints.Count)
            {
                mapTemplate.OnUpdateGUI(GUIStrings.ZoneList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
            }

            LocalizationInfo messageInfo = GameManager.QuestManager.QuestText;
            if (messageInfo != null)
            {
                mapTemplate.OnUpdateGUI(GUIStrings.QuestText, messageInfo);
            }
            else
            {
                mapTemplate.OnUpdateGUI(GUIStrings.QuestText, new ViewData(ViewData.Action.SetActive, false));
            }
        }
    }

	/// <summary>
	/// Orders points by their world's sort index and, within one world, by localized name using
	/// string.CompareTo. For example, two points in a world with index 1 come after every point of
	/// a world with index 0 and are ordered by name between themselves.
	/// </summary>
	static void SortZonesList(List<DatabaseMapPoint> zones)
	{
		zones.Sort(delegate (DatabaseMapPoint x, DatabaseMapPoint y)
		{
            int xWorldSortIndex = x.World.m_sortIndex;
            int yWorldSortIndex = y.World.m_sortIndex;
            int cmp = xWorldSortIndex.CompareTo(yWorldSortIndex);
            if (cmp == 0)
            {
                string xText = x.GetLocalizationSelectionName().GetText();
                string yText = y.GetLocalizationSelectionName().GetText();

                return xText.CompareTo(yText);
            } 

            return cmp;
		});
	}

	/// <summary>
	/// Flattens the journal groups in their order, so position i here matches row i built by
	/// UpdateGnartsJournalListTemplate.
	/// </summary>
	List<JournalManager.JournalEntry> GetJournalEntries()
	{
		var allEntries = GameManager.JournalManager.GetJournalEntries();
		var entries = new List<JournalManager.JournalEntry>();

		for (int j = 0; j < allEntries.Count; j++)
		{
			for (int i = 0; i < allEntries[j].m_entries.Count; i++)
			{
				entries.Add(allEntries[j].m_entries[i]);
			}
		}

		return entries;
	}

	/// <summary>
	/// Finds an entry's group by reference and returns that group's m_stateChainID, or 0 when the
	/// entry is in no group.
	/// </summary>
	int GetJournalID(JournalManager.JournalEntry entry)
	{
		var allEntries = GameManager.JournalManager.GetJournalEntries();

		for (int j = 0; j < allEntries.Count; j++)
		{
			for (int i = 0; i < allEntries[j].m_entries.Count; i++)
			{
				if (allEntries[j].m_entries[i] == entry)
				{
					return allEntries[j].m_stateChainID;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Builds one row per flattened journal entry, each with its name and its "new" state for the
	/// chain it belongs to.
	/// </summary>
	public void UpdateGnartsJournalListTemplate(GUITemplate template)
	{
		var newQuests = new List<Hashtable>();
		var gnartsJournalQuests = GetJournalEntries();

		for (int i = 0; i < gnartsJournalQuests.Count; i++)
		{
			var quest = gnartsJournalQuests[i];
			Hashtable t;

			t = new Hashtable();
			t.Add(GUIStrings.Name, quest.Name);
			t.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsJournalNew(GetJournalID(quest), quest.ID)));

			newQuests.Add(t);
		}

		template.OnUpdateGUI(GUIStrings.QuestLogList, newQuests);
	}

	public void UpdateQuestLogListTemplate(GUITemplate template)
	{
		var quests = GameManager.QuestManager.GetQuestEntries(m_currentQuestTypeIndex, false);

		template.OnUpdateGUI(GUIStrings.QuestLogList, FoMViews.QuestListView(quests));	
	}

	/// <summary>
	/// One row per warp entry, in the same order as the list HandleMap indexes with the menu
	/// position.
	/// </summary>
	public void UpdateMapPointsListTemplate(GUITemplate template, List<WarpManager.MapWarpEntry> mapPoints)
	{
		var mapPointsTable = new List<Hashtable>();

		for (int i = 0; i < mapPoints.Count; i++)
		{
			Hashtable t;

			var mapPoint = mapPoints[i];

			t = new Hashtable();
			t.Add(GUIStrings.Name, mapPoint.Name);
			t.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, mapPoint.IsNew()));
			
			mapPointsTable.Add(t);
		}

		template.OnUpdateGUI(GUIStrings.ZoneList, mapPointsTable);
	}

	/// <summary>
	/// Icons list warp points first and treasure points after them, so icon i belongs to
	/// pointEntries[i]. A point shows its Destination marker when its state is Known or QuestKnown.
	/// Only icons in the selected point's world are activated and moved to their stored position;
	/// icons from other worlds and surplus templates are hidden.
	/// </summary>
	public static void UpdateMapIcons(GUITemplateList templateList, List<WarpManager.MapWarpEntry> mapPoints, DatabaseMapPoint selectedMapPoint, RectTransform cursor)
	{
		var iconsView = new List<Hashtable>();

		//Join map points and treasure points
		var pointEntries = new List<MapManager.UnlockedMapPoint>();

		for (int i = 0; i < mapPoints.Count; i++)
		{
			pointEntries.Add(mapPoints[i].MapPoint);
		}

		List<MapManager.UnlockedMapPoint> treasurePoints = GameManager.MapManager.GetUnlockedTreasurePoints();
		for (int i = 0; i < treasurePoints.Count; i++)
		{
			pointEntries.Add(treasurePoints[i]);
		}

		for (int i = 0; i < pointEntries.Count; i++)
		{
			bool known = pointEntries[i].State == MapManager.UnlockedMapPoint.MapPointState.Known ||
				pointEntries[i].State == MapManager.UnlockedMapPoint.MapPointState.QuestKnown;

			Hashtable t = new Hashtable();
			t.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, pointEntries[i].GetIconColor(), pointEntries[i].GetIcon()));
			t.Add(GUIStrings.Destination, new ViewData(ViewData.Action.SetActive, known));
			iconsView.Add(t);
		}

		templateList.OnUpdateGUI(iconsView);

		//Move cursor to selected entry
		cursor.anchoredPosition = selectedMapPoint.m_position;

		//Reposition icons if on correct map
		DatabaseWorld selectedWorld = selectedMapPoint.World;
		List<GUITemplate> iconTemplates = templateList.ItemTemplates;

		for (int i = 0; i < iconTemplates.Count; i++)
		{
			var t = iconTemplates[i];
			if (i < pointEntries.Count)
			{
				var entry = pointEntries[i];
				if (entry.MapPoint.World == selectedWorld)
				{
					RectTransform iconRect = t.GetComponent<RectTransform>();
					if (iconRect != null)
					{
						t.gameObject.SetActive(true);
						iconRect.anchoredPosition = entry.MapPoint.m_position;
					}
				}
				else
				{
					t.gameObject.SetActive(false);
				}
			}
			else
			{
				t.gameObject.SetActive(false);
			}
		}
	}

    #region Menu functions
    /// <summary>
    /// The old menu gets OnFocusEnd, which marks a move between top-level menus, whereas
    /// ActivateSubMenu calls OnSubMenuActivated on the menu it leaves.
    /// </summary>
    public void ActivateMenu(GUIMenuController menuRoot)
    {
        if (currentMenu != null)
        {
            currentMenu.OnFocusEnd();
        }

        currentMenu = menuRoot;
        menuRoot.OnFocus();
    }

    public void ActivateSubMenu(GUIMenuController menuRoot)
    {
        if (currentMenu != null)
        {
            currentMenu.OnSubMenuActivated();
        }

        currentMenu = menuRoot;
        menuRoot.OnFocus();

		// Marks that focus moved to a submenu during this call chain.
		m_submenuActivatedThisFrame = true;
    }
	#endregion

	#region Updating GUI
	public void UpdateTopPanelTemplate()
    {
		Hashtable table = new Hashtable();
		table.Add(GUIStrings.Daler, GameManager.InventoryManager.GetMoney().ToString());

        partyMenuTemplate.OnUpdateGUI(GUIStrings.TopPanel, table);
    }

    /// <summary>
    /// The strip is hidden for modes that do not target a character, while the rune menu is in its
    /// Selecting_Rune state, and on non-consumable item tabs.
    /// </summary>
    public void UpdateCharacterStrip()
    {
		if (currentMode == MenuMode.Tutorials || 
			currentMode == MenuMode.Settings || 
			currentMode == MenuMode.Party ||
			currentMode == MenuMode.QuestLog || 
			currentMode == MenuMode.Map ||
			currentMode == MenuMode.Max)
		{
			characterStrip.gameObject.SetActive(false);
		}
		else if (currentMode == MenuMode.Runes &&
			m_runeMenu.CurrentState == RuneMenu.State.Selecting_Rune)
		{
			characterStrip.gameObject.SetActive(false);
		}
		else if (currentMode == MenuMode.Items && currentItemType != InventoryManager.ItemType.Consumable)
        {
            characterStrip.gameObject.SetActive(false);
        }
        else
        {
            characterStrip.gameObject.SetActive(true);
        }
    }

	//Composed of just two elements: stances and abilities
	public void UpdateAbilityListTemplate(GUITemplate abilityTemplate)
    {
        int stanceCount = currentCharacter.stances.stances.Count;
        int maxStanceCount = BattleCharacter.BattleStance.Melee + 1;

        Hashtable tableStances = new Hashtable();
		Hashtable statusTable = new Hashtable();
        for (int i = 0; i < maxStanceCount; i++ )
        {
            bool canShowStance = currentCharacter.stances.CanShowStance(i);
			var key = i.ToString().GetHashCode();

			if (canShowStance)
			{
				Hashtable t = new Hashtable();
				Color color = Color.gray;
				if (currentStanceIndex == i)
				{
					color = Color.white;
				}
				t.Add(GUIStrings.Active, new ViewData(ViewData.Action.SetActive, currentStanceIndex == i));
				Sprite icon = null;
				if (canShowStance)
				{
					icon = currentCharacter.stances.stances[i].stanceInfo.Icon;
				}
				t.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, color, icon));

				statusTable.Add(key, new ViewData(ViewData.Action.SetActive, true));
				tableStances.Add(key, t);
			}
			else
			{
				statusTable.Add(key, new ViewData(ViewData.Action.SetActive, false));
			}
        }

		abilityTemplate.OnUpdateGUI(GUIStrings.TabHeader, statusTable);
        abilityTemplate.OnUpdateGUI(GUIStrings.TabHeader, tableStances);

        currentAbilities = currentCharacter.GetStanceByIndex(currentStanceIndex).orderedAbilityInfos;

        int currentIndex = currentMenu.CurrentIndex;
        LocalizationInfo ability = new LocalizationInfo();
        LocalizationInfo abilityName = new LocalizationInfo();
        // Outside the list, or on an empty frame, the name and description are drawn as empty
        // LocalizationInfo values.
        if (currentIndex >= 0 && currentIndex < currentAbilities.Count)
        {
            AbilityInfoStat currentAbilityInfo = currentAbilities[currentIndex];
            if (currentAbilityInfo != null)
            {
                abilityName = currentAbilityInfo.Ability.GetLocalizationSelectionName();
                ability = currentAbilityInfo.Ability.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
            }
        }

        abilityTemplate.OnUpdateGUI(GUIStrings.Name, abilityName);
        abilityTemplate.OnUpdateGUI(GUIStrings.Description, ability);

        if (currentCharacter != null)
        {
            abilityTemplate.OnUpdateGUI(GUIStrings.StatusPanel, FoMViews.CharacterDetailedView(currentCharacter, null));
        }

        abilityTemplate.OnUpdateGUI(GUIStrings.ItemList, FoMViews.AssignableAbilityListView(currentAbilities, assignAbility));
    }

    /// <summary>
    /// Reverses the order inside each group of four. Index 5 is row 1, frame 1, so it gives 2*4 - 2
    /// = 6; index 0 gives 3 and index 4 gives 7.
    /// </summary>
    public int GetAbilityIndex(int currentIndex)
    {
        int currentRow = currentIndex / 4;
        int currentFrame = currentIndex % 4;
        int newIndex = (currentRow + 1) * 4 - (currentFrame + 1);
        return newIndex;
    }

    /// <summary>
    /// Collects the frame buttons in the same reversed order that GetAbilityIndex uses, Ability4
    /// down to Ability1 for each row. Missing children are skipped.
    /// </summary>
    public List<RectTransform> GetAbilityFrameButtons(GUITemplateList abilityList)
    {
        List<RectTransform> abilityFrameButtons = new List<RectTransform>();

        for (int i = 0; i < abilityList.Count; i++)
        {
            GUITemplate abilityTemplate = abilityList.ItemTemplates[i];
            for (int j = 4; j >= 1; j--)
            {
                Transform t = abilityTemplate.transform.Find("Ability" + j.ToString());
                if (t != null)
                {
                    abilityFrameButtons.Add(t.GetComponent<RectTransform>());
                }
            }
        }

        return abilityFrameButtons;
    }

    /// <summary>
    /// Re-entry guard. TempSetWeapon and the view updates below run while the list is being built,
    /// and HandleEquipment and the equipment click handler check this flag so they do not rebuild
    /// the list in the middle.
    /// </summary>
    bool m_updatingEquipment = false;
    void UpdateEquipmentListTemplate(GUITemplate equipmentTemplate, GUIMenuController stancesMenuController)
    {
        if (m_updatingEquipment)
        {
            return;
        }

        m_updatingEquipment = true;

        List<Hashtable> weaponsList = null;
        LocalizationInfo stanceName = null;
        LocalizationInfo currentItemName = new LocalizationInfo();
        LocalizationInfo currentItemText = new LocalizationInfo();

        // This local shadows the Abilities field of the same name; here it is the row of the
        // stance menu.
        int currentStanceIndex = stancesMenuController.CurrentIndex;
        var stances = currentCharacter.stances.stances;
        if (currentStanceIndex >= 0 && currentStanceIndex < stances.Count)
        {
            GameStance stance = stances[currentStanceIndex];
            var weapons = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Weapon).items;
            List<BaseWeapon> weaponsInStance = new List<BaseWeapon>();

            for (int i = 0; i < weapons.Count; i++)
            {
                BaseWeapon equip = weapons[i].DatabaseItem as BaseWeapon;
                // Only weapons the character can equip in that stance are listed, and the list
                // marks m_cachedWeapon as the equipped one.
                if (equip != null && currentCharacter.CanEquipInStance(equip, currentStanceIndex))
                {
                    weaponsInStance.Add(equip);
                }
            }

            weaponsList = FoMViews.WeaponsListView(weaponsInStance, m_cachedWeapon);
            equipmentTemplate.OnUpdateGUI(GUIStrings.ItemList, weaponsList);
            
            stanceName = stance.stanceInfo.GetLocalizationSelectionName();

            if (currentMenu.CurrentIndex >= 0 && currentMenu.CurrentIndex < weaponsInStance.Count && weaponsInStance.Count > 0)
            {
                BaseWeapon newItem = weaponsInStance[currentMenu.CurrentIndex];
                if (newItem != null)
                {
                    currentItemName = newItem.GetLocalizationSelectionName();
                    currentItemText = newItem.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
                    // Highlighting a weapon equips it for preview. The previous weapon comes back
                    // through TempSetStance or ReturnCharacterToCurrentSettings, both of which
                    // equip m_cachedWeapon.
                    TempSetWeapon(newItem);
                }

				GameManager.NewEntryManager.UnSetItem(InventoryManager.ItemType.Weapon, newItem.ID);
			}

			int previousOptionIndex = currentMenu.PreviousIndex;
			if (previousOptionIndex >= 0 && previousOptionIndex < weaponsInStance.Count)
			{
				equipmentTemplate.OnUpdateGUI(GUIStrings.ItemList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
			}
		}

        equipmentTemplate.OnUpdateGUI(GUIStrings.FriendName, stanceName);
        equipmentTemplate.OnUpdateGUI(GUIStrings.Name, currentItemName);
        equipmentTemplate.OnUpdateGUI(GUIStrings.Description, currentItemText);

        m_updatingEquipment = false;
    }

    void TempSetWeapon(BaseWeapon currentWeapon)
    {
        currentCharacter.Stance.Equip(currentWeapon);
        UpdateCharacterEquipmentDetailView();
    }

    /// <summary>
    /// Re-equips the real weapon on the stance being left, switches stance and records that
    /// stance's real weapon. This keeps m_cachedWeapon equal to the active stance's real weapon,
    /// which the restore step relies on. The stats snapshot is then retaken.
    /// </summary>
    void TempSetStance(int stanceIndex)
    {
        currentCharacter.Stance.Equip(m_cachedWeapon);
        currentCharacter.stances.SetStance(stanceIndex);
        m_cachedWeapon = currentCharacter.Stance.weapon.m_weapon;
        m_equipmentSavedStats = new Stats.SavedStats(currentCharacter);
        UpdateCharacterEquipmentDetailView();
    }

    /// <summary>
    /// Passes the snapshot taken before the preview, where the other status panel updates pass
    /// null.
    /// </summary>
    void UpdateCharacterEquipmentDetailView()
    {
        if (currentCharacter != null)
        {
            GUITemplate template = modeTemplates[(int)currentMode];
            if (template != null)
            {
                template.OnUpdateGUI(GUIStrings.StatusPanel, FoMViews.CharacterDetailedView(currentCharacter, m_equipmentSavedStats));
            }
        }
    }

    /// <summary>
    /// Friends come from the current era's valid friendships for the character. Outside the friends
    /// list, the friend name is null and the perk texts are empty. A highlighted perk has its "new"
    /// flag cleared, and the previously highlighted row loses its "new" icon.
    /// </summary>
    void UpdatePerkListTemplate(GUITemplate perksTemplate, GUIMenuController friendsMenuController)
    {
        List<Hashtable> perksList = null;
        LocalizationInfo currentFriendName = null;
        LocalizationInfo currentItemName = new LocalizationInfo();
        LocalizationInfo currentItemText = new LocalizationInfo();

        int currentFriendIndex = friendsMenuController.CurrentIndex;
        var friends = GameManager.PartyManager.CurrentEra.GetValidFriendships(currentCharacter);
        if (currentFriendIndex >= 0 && currentFriendIndex < friends.Count)
        {
            GameFriendship friendship = friends[currentFriendIndex];
            perksList = FoMViews.FriendshipPerksListView(friendship);
            perksTemplate.OnUpdateGUI(GUIStrings.ItemList, perksList);
            currentFriendName = friendship.GetFriend(currentCharacter).character.GetLocalizationSelectionName();

            var friendshipPerks = friendship.friendship.GetAllPerks();
            if (currentMenu.CurrentIndex >= 0 && currentMenu.CurrentIndex < friendshipPerks.Count && friendshipPerks.Count > 0)
            {
                ActiveStatus currentPerk = friendshipPerks[currentMenu.CurrentIndex];
                if (currentPerk != null)
                {
                    currentItemName = currentPerk.GetLocalizationSelectionName();
                    currentItemText = currentPerk.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
                }

                GameManager.NewEntryManager.UnSetPerk(friendship.friendship.ID, currentPerk.ID);
            }

			int previousOptionIndex = currentMenu.PreviousIndex;
			if (previousOptionIndex >= 0 && previousOptionIndex < friendshipPerks.Count)
			{
				perksTemplate.OnUpdateGUI(GUIStrings.ItemList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
			}
		}

        perksTemplate.OnUpdateGUI(GUIStrings.FriendName, currentFriendName);
        perksTemplate.OnUpdateGUI(GUIStrings.Name, currentItemName);
        perksTemplate.OnUpdateGUI(GUIStrings.Description, currentItemText);
    }


    /// <summary>
    /// Rebuilds one row per menu tutorial, each with its name and its "new" state.
    /// </summary>
    public void UpdateTutorialListTemplate(GUITemplate template)
    {
        List<Hashtable> newTutorials = new List<Hashtable>();

        var tutorials = GameManager.TutorialRenderer.GetMenuTutorials();
        for (int i = 0; i < tutorials.Count; i++)
        {
            TutorialEvent t = tutorials[i];
            Hashtable tableTutorial = new Hashtable();

            tableTutorial.Add(GUIStrings.Name, t.GetLocalizationSelectionName());
            tableTutorial.Add(GUIStrings.IsNew, new ViewData(ViewData.Action.SetActive, GameManager.NewEntryManager.IsTutorialNew(t.ID)));
            newTutorials.Add(tableTutorial);
        }

        TutorialEvent currentTutorial = null;

        if (currentMenu.CurrentIndex >= 0 && currentMenu.CurrentIndex < tutorials.Count)
        {
            currentTutorial = tutorials[currentMenu.CurrentIndex];
        }

		template.OnUpdateGUI(GUIStrings.ItemList, newTutorials);
    }

    /// <summary>
    /// Row 0 maps to Melee and any higher row maps to Ranged.
    /// </summary>
    public int GetSelectedStance(GUIMenuController stanceSelectMenu)
    {
        int battleStance = BattleCharacter.BattleStance.Melee;

        if (stanceSelectMenu.CurrentIndex > 0)
        {
            battleStance = BattleCharacter.BattleStance.Ranged;
        }

        return battleStance;
    }

    void RefreshItemList()
    {
        currentItemList = GameManager.InventoryManager.GetItemList(currentItemType).items;
        InventoryManager.SortAlphabetically(currentItemList);
    }

    /// <summary>
    /// Consumables are read from OrderedConsumables because that is the list the consumables view
    /// shows, so the menu index lines up with it. The highlighted item loses its "new" flag. The
    /// previous row's "new" icon is cleared in the list that matches the item's type, and the tab
    /// markers are redrawn.
    /// </summary>
    public void UpdateCurrentItem(GUITemplate inventoryTemplate, InventoryManager.ItemType type)
    {
        var itemList = currentItemList;

        if (type == InventoryManager.ItemType.Consumable)
        {
            itemList = GameManager.InventoryManager.MainInventory.OrderedConsumables;
        }

        int currentIndex = currentMenu.CurrentIndex;
        LocalizationInfo currentItemText = new LocalizationInfo();
        LocalizationInfo currentItemName = new LocalizationInfo();
        if (currentIndex >= 0 && currentIndex < itemList.Count)
        {
            GameItem item = itemList[currentIndex];
			if (item != null && item.DatabaseItem != null)
			{
				currentItemName = item.DatabaseItem.GetLocalizationSelectionName();
				currentItemText = item.DatabaseItem.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
			}

			GameManager.NewEntryManager.UnSetItem(item.type, item.id);
        }

        inventoryTemplate.OnUpdateGUI(GUIStrings.Name, currentItemName);
        inventoryTemplate.OnUpdateGUI(GUIStrings.Description, currentItemText);
        
        if (type == InventoryManager.ItemType.Recipe)
        {
            UpdateRecipeMaterials(inventoryTemplate);
        }

        int previousOptionIndex = currentMenu.PreviousIndex;
        if (previousOptionIndex >= 0 && previousOptionIndex < itemList.Count)
        {
			var item = itemList[previousOptionIndex];
			if (item.type == InventoryManager.ItemType.Consumable)
			{
				inventoryTemplate.OnUpdateGUI(GUIStrings.ConsumablesList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
			}
			else
			{
				inventoryTemplate.OnUpdateGUI(GUIStrings.ItemList, new GUITemplateList.IndexUpdate(FoMViews.IsNewView(false), previousOptionIndex));
			}
            inventoryTemplate.OnUpdateGUI(GUIStrings.ItemTypeStrip, GetNewItemTypes(visibleItemTypes));
        }
    }

    /// <summary>
    /// Reloads the item list, then shows either the consumables submenu, whose list marks the item
    /// being assigned, or the generic item panel. Only one of the two is active at a time.
    /// </summary>
    public void UpdateInventoryTemplate(GUITemplate inventoryTemplate, InventoryManager.ItemType type)
    {
        RefreshItemList();

        if (currentCharacter != null)
        {
            inventoryTemplate.OnUpdateGUI(GUIStrings.StatusPanel, FoMViews.CharacterDetailedView(currentCharacter, null));
        }

        if (type == InventoryManager.ItemType.Consumable)
        {
            inventoryTemplate.GetBindingTarget(GUIStrings.ItemPanel).gameObject.SetActive(false);
            m_consumablesMenu.gameObject.SetActive(true);
            inventoryTemplate.OnUpdateGUI(GUIStrings.ConsumablesList, FoMViews.AssignableItemListView(GameManager.InventoryManager.MainInventory.OrderedConsumables, assignItem));
        }
        else
        {
            inventoryTemplate.GetBindingTarget(GUIStrings.ItemPanel).gameObject.SetActive(true);
            m_consumablesMenu.gameObject.SetActive(false);
            inventoryTemplate.OnUpdateGUI(GUIStrings.ItemList, FoMViews.ItemInfoListView(currentItemList, true));
        }

        UpdateCurrentItem(inventoryTemplate, type);
    }

    /// <summary>
    /// Starts with every panel empty or hidden and fills in what the party holds. The key for slot
    /// i is the hash of "P" + (i + 1) + "Panel", so i = 2 gives "P3Panel". Slots 0 and 1 show
    /// Pair1, slots 2 and 3 show Pair2.
    /// </summary>
    public void UpdatePartyTemplate()
    {
        Hashtable inactivePanel = new Hashtable();
		inactivePanel.Add(GUIStrings.P1Panel, null);
        inactivePanel.Add(GUIStrings.P2Panel, null);
        inactivePanel.Add(GUIStrings.P3Panel, null);
        inactivePanel.Add(GUIStrings.P4Panel, null);
        inactivePanel.Add(GUIStrings.Friendship1, null);
        inactivePanel.Add(GUIStrings.Friendship2, null);
        inactivePanel.Add(GUIStrings.Pair1, new ViewData(ViewData.Action.SetActive, false));
        inactivePanel.Add(GUIStrings.Pair2, new ViewData(ViewData.Action.SetActive, false));
		inactivePanel.Add(GUIStrings.StatusPanel, null);
		inactivePanel.Add(GUIStrings.ReservePanel, null);
        inactivePanel.Add(GUIStrings.Reserve, new ViewData(ViewData.Action.SetActive, false));

        List<GameCharacter> mainParty = GameManager.PartyManager.GetOrderedMainParty();
        for (int i = 0; i < mainParty.Count; i++)
        {
            GameCharacter c = mainParty[i];
            if (c == null)
            {
                continue;
            }
            int panelKey = ("P" + (i + 1) + "Panel").GetHashCode();
            Hashtable newPanel = FoMViews.CharacterView(c);
            inactivePanel[panelKey] = newPanel;
            if (i <= 1)
            {
                inactivePanel[GUIStrings.Pair1] = new ViewData(ViewData.Action.SetActive, true);
            }
            else
            {
                inactivePanel[GUIStrings.Pair2] = new ViewData(ViewData.Action.SetActive, true);
            }
        }

        // Reads slots 0 and 2 directly, so the ordered main party must have at least three
        // entries. Each friendship panel stays empty when its slot or its friendship is missing.
        if (mainParty[0] != null)
        {
            GameFriendship friendship = mainParty[0].GetFriendship();
			if (friendship != null)
			{
				inactivePanel[GUIStrings.Friendship1] = FoMViews.FriendshipView(friendship);
			}
			else
			{
				inactivePanel[GUIStrings.Friendship1] = null;
			}
        }
        else
        {
			inactivePanel[GUIStrings.Friendship1] = null;
        }

        if (mainParty[2] != null)
        {
            GameFriendship friendship = mainParty[2].GetFriendship();
			if (friendship != null)
			{
				inactivePanel[GUIStrings.Friendship2] = FoMViews.FriendshipView(friendship);
			}
			else
			{
				inactivePanel[GUIStrings.Friendship2] = null;
			}
        }
        else
        {
			inactivePanel[GUIStrings.Friendship2] = null;
        }

        List<GameCharacter> reserveParty = GameManager.PartyManager.GetReserveParty();
        // The reserve block stays hidden when nobody is in reserve.
        if (reserveParty.Count > 0)
        {
            List<Hashtable> reservePanel = new List<Hashtable>();
            for (int i = 0; i < reserveParty.Count; i++)
            {
                reservePanel.Add(FoMViews.CharacterView(reserveParty[i]));
            }
			
			inactivePanel[GUIStrings.Reserve] = new ViewData(ViewData.Action.SetActive, true);
			inactivePanel[GUIStrings.ReservePanel] = reservePanel;
        }

        GUITemplate partyTemplate = modeTemplates[(int)MenuMode.Party];

        partyTemplate.OnUpdateGUI(inactivePanel);
    }
	#endregion

	/// <summary>
	/// Places the cursor at the button's world position for the parent canvas and returns true only
	/// when it actually moved.
	/// </summary>
	public bool MoveCursorTo(RectTransform menuItem)
	{
		menuCursor.gameObject.SetActive(true);
		Vector3 destination = GUIMenuController.GetMenuCursorWorldPosition(menuItem, m_parentCanvas);

		if (menuCursor.position != destination)
        {
			menuCursor.position = destination;
            return true;
        }
        return false;
    }

    void OnButtonClicked_TopMenu(MenuButtonEvent menuEvent)
    {
        // The button number is cast to MenuMode, so the top buttons must be ordered like the enum.
        int modeI = menuEvent.buttonNumber;
        targetMode = (MenuMode)modeI;

        // Party does not go through SetMode: it focuses the party template's own menu, so the
        // character list takes input.
        if (targetMode == MenuMode.Party)
        {
            ActivateSubMenu(modeTemplates[(int)MenuMode.Party].GetComponent<GUIMenuController>());
        }
        else
        {
            SetMode(targetMode);
        }
    }

    /// <summary>
    /// Returns the reserve list while the reserve submenu is focused and the ordered main party
    /// otherwise. OnSwap and OnAltClicked index it with button numbers.
    /// </summary>
    List<GameCharacter> GetCharactersInMenu()
    {
        List<GameCharacter> charactersInMenu;
        if (currentMenu == reserveCharacterMenu)
        {
            charactersInMenu = GameManager.PartyManager.GetReserveParty();
        }
        else
        {
            charactersInMenu = GameManager.PartyManager.GetOrderedMainParty();
        }

        return charactersInMenu;
    }

    /// <summary>
    /// Works only when Pairs is allowed. It focuses the main list and makes sure a character is set
    /// before the swap logic runs.
    /// </summary>
    public void OnSwappedClicked(int index)
    {
        if (CanSetMode(MenuMode.Pairs))
        {
            ActivateSubMenu(mainCharacterMenu);
            ValidateCurrentCharacter();
            OnSwap(index);
        }
    }

    void OnButtonClicked_Mode_Party(MenuButtonEvent menuEvent)
    {
        OnSwap(menuEvent.buttonNumber);
    }

    /// <summary>
    /// Swapping takes two clicks. The first click stores the character and nudges its panel 50
    /// units left from the remembered position. On the second click, an empty slot receives the
    /// character unless it is Front_Far_Left, the same character cancels, and a different character
    /// swaps places. An empty slot on the first click plays the error sound.
    /// </summary>
    void OnSwap(int index)
    {
        List<GameCharacter> charactersInMenu = GetCharactersInMenu();

        if (swapCharacter != null)
        {
            GameCharacter swapCharacterTo = charactersInMenu[index];

            if (swapCharacterTo == null)
            {
                SlotManager.Slots newSlot = GameManager.PartyManager.GetSlotAtIndex(index);
                if (newSlot != SlotManager.Slots.Front_Far_Left)
                {
                    GameManager.PartyManager.SetCharacterAtSlot(swapCharacter, newSlot);
                    GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
                }
                else
                {
                    GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Cancel);
                }

				UpdateCurrentMenu(MenuAction.None);
            }
            else if (swapCharacter != swapCharacterTo)
            {
                GameManager.PartyManager.SwapCharacters(swapCharacter, swapCharacterTo);
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
				// After the swap, if swapCharacter's slot reads Front_Far_Left and the player's
				// visual is that character's actor, control moves to the other character.
				if (swapCharacter.slot == SlotManager.Slots.Front_Far_Left &&
					FoMGUID.IsID(GameManager.PlayerManager.m_currentVisualCharacter.ID, swapCharacter.character.visualActor))
				{
					// SwitchToCharacter takes an index into the entire party list, not the slot
					// order shown here, so the switch goes by the character's ID.
					GameManager.PlayerManager.SwitchToCharacterWithID(swapCharacterTo.character.ID);
				}
				UpdateCurrentMenu(MenuAction.None);
            }
            else
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Cancel);
            }
            // Every second click ends the pending swap and puts the panel back, whatever the
            // outcome.
            CancelSwapCharacter();
        }
        else if (charactersInMenu[index] != null)
        {
            swapCharacter = charactersInMenu[index];

            // The original position is recorded only when a different panel is picked, so
            // re-picking the same panel keeps its unshifted position.
            if (swapCharacterPanel != currentMenu.CurrentButtonList[index])
            {
                swapCharacterPanel = currentMenu.CurrentButtonList[index];
                m_swapToPosition = swapCharacterPanel.position;
            }

            swapCharacterPanel.transform.position = m_swapToPosition + new Vector3(-50, 0);
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }
    }

    void OnButtonClicked_Mode_Items(MenuButtonEvent menuEvent)
    {
        if (currentItemType == InventoryManager.ItemType.Weapon)
        {
            // The button number indexes currentItemList directly. TryEquipItem decides whether the
            // click succeeds and which sound plays.
            GameItem weaponItem = currentItemList[menuEvent.buttonNumber];
            bool equipped = GameManager.InventoryManager.TryEquipItem(weaponItem, currentCharacter); 
            if (equipped)
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
            }
            else
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
            }
        }
        else if (currentItemType == InventoryManager.ItemType.Gear)
        {
            GameItem gearItem = currentItemList[menuEvent.buttonNumber]; 
            GameManager.InventoryManager.TryEquipItem(gearItem, currentCharacter);
        }
    }

    /// <summary>
    /// The first click picks a consumable; the second click moves it to the clicked position. The
    /// consumables view is redrawn afterwards in both cases.
    /// </summary>
    void OnButtonClicked_ConsumablesPanel(MenuButtonEvent menuEvent)
    {
        int index = menuEvent.buttonNumber;
        if (assignItem == null)
        {
            SetAssignItem(index);
            
        }
        else
        {
            AssignItem(index);
        }

        GUITemplate inventoryTemplate = modeTemplates[(int)MenuMode.Items];
        UpdateInventoryTemplate(inventoryTemplate, InventoryManager.ItemType.Consumable);
    }

    /// <summary>
    /// The first click picks an ability; the second click places it into the clicked frame.
    /// </summary>
    void OnButtonClicked_Mode_Abilities(MenuButtonEvent menuEvent)
    {
        int index = menuEvent.buttonNumber;
		
		if (assignAbility == null)
        {
            SetAssignAbility(index);
        }
        else
        {
            AssignAbility(index);
        }
    }

    void OnButtonClicked_Mode_Perks(MenuButtonEvent menuEvent)
    {
        GUIAudio.AudioType audioType = GUIAudio.AudioType.Selection_Confirm;

        GameManager.GUIManager.guiAudio.PlayAudio(audioType);
    }

    void OnButtonClicked_Mode_SkillTree(MenuButtonEvent menuEvent)
    {
        // Moves focus into the submenu that the current controller declares.
        ActivateSubMenu(currentMenu.subMenu);
    }

	void OnButtonClicked_Mode_Settings(MenuButtonEvent menuEvent)
	{
        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
    }

    void OnButtonClicked_Mode_Language(MenuButtonEvent menuEvent)
    {
        m_languageMenu.OnButtonClicked(menuEvent);
    }

    void OnButtonClicked_Mode_Equipment(MenuButtonEvent menuEvent)
    {
        if (m_updatingEquipment)
        {
            return;
        }

        int index = menuEvent.buttonNumber;

        var stances = currentCharacter.stances.stances;
        int i = m_currentCharacterStance;
        if (i >= 0 && i < stances.Count)
        {
            GameStance stance = stances[i];
            BaseWeapon.WeaponType[] validWeaponTypes = stance.stanceInfo.GetValidWeaponTypes();
            var weapons = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Weapon).items;
            List<BaseWeapon> weaponsInStance = new List<BaseWeapon>();

            for (int j = 0; j < weapons.Count; j++)
            {
                BaseWeapon equip = weapons[j].DatabaseItem as BaseWeapon;
                if (equip != null)
                {
                    for (int k = 0; k < validWeaponTypes.Length; k++)
                    {
                        if (equip.weaponType == validWeaponTypes[k])
                        {
                            weaponsInStance.Add(equip);
                            break;
                        }
                    }
                }
            }

            if (index >= 0 && index < weaponsInStance.Count)
            {
                currentCharacter.TryAutoEquip(weaponsInStance[index]);
                m_cachedWeapon = currentCharacter.Stance.weapon.m_weapon;
                m_equipmentSavedStats = new Stats.SavedStats(currentCharacter);
                UpdateCharacterEquipmentDetailView();
                GameManager.PlayerManager.UpdateCurrentVisual();
            }
        }

        HandleEquipment(MenuAction.Submit);
    }

    public void Help()
    {
        GameManager.SocialManager.OpenHelp();
    }
    /// <summary>
    /// Asks for confirmation. Yes calls ConfirmExitToTitle, and No calls the empty CancelQuit,
    /// which only lets the dialog close.
    /// </summary>
    public void QuitToTitle()
    {
		int exitSystemMessage = (int)UtilityTextManager.UtilityType.SystemMessage_ExitToTitle;
		int yes = (int)UtilityTextManager.UtilityType.Prompt_Yes;
		int no = (int)UtilityTextManager.UtilityType.Prompt_No;

		BasicConfirmPrompt.OpenDialog(
			(UtilityTextManager.UtilityType)exitSystemMessage,
			(UtilityTextManager.UtilityType)yes, ConfirmExitToTitle,
			(UtilityTextManager.UtilityType)no, CancelQuit
		);
    }

	void ConfirmExitToTitle()
	{
		// Input is detached before the loading canvas opens. After 0.25 the canvas runs DoReturn,
		// which closes the menu and resets the game.
		GameManager.InputManager.PopHandler(HandleInput);
		GameManager.GUIManager.OpenLoadingCanvas(0.25f, DoReturn);
	}

    /// <summary>
    /// Shows the quit prompt only when quitting is allowed; Yes calls GameManager.Quit directly.
    /// </summary>
    public void Quit()
    {
        if (GameManager.CanQuit())
        {
			int exitSystemMessage = (int)UtilityTextManager.UtilityType.SystemMessage_QuitGame;
			int yes = (int)UtilityTextManager.UtilityType.Prompt_Yes;

			BasicConfirmPrompt.OpenDialog(
				(UtilityTextManager.UtilityType)exitSystemMessage,
				(UtilityTextManager.UtilityType)yes, (BasicConfirmPrompt.PromptEvent)GameManager.Quit,
				UtilityTextManager.UtilityType.Prompt_No, CancelQuit
			);
		}
    }

	void CancelQuit()
	{
		
	}

    void DoReturn()
    {
        Close();
        GameManager.Instance.ResetGame(false, false);
    }

    void OnButtonClicked_Mode_ShortcutGUI(MenuButtonEvent menuEvent)
    {
        int index = menuEvent.buttonNumber;
        AssignAbility(index);
    }

    void OnButtonClicked_Mode_ItemShortcutGUI(MenuButtonEvent menuEvent)
    {
        int index = menuEvent.buttonNumber;
        AssignItem(index);
    }

    void OnButtonClicked_Mode_PearlGUI(MenuButtonEvent menuEvent)
    {
    }

    /// <summary>
    /// Plays the confirm sound for every click before routing by menu name, so a handler may add a
    /// second sound. The second chain is separate: consumables clicks are matched by the menu's
    /// transform, not by name.
    /// </summary>
    public void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        string menuName = menuEvent.menuName;

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);

        if (menuName == "TopMenu")
        {
            OnButtonClicked_TopMenu(menuEvent);
        }
        else if (menuName == "Mode_Party" || menuName == "ReservePanel")
        {
            OnButtonClicked_Mode_Party(menuEvent);
        }
        else if (menuName == "Mode_Items")
        {
            OnButtonClicked_Mode_Items(menuEvent);
        }
        else if (menuName == "Mode_Abilities")
        {
            OnButtonClicked_Mode_Abilities(menuEvent);
        }
        else if (menuName == "Mode_Perks")
        {
            OnButtonClicked_Mode_Perks(menuEvent);
        }
        else if (menuName == "Mode_SkillTree")
        {
            OnButtonClicked_Mode_SkillTree(menuEvent);
        }
        else if (menuName == "Mode_Settings")
        {
            OnButtonClicked_Mode_Settings(menuEvent);
        }
        else if (menuName == "Mode_Language")
        {
            OnButtonClicked_Mode_Language(menuEvent);
        }
        else if (menuName == "Mode_Equipment")
        {
            OnButtonClicked_Mode_Equipment(menuEvent);
        }
        if (menuName == "ShortcutGUI")
        {
            OnButtonClicked_Mode_ShortcutGUI(menuEvent);
        }
        else if (menuName == "ItemShortcutGUI")
        {
            OnButtonClicked_Mode_ItemShortcutGUI(menuEvent);
        }
        else if (menuName == "PearlGUI")
        {
            OnButtonClicked_Mode_PearlGUI(menuEvent);
        }
        else if (menuEvent.menu == m_consumablesMenu.transform)
        {
            OnButtonClicked_ConsumablesPanel(menuEvent);
        }
    }

    void OnCancelClicked(MenuButtonEvent menuEvent)
    {
        #region Ugly but necessary
        // Any cancel in Equipment mode first undoes the weapon preview, whichever branch follows.
        if (currentMode == MenuMode.Equipment)
        {
            ReturnCharacterToCurrentSettings();
        }
        #endregion

        // Cancels are handled in priority order: open prompts, leaving from the top menu, a
        // pending swap, a pending item, a pending ability, and finally stepping back out of the
        // mode.
        if (m_confirmPrompt.isActive ||
			m_okPrompt.isActive)
        {
            //Child handles all events
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Cancel);
        }
        else if (currentMenu == topMenu)
        {
            OnExitClicked(menuEvent);
        }
        else if (swapCharacter != null)
        {
            CancelSwapCharacter();
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Cancel);
            return;
        }
        else if (assignItem != null)
        {
            assignItem = null;
            GUITemplate inventoryTemplate = modeTemplates[(int)MenuMode.Items];
            UpdateInventoryTemplate(inventoryTemplate, currentItemType);
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Cancel);
        }
        else if (assignAbility != null)
        {
            assignAbility = null;
            UpdateCurrentMenu(MenuAction.None);
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Cancel);
        }
        else
        {
            // Settings pages return to Settings. Controls returns to Party on consoles, closes the
            // mapper if it has focus, and otherwise returns without playing the back sound.
            if (currentMode == MenuMode.Audio ||
                currentMode == MenuMode.Graphics ||
                currentMode == MenuMode.Language ||
				currentMode == MenuMode.Utility)
            {
                SetMode(MenuMode.Settings);
            }
            else if (currentMode == MenuMode.Controls)
            {
                if (GameManager.SocialManager.IsConsolePlatform())
                {
                    SetMode(MenuMode.Party);
                }
                else if (GameManager.GUIManager.m_mapper.isFocused)
                {
                    GameManager.GUIManager.CloseControlsMapper();
                }
                else
                {
                    return;
                }
            }
            else
            {
                SetMode(MenuMode.Party);
            }

            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Menu_Back);
        }
    }

    /// <summary>
    /// In the consumables list, Alt uses the clicked item on the current character unless an
    /// assignment is pending. In the party lists, Alt switches a character to its other stance when
    /// allowed.
    /// </summary>
    void OnAltClicked(MenuButtonEvent menuEvent)
    {
        if (menuEvent.menu == m_consumablesMenu.transform && currentItemType == InventoryManager.ItemType.Consumable)
        {
            int index = menuEvent.buttonNumber;

            bool used = false;
            if (assignItem == null)
            {
                var consumables = GameManager.InventoryManager.MainInventory.OrderedConsumables;
                if (consumables.Count > 0)
                {
                    GameItem item = consumables[index];
                    used = GameManager.InventoryManager.TryUseItem(item, currentCharacter);
                }
            }

            if (used)
            {
                GUITemplate inventoryTemplate = modeTemplates[(int)MenuMode.Items];
                UpdateInventoryTemplate(inventoryTemplate, currentItemType);
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Use_Item);
            }
            else
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
            }
        }
        else if (menuEvent.menu.name == "Mode_Party" || menuEvent.menu.name == "ReservePanel")
        {
            var charactersInMenu = GetCharactersInMenu();
            GameCharacter c = charactersInMenu[menuEvent.buttonNumber];

            if (c != null && c.CanChangeStance)
            {
                c.ChangeStance(c.OtherStance);
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Confirm);
            }
            else
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
            }
        }
    }

    /// <summary>
    /// Restores the equipment preview before closing. In Controls on a non-console platform, the
    /// menu closes only if the mapper has focus, after closing the mapper.
    /// </summary>
    void OnExitClicked(MenuButtonEvent menuEvent)
    {
		#region Ugly but necessary
		if (currentMode == MenuMode.Equipment)
		{
			ReturnCharacterToCurrentSettings();
		}
		#endregion

		if (currentMode == MenuMode.Controls)
        {
            if (GameManager.SocialManager.IsConsolePlatform())
            {
                Close();
            }
            else if (GameManager.GUIManager.m_mapper.isFocused)
            {
                GameManager.GUIManager.CloseControlsMapper();
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Hovering in Party mode returns focus to the top menu, then redraws without an action.
    /// </summary>
    void OnPointerEnter(int index)
    {
        if (currentMode == MenuMode.Party) //Top menu level
        {
            ActivateMenu(topMenu);
        }

        UpdateCurrentMenu(MenuAction.None);
    }

    /// <summary>
    /// An index outside the list plays the error sound. An empty frame or an ability the character
    /// cannot equip is ignored silently.
    /// </summary>
    void SetAssignAbility(int index)
    {
        if (index >= 0 && index < currentAbilities.Count)
        {
            AbilityInfoStat abilityInfo = currentAbilities[index];
            if (abilityInfo != null && currentCharacter.CanEquip(abilityInfo.Ability))
            {
                assignAbility = abilityInfo;
                UpdateCurrentMenu(MenuAction.None);
            }
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }
    }

    /// <summary>
    /// Finds the frame the picked ability currently occupies and removes the ability in the target
    /// frame. If the picked ability is equipped, the removed one goes into its old frame, swapping
    /// the two; the picked ability then goes into the target frame. For example, with A in frame 1
    /// and B in frame 3, assigning A to 3 puts B in 1 and A in 3.
    /// </summary>
    void AssignAbility(int index)
    {
        GameStance stance = currentCharacter.GetStanceByIndex(currentStanceIndex);
        int assignAbilityFrame = -1;

        for (int i = 0; i < stance.orderedAbilityInfos.Count; i++)
        {
            AbilityInfoStat info = stance.orderedAbilityInfos[i];
            if (info != null && info.ability == assignAbility.ability)
            {
                assignAbilityFrame = i;
                break;
            }
        }

        AbilityInfoStat swappedAbility = stance.orderedAbilityInfos[index];

        if (stance.IsEquipped(swappedAbility))
		{
            stance.UnEquip(swappedAbility);
		}

        if (stance.IsEquipped(assignAbility)) //Swap ability order
        {
            stance.Equip(swappedAbility, assignAbilityFrame);
        }
        
        stance.Equip(assignAbility, index);
        assignAbility = null;

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Equip);
        UpdateCurrentMenu(MenuAction.None);
    }

    void SetAssignItem(int index)
    {
        var consumables = GameManager.InventoryManager.MainInventory.OrderedConsumables;

        if (index >= 0 && index < consumables.Count)
        {
            assignItem = consumables[index];
            UpdateCurrentMenu(MenuAction.None);
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }
    }

    /// <summary>
    /// Finds the picked consumable's position by id and swaps it with the clicked position in the
    /// main inventory order.
    /// </summary>
    void AssignItem(int index)
    {
        var consumables = GameManager.InventoryManager.MainInventory.OrderedConsumables;

        int assignItemFrame = -1;
        for (int i = 0; i < consumables.Count; i++)
        {
            if (consumables[i].id == assignItem.id)
            {
                assignItemFrame = i;
                break;
            }
        }

        GameManager.InventoryManager.MainInventory.Swap(index, assignItemFrame);
        assignItem = null;

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Equip);
        UpdateCurrentMenu(MenuAction.None);
    }

    /// <summary>
    /// Only acts while a swap is pending, which is when swapCharacterPanel has been set. It puts
    /// the panel back and redraws.
    /// </summary>
    void CancelSwapCharacter()
    {
        if (swapCharacter != null)
        {
            swapCharacter = null;

            swapCharacterPanel.transform.position = m_swapToPosition;

            UpdateCurrentMenu(MenuAction.None);
        }
    }

    /// <summary>
    /// Opens Tutorials mode.
    /// </summary>
    public void OpenLatestTutorial()
	{
		SetMode(MenuMode.Tutorials);
	}

	/// <summary>
	/// A null point or a point without a world gives a null sprite and a null world. The template
	/// must carry a MapMenu component, which is told the selected world.
	/// </summary>
	public void UpdateMapBackground(GUITemplate template, MapManager.UnlockedMapPoint selectedMapPoint)
    {
        Sprite image = null;
		DatabaseWorld selectedWorld = null;
        if (selectedMapPoint != null && selectedMapPoint.MapPoint.World != null)
        {
            image = selectedMapPoint.MapPoint.World.m_worldMapSprite;
			selectedWorld = selectedMapPoint.MapPoint.World;
        }

		//Assume is attached
		template.GetComponent<MapMenu>().SetPositionInWorld(selectedWorld);

		template.OnUpdateGUI(GUIStrings.Image, image);
    }

    /// <summary>
    /// Waits 0.01 seconds so the button exists in the menu's list before looking it up. IndexOf
    /// returns -1 if the button is not in the list, and that value is passed to CurrentIndex.
    /// </summary>
    public void SetTopMenuButton(RectTransform topMenuButton)
    {
        StartCoroutine(DoSetTopMenuButton(topMenuButton));
    }

    IEnumerator DoSetTopMenuButton(RectTransform topMenuButton)
    {
        yield return new WaitForSeconds(0.01f); //Wait for button to be instantiated!
        int index = currentMenu.CurrentButtonList.IndexOf(topMenuButton);

        currentMenu.CurrentIndex = index;
        MoveCursorTo(topMenuButton);
    }
}
