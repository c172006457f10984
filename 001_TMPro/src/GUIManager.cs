/*
 * Central controller for the game's UI layer. It spawns menus from the configured `menus` list,
 * pauses the game while one is open, and hides the master and utility canvases around menus, the
 * party menu and cutscenes. `activeMenu`, `menuClosedThisFrame` and `state` together decide
 * whether `CanOpenMenu` lets another menu open. It also reacts to trigger events from
 * `ActionObjectManager` by showing or clearing interaction prompts, and runs the load screen, save
 * indicator, timers and one-shot image and text displays. `Reset` tears all of this down.
 */
using System.Collections.Generic;
using Rewired.UI.ControlMapper;
using UnityEngine;

public class GUIManager : BaseGameManager
{
    public Canvas masterCanvas = null;
    /// <summary>
    /// Parent transform for everything created through `SpawnOnCanvas`; `ClearMasterCanvas`
    /// destroys its children on level unload and on `Reset`.
    /// </summary>
    public RectTransform m_masterCanvasRoot;
    public Canvas m_utilityCanvas;
    public Canvas m_floatingTextCanvas;
    public Canvas m_backgroundCanvas;
    public Camera m_backgroundCamera;
    private GameObject m_currentBackgroundPrefab = null;
    private GameObject m_currentBackground = null;

    [Header("Prefabs")]
    public LoadScreen m_dynamicLoadScreenPrefab;
    public GameObject startMenuPrefab;
    public GameObject battleCanvasPrefab;
    public GameObject battleVictoryCanvasPrefab;
    public GameObject backgroundPrefab;
    public GameObject zoneNamePrefab;
    public GameObject overworldCompassPrefab;
    public GameObject spawnTextPrefab;
    public GameObject m_waterLevelPrefab;
    public BasicConfirmPrompt m_confirmPromptPrefab;
    public GUITemplate m_guiHealthBarPrefab;

    [SerializeField] private GUIImageDisplayer m_imageDisplayerPrefab = null;
    [SerializeField] private GUITextDisplayer m_textDisplayerPrefab = null;
    [SerializeField] private GUIPrefabDisplayer m_canvasDisplayerPrefab = null;
    [SerializeField] private GUISaveIndicator m_saveIndicatorPrefab = null;
    /// <summary>
    /// Holds the live save indicator, at most one. `StopIndicator` drops the reference after
    /// calling `Stop` but does not destroy the object itself.
    /// </summary>
    private GUISaveIndicator m_saveIndicator = null;

    [Header("Audio")]
    public GUIAudio guiAudio;

    [HideInInspector]
    public BattleMenu battleCanvas;
    [HideInInspector]
    public Transform inventoryCanvas;
    private GameObject overworldCompass = null;
    [SerializeField]
    public ControlMapper m_mapper = null;
    [SerializeField] private PartyMenu m_partyMenu = null;
    /// <summary>
    /// Only `Non` and `MainMenu` let `CanOpenMenu` succeed, so being in `StartMenu` blocks every
    /// menu opened through `CanOpenMenu`.
    /// </summary>
    public enum State
    {
        MainMenu,
        StartMenu,
        EndMenu,
        Non
    }

    State state = State.Non;

    [Header("Menus")]
    public List<MenuSettings> menus = new List<MenuSettings>();

    /// <summary>
    /// Non-null while a menu opened through `OpenMenu(MenuSettings)` is up. It blocks `CanOpenMenu`
    /// and suppresses both trigger prompts.
    /// </summary>
    private MenuSettings activeMenu;
    /// <summary>
    /// Set when a menu closes and cleared by `DelayedUnPause` 0.1 seconds later. This keeps
    /// `CanOpenMenu` false for that whole delay, not just one frame.
    /// </summary>
    private bool menuClosedThisFrame = false;

    [SerializeField] private TriggerPromptWindow m_currentTriggerWindow;
    [SerializeField] private GUITemplate m_currentInteractionPrompt;
    [SerializeField] private PlayerInteractablePrompt m_playerInteractablePrompt;

    [SerializeField]
    Transform m_timersRoot;

    [SerializeField]
    GUITemplate m_timerPrefab;

    /// <summary>
    /// Set through `SetPromptVisibility`; it only affects the action prompt in `TriggerUpdated`,
    /// not the player-interactable prompt.
    /// </summary>
    bool hidePrompt = false;

    public GUIAudio.AudioType interactionPromptSound = GUIAudio.AudioType.Action_Prompt;

    TitleMenu startMenu = null;
    GameObject endMenu = null;

    LoadScreen m_loadScreen;
    public GUICallManager m_guiCallManager;
    private bool m_comicEnabled;

    /// <summary>
    /// Handlers added by `RegisterForMenuClosedEvent` fire on menu close and on `PartyMenuClosed`.
    /// `OpenMenu(MenuSettings)` wipes them all, so a handler must be registered after the menu is
    /// opened or it is lost.
    /// </summary>
    private System.Action m_menuClosedEvent;

    public TriggerPromptWindow m_triggerPromptWindow;

    public delegate void OnMenuOpened(MenuSettings menuSettings);

    public MenuSettings CurrentMenu
    {
        get { return activeMenu; }
    }

    public bool ComicEnabled {  get { return m_comicEnabled; } }

    /// <summary>
    /// Adopts a `LoadScreen` already in the scene and parents it under this manager with local
    /// values kept. `OpenLoadingCanvas` then reuses it instead of instantiating the prefab.
    /// </summary>
    public override void StartManager()
    {
        base.StartManager();
        if (!m_loadScreen)
        {
            m_loadScreen = GameObject.FindObjectOfType<LoadScreen>();

            if (m_loadScreen)
                m_loadScreen.transform.SetParent(this.transform, false);
        }
    }

    /// <summary>
    /// Both canvases always switch together; menus, the party menu and cutscenes hide them, and
    /// closing restores them.
    /// </summary>
    public void SetEnabled(bool toggle)
    {
        masterCanvas.gameObject.SetActive(toggle);
        m_utilityCanvas.gameObject.SetActive(toggle);
    }

    /// <summary>
    /// Hooks the trigger events so prompts follow the current trigger. It also makes sure no menu
    /// is marked active and the canvases start visible.
    /// </summary>
    public override void InitStart()
    {
        base.InitStart();
        GameManager.ActionObjectManager.m_onTriggerUpdated += TriggerUpdated;
        GameManager.ActionObjectManager.m_onTriggerPlayerInteractableUpdated += TriggerPlayerInteractableUpdated;
        activeMenu = null;
        SetEnabled(true);
    }

    /// <summary>
    /// Instantiates the battle canvas once and keeps it inactive. Assigning `transform.parent`
    /// keeps its world position, unlike `SetParent(..., false)`.
    /// </summary>
    public void InitBattle()
    {
        if (battleCanvas == null)
        {
            var go = Instantiate(battleCanvasPrefab, Vector3.zero, Quaternion.identity);
            battleCanvas = go.GetComponent<BattleMenu>();
            battleCanvas.gameObject.SetActive(false);
            battleCanvas.transform.parent = this.transform;
        }
    }

    public void EndBattle()
    {
        battleCanvas.SetOff();
    }

    public void InitCutscene()
    {
        SetEnabled(false);
    }


    /// <summary>
    /// If a battle is still running, the canvases stay hidden after the cutscene.
    /// </summary>
    public void EndCutscene()
    {
        if (!GameManager.BattleManager.IsBattleActive())
            SetEnabled(true);
    }

    /// <summary>
    /// Every call makes a new displayer and keeps no reference, so several can overlap; the
    /// displayer and `completedHandler` own what happens afterward.
    /// </summary>
    public void DisplayImage(float fadeInTime, float showTime, float fadeOutTime,
        Sprite image, Vector2 anchor, GUISimpleDisplayer.Completed completedHandler)
    {
        var currentImageDisplayer = GameObject.Instantiate(m_imageDisplayerPrefab);
        currentImageDisplayer.Display(fadeInTime, showTime, fadeOutTime, image, anchor, completedHandler);
    }

    public void DisplayText(float fadeInTime, float showTime, float fadeOutTime,
        LocalizationSelection text, Vector2 anchor, GUISimpleDisplayer.Completed completedHandler)
    {
        var currentTextDisplayer = GameObject.Instantiate(m_textDisplayerPrefab);
        currentTextDisplayer.Display(fadeInTime, showTime, fadeOutTime, text, anchor, completedHandler);
    }

    public void DisplayCanvasPrefab(float fadeInTime, float showTime, float fadeOutTime,
        CanvasGroup canvas, Vector2 anchor, GUISimpleDisplayer.Completed completedHandler)
    {
        var currentTextDisplayer = GameObject.Instantiate(m_canvasDisplayerPrefab);
        currentTextDisplayer.Display(fadeInTime, showTime, fadeOutTime, canvas, anchor, completedHandler);
    }

    public void DisplaySaveIndicator(bool manualStop = false)
    {
        // Destroying the previous indicator first keeps only one on screen when saves are shown
        // back to back.
        if (m_saveIndicator != null)
            Destroy(m_saveIndicator.gameObject);

        m_saveIndicator = GameObject.Instantiate(m_saveIndicatorPrefab);
        m_saveIndicator.Init(manualStop);
    }

    public void StopIndicator()
    {
        if (m_saveIndicator)
        {
            m_saveIndicator.Stop();
            m_saveIndicator = null;
        }
    }

    /// <summary>
    /// Goes straight to `OpenMenu(MenuSettings)`, so `CanOpenMenu` is not checked. If a shop
    /// instance already exists it is reused and only its `shop` is replaced.
    /// </summary>
    public void OpenShop(GameShop gameShop)
    {
        var menu = GetMenuSettings(MenuID.Shop);

        OpenMenu(menu);
        var shop = menu.instance.GetComponent<ShopMenu>();
        shop.shop = gameShop;
    }

    public void OpenHarvestField(SpudHarvestField field)
    {

    }

    public void OpenHarvestTile(SpudTile tile)
    {
        var menu = GetMenuSettings(MenuID.HarvestingTile);
        OpenMenu(menu);
        var harvestMenu = menu.instance.GetComponent<HarvestingPromptMenu>();
        harvestMenu.currentTile = tile;
    }

    /// <summary>
    /// Runs as a coroutine because the child menu cannot open until the close delay on the parent
    /// has passed.
    /// </summary>
    public void OpenSubMenu(MenuID parentMenuID, MenuID subMenuID, OnMenuOpened onMenuOpened = null)
    {
        StartCoroutine(DoOpenMenuQueued(parentMenuID, subMenuID, onMenuOpened));
    }

    System.Collections.IEnumerator DoOpenMenuQueued(MenuID closeMenu, MenuID openMenu, OnMenuOpened onMenuOpened)
    {
        var closeMenuSettings = GetMenuSettings(closeMenu);
        // The parent's OnClose audio components are removed before `CloseMenu`, so its close sound
        // does not accompany the switch.
        DisableAudioEvent(closeMenuSettings, GUIAudioEvent.Activation.OnClose);

        CloseMenu(closeMenu);

        // `CloseMenu` sets `menuClosedThisFrame`, so this waits at least until `DelayedUnPause`
        // runs about 0.1 seconds later.
        yield return new WaitUntil(CanOpenMenu);

        OpenMenu(openMenu);

        var openMenuSettings = GetMenuSettings(openMenu);
        // Stripped after `OpenMenu` because the instance only exists once opened. If `OpenMenu`
        // was refused and left no instance, this and the callback act on whatever
        // `GetMenuSettings` holds.
        DisableAudioEvent(openMenuSettings, GUIAudioEvent.Activation.OnStart);

        if (onMenuOpened != null)
        {
            onMenuOpened(GetMenuSettings(openMenu));
        }
    }

    /// <summary>
    /// Removes every `GUIAudioEvent` on the menu root whose activation matches. `DestroyImmediate`
    /// removes them at once rather than at end of frame.
    /// </summary>
    void DisableAudioEvent(MenuSettings menuSettings, GUIAudioEvent.Activation activation)
    {
        if (menuSettings != null)
        {
            var components = menuSettings.instance.GetComponents<GUIAudioEvent>();
            foreach (var component in components)
            {
                if (component.activation == activation)
                {
                    Object.DestroyImmediate(component);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry with a matching ID. Otherwise it logs an error and returns null,
    /// which callers other than `OpenMenu(MenuID)` and `CloseMenu(MenuID)` do not check.
    /// </summary>
    MenuSettings GetMenuSettings(MenuID menuID)
    {
        var menu = menus.Find((x) => { return x.ID == menuID; });

        if (menu == null)
        {
            Log.Error("Menu ID has not been set up!: " + menuID, LogLevel.Low_Priority, LogSource.Menu);
        }

        return menu;
    }

    public PartyMenu GetPartyMenu()
    {
        return m_partyMenu;
    }

    /// <summary>
    /// Instantiates the credits prefab without recording it, pausing or setting `activeMenu`.
    /// `CloseMenu(MenuID.Credits)` will not find it, so the caller owns the returned object.
    /// </summary>
    public CreditsRoller OpenCreditsManually()
    {
        MenuSettings menu = GetMenuSettings(MenuID.Credits);
        GameObject obj = GameObject.Instantiate(menu.prefab.gameObject, Vector3.zero, Quaternion.identity);
        return obj.GetComponent<CreditsRoller>();
    }

    public Transform OpenMenu(MenuID menuID)
    {
        // The party menu bypasses the `menus` list and `CanOpenMenu` entirely and always returns
        // its transform.
        if( menuID == MenuID.Party )
        {
            OpenPartyMenu();
            return m_partyMenu.transform;
        }

        MenuSettings menu = GetMenuSettings(menuID);
        // Returns null when the ID is not configured or `CanOpenMenu` is false. With `activeMenu`
        // set, a second `OpenMenu` call is therefore refused.
        if (menu != null && CanOpenMenu())
            return OpenMenu(menu);

        return null;
    }



    /// <summary>
    /// Returns true for any configured ID, even when nothing was open. `CloseMenu(Transform)`
    /// accepts null and still restores canvases, clears `activeMenu` and schedules an unpause.
    /// </summary>
    public bool CloseMenu(MenuID menuID)
    {
        MenuSettings menu = GetMenuSettings(menuID);
        if (menu != null)
        {
            Transform instance = menu.instance;
            // The instance is cleared from the settings before closing, so a later `OpenMenu`
            // spawns a fresh one instead of reusing the object being destroyed.
            menu.instance = null;

            if (menu.bgInstance != null)
            {
                menu.bgInstance.SendMessage("Close");
                menu.bgInstance = null;
            }

            return CloseMenu(instance);
        }

        return false;
    }

    /// <summary>
    /// Requires an open menu whose background was spawned and carries a `Canvas`; otherwise
    /// `activeMenu` or `bgInstance` is null.
    /// </summary>
    public void SetBackgroundCamera(Camera overlayCamera)
    {
        Transform t = activeMenu.bgInstance;
        Canvas c = t.GetComponent<Canvas>();
        c.worldCamera = overlayCamera;
    }

    Transform OpenMenu(MenuSettings menuSettings)
    {
        // Reuses an existing instance. The background is spawned only when a new instance is made
        // and `spawnBackground` is set.
        if (menuSettings.instance == null)
        {

            if (menuSettings.spawnBackground)
            {
                GameObject bg = GameObject.Instantiate(backgroundPrefab, Vector3.zero, Quaternion.identity);
                menuSettings.bgInstance = bg.transform;
            }
            GameObject obj = GameObject.Instantiate(menuSettings.prefab.gameObject, Vector3.zero, Quaternion.identity);
            menuSettings.instance = obj.transform;
        }

        activeMenu = menuSettings;

        // Registers the pause with this manager as owner; `DelayedUnPause` or `PartyMenuClosed`
        // releases it with the same owner.
        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Solid, this);
        CloseInteractivePrompt();
        ClosePlayerInteractivePrompt();
        SetEnabled(false);

        m_menuClosedEvent = null;

        return menuSettings.instance;
    }

    /// <summary>
    /// `BroadcastMessage("Close")` reaches the root and its children before `Destroy`, which only
    /// takes effect at end of frame.
    /// </summary>
    bool CloseMenu(Transform instance)
    {
        SetEnabled(true);

        if (instance != null)
        {
            instance.BroadcastMessage("Close");
            Destroy(instance.gameObject);
        }

        activeMenu = null;
        menuClosedThisFrame = true;
        // The unpause is delayed 0.1 seconds, and `menuClosedThisFrame` covers that window.
        Invoke("DelayedUnPause", 0.1f);

        if(m_menuClosedEvent != null)
        {
            m_menuClosedEvent();
        }

        return true;
    }

    public void RegisterForMenuClosedEvent(System.Action menuClosedHandler)
    {
        m_menuClosedEvent += menuClosedHandler;
    }

    void DelayedUnPause()
    {
        menuClosedThisFrame = false;
        GameManager.PauseManager.RegisterUnPause(this);
    }

    /// <summary>
    /// Example: a menu closes at time t, so `menuClosedThisFrame` is true and this returns false
    /// until `DelayedUnPause` at t+0.1, provided `state` is `Non` or `MainMenu`.
    /// </summary>
    public bool CanOpenMenu()
    {
        return (state == State.Non || state == State.MainMenu) && activeMenu == null && !menuClosedThisFrame;
    }

    /// <summary>
    /// Pauses and hides the canvases like `OpenMenu`, but does not set `activeMenu` or check
    /// `CanOpenMenu`. It is paired with `PartyMenuClosed`, which the party menu is expected to
    /// call.
    /// </summary>
    public void OpenPartyMenu( bool openedByPlayer = false )
    {
        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Solid, this);
        SetEnabled( false );
        m_partyMenu.Open();

        if( openedByPlayer )
        {
            GameManager.DialogManager.CloseAllDialogs();
        }
    }

    /// <summary>
    /// Unlike `CloseMenu`, this unpauses immediately with no 0.1 second delay and does not set
    /// `menuClosedThisFrame`.
    /// </summary>
    public void PartyMenuClosed()
    {
        SetEnabled(true);

        GameManager.PauseManager.RegisterUnPause(this);

        if(m_menuClosedEvent != null)
        {
            m_menuClosedEvent();
        }
    }

    /// <summary>
    /// Adds battle, text window, pause and engage checks on top of `CanOpenMenu`; all must pass.
    /// </summary>
    public bool CanOpenPartyMenu()
    {
        return CanOpenMenu() && !GameManager.BattleManager.IsBattleActive() && !GameManager.TextWindowManager.IsVisible && !GameManager.Instance.IsPaused && !GameManager.EngageManager.CanEngage;
    }

    /// <summary>
    /// Only works from `Non`. `state` stays `StartMenu` until the title menu calls
    /// `StartMenuFinished`, which destroys it and returns to `Non`; otherwise this returns null.
    /// </summary>
    public TitleMenu OpenStartMenu()
    {
        if( state == State.Non )
        {
            state = State.StartMenu;
            GameObject obj = GameObject.Instantiate(startMenuPrefab, Vector3.zero, Quaternion.identity);
            startMenu = obj.GetComponent<TitleMenu>();
            startMenu.Init(StartMenuFinished);
            startMenu.transform.parent = this.transform;
            return startMenu;
        }

        return null;
    }
    public override void LevelUnloading()
    {
        ClearMasterCanvas();
    }

    /// <summary>
    /// `Destroy` is deferred to end of frame, so `childCount` stays fixed during the loop and
    /// forward indexing visits every child.
    /// </summary>
    public void ClearMasterCanvas()
    {
        for( int i = 0; i < m_masterCanvasRoot.childCount; ++i )
        {
            Destroy(m_masterCanvasRoot.GetChild( i ).gameObject);
        }
    }

    //returns true if we are going to wait and play a fade transition
    public bool OpenLoadingCanvas(float fadeTime, System.Action openingComplete = null, bool m_blackScreen = false)
    {
        // The load screen is created lazily from the prefab and kept for reuse. The else branch is
        // reached only if that instantiation yields nothing, in which case `openingComplete` runs
        // at once and no fade is reported.
        if (!m_loadScreen)
        {
            m_loadScreen = GameObject.Instantiate(m_dynamicLoadScreenPrefab);
            m_loadScreen.transform.SetParent(this.transform, false);
        }

        if (m_loadScreen)
        {
            // The third argument is always true here; the caller's `m_blackScreen` flag is passed
            // fourth.
            m_loadScreen.OpenLoadingCanvas(fadeTime, openingComplete, true, m_blackScreen);
            return true;
        }
        else
        {
            if(openingComplete != null)
            {
                openingComplete();
            }
            return false;
        }
    }

    //returns true if we are going to wait and play a fade transition
    public bool CloseLoadingCanvas(float fadeTime, System.Action closingComplete = null)
    {
        // Never creates a load screen. Without one, `closingComplete` runs synchronously and false
        // is returned.
        if (m_loadScreen)
        {
            m_loadScreen.CloseLoadingCanvas(fadeTime, closingComplete);
            return true;
        }
        else
        {
            if(closingComplete != null)
            {
                closingComplete();
            }
            return false;
        }
    }

    void StartMenuFinished()
    {
        Destroy(startMenu.gameObject);
        state = State.Non;
    }

    public void CloseStartMenu()
    {
    }

    /// <summary>
    /// Lighter than `OpenMenu`: no pause, no `activeMenu`, canvases untouched, and an existing
    /// instance is returned as is.
    /// </summary>
    public Transform OpenPrompt(MenuID id)
    {
        MenuSettings menu = GetMenuSettings(id);

        if (menu.instance == null)
        {
            GameObject obj = GameObject.Instantiate(menu.prefab.gameObject, Vector3.zero, Quaternion.identity);
            menu.instance = obj.transform;
        }

        return menu.instance;
    }

    public bool ClosePrompt(MenuID id)
    {
        MenuSettings menu = GetMenuSettings(id);
        if (menu.instance != null)
        {
            // Only sends `Close` and forgets the instance; the object is not destroyed here, so
            // its lifetime is left to its own `Close` handling.
            menu.instance.BroadcastMessage("Close");
            menu.instance = null;
            return true;
        }

        return false;
    }

    private void TriggerUpdated( IActivateTrigger trigger)
    {
        // Example: a visible trigger arrives while a menu is open, so `show` is false and the
        // window is only reset, clearing the prompt.
        bool show = trigger != null && trigger.HidePrompt == false && !hidePrompt && activeMenu == null;

        // Reset runs on every update, so a null trigger or a hidden prompt clears whatever button
        // was showing.
        m_triggerPromptWindow.Reset(GameManager.ActionObjectManager);
        if (show)
        {
            if( trigger.ShowText )
            {
                // With `ShowText` false, the action button is still shown, just with no label.
                m_triggerPromptWindow.SetButton(InputManager.ButtonType.Action, trigger.Text, null, GameManager.ActionObjectManager, false);
            }
            else
            {
                m_triggerPromptWindow.SetButton(InputManager.ButtonType.Action, null, null, GameManager.ActionObjectManager, false);
            }
        }
    }

    private void TriggerPlayerInteractableUpdated( IActivateTrigger trigger)
    {
        // The player prompt follows the latest trigger and closes whenever there is no trigger,
        // the trigger does not ask for it, or a menu is open.
        if (trigger != null && trigger.ShowPlayerPrompt && activeMenu == null )
        {
            ShowPlayerInteractivePrompt(trigger);
        }
        else
        {
            ClosePlayerInteractivePrompt();
        }
    }

    /// <summary>
    /// Only deactivates the object; it is kept for reuse.
    /// </summary>
    void CloseInteractivePrompt()
    {
        if (m_currentInteractionPrompt != null)
            m_currentInteractionPrompt.gameObject.SetActive(false);
    }

    void ShowPlayerInteractivePrompt(IActivateTrigger trigger)
    {
        if (m_playerInteractablePrompt != null)
        {
            m_playerInteractablePrompt.ShowPrompt( trigger );
        }
    }

    void ClosePlayerInteractivePrompt()
    {
        if (m_playerInteractablePrompt != null)
        {
            m_playerInteractablePrompt.HidePrompt();
        }
    }

    public GUIWindow ShowWaterLevel()
    {
        if( m_waterLevelPrefab != null )
        {
            GUIWindow window = SpawnOnCanvas( m_waterLevelPrefab ).GetComponent<GUIWindow>();
            return window;
        }

        return null;
    }

    public void SetPromptVisibility(bool visible)
    {
        hidePrompt = !visible;
    }

    public static MenuAction GetMenuAction()
    {
        return GameManager.InputManager.GetMenuAction();
    }

    public void DisplayZoneChange(DatabaseZone databaseZone)
    {
        // Unity's object truth test skips both null and destroyed zone assets.
        if (databaseZone)
        {
            Log.Info("Zone changed to: " + databaseZone.Name, LogLevel.Low_Priority, LogSource.Generic);
            var obj = SpawnOnCanvas(zoneNamePrefab);
            var zoneBar = obj.GetComponent<GUITemplate>();
            zoneBar.OnUpdateGUI(GUIStrings.Text, databaseZone.GetLocalizationSelectionName());
        }
    }

    public void DisplayCompass()
    {
        // The check uses Unity's overloaded equality, so after the compass is destroyed a new one
        // is spawned. `StopCompass` only sends `Close` and keeps the reference.
        if( overworldCompass == null )
        {
            overworldCompass = SpawnOnCanvas(overworldCompassPrefab);
        }
    }

    public void StopCompass()
    {
        if (overworldCompass)
        {
            overworldCompass.SendMessage("Close");
        }
    }

    /// <summary>
    /// `SetParent` without a second argument keeps world values, so scale, local position and
    /// anchored position are reset afterward to sit at the canvas origin at unit scale.
    /// </summary>
    GameObject SpawnOnCanvas(GameObject prefab, Transform canvas)
    {
        GameObject obj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        var rectTransform = obj.GetComponent<RectTransform>();
        rectTransform.SetParent(canvas);
        rectTransform.localScale = Vector3.one;
        rectTransform.localPosition = Vector3.zero;
        rectTransform.anchoredPosition = Vector2.zero;
        return obj;
    }

    public GameObject SpawnOnCanvas(GameObject prefab)
    {
        return SpawnOnCanvas(prefab, m_masterCanvasRoot);
    }

    public void ShowBackground()
    {
        m_backgroundCamera.enabled = true;
    }

    public void CloseBackground()
    {
        m_backgroundCamera.enabled = false;
    }

    /// <summary>
    /// Tears down every UI piece so the manager returns to its initial, canvases-hidden state.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        if (overworldCompass != null)
        {
            Destroy(overworldCompass.gameObject);
        }
        // This local array shadows the `menus` field. Each `CloseMenu` call logs an error for IDs
        // not configured, and for configured ones restores canvases and schedules
        // `DelayedUnPause`.
        MenuID[] menus = ((MenuID[])System.Enum.GetValues(typeof(MenuID)));

        for (int i = 0; i < menus.Length; ++i)
        {
            CloseMenu(menus[i]);
        }

        if (startMenu)
        {
            startMenu.Close();
        }

        // These are reset after the close loop because `CloseMenu(Transform)` sets
        // `menuClosedThisFrame` to true.
        state = State.Non;
        activeMenu = null;
        menuClosedThisFrame = false;

        if (battleCanvas)
            Destroy(battleCanvas.gameObject);

        if (inventoryCanvas)
        {
            Destroy(inventoryCanvas.gameObject);
        }

        m_currentTriggerWindow.ResetAll();

        // Canvases end hidden even though the close loop re-enabled them.
        SetEnabled(false);
        ClearMasterCanvas();
        ClearTimers();

        if (m_partyMenu.IsOpen)
        {
            m_partyMenu.Close();
        }
    }

    private void ClearTimers()
    {
        // Destruction is deferred, so forward indexing reaches every timer, as in
        // `ClearMasterCanvas`.
        for (int timerIndex = 0; timerIndex < m_timersRoot.childCount; ++timerIndex)
        {
            GameObject.Destroy(m_timersRoot.GetChild(timerIndex).gameObject);
        }
    }

    /// <summary>
    /// Each canvas flips on its own, so if they start in different states they stay different.
    /// </summary>
    public void ToggleMasterCanvas()
    {
        if (masterCanvas)
        {
            masterCanvas.gameObject.SetActive(!masterCanvas.gameObject.activeSelf);
        }

        if (m_utilityCanvas)
        {
            m_utilityCanvas.gameObject.SetActive(!m_utilityCanvas.gameObject.activeSelf);
        }
    }

    public void ToggleBattleCanvas()
    {
        if( battleCanvas )
        {
            battleCanvas.gameObject.SetActive( !battleCanvas.gameObject.activeSelf );
        }
    }

    public void TogglePopupCanvas()
    {
        if( m_floatingTextCanvas )
        {
            m_floatingTextCanvas.gameObject.SetActive( !m_floatingTextCanvas.gameObject.activeSelf );
        }
    }

    public void OpenControlsMapper()
    {
        m_mapper.Open();

        // The close handler is attached only off console. It removes itself when called, so each
        // open produces at most one `SettingsEdited`.
        if (!GameManager.SocialManager.IsConsolePlatform())
        {
            m_mapper.ScreenClosedEvent += ControlsMapperClosed;
        }
    }

    void ControlsMapperClosed()
    {
        m_mapper.ScreenClosedEvent -= ControlsMapperClosed;

        GameManager.SettingsManager.SettingsEdited();
    }

    public void CloseControlsMapper()
    {
        m_mapper.Close(true);
    }

    public void ToggleComicBook(bool enabled)
    {
        m_comicEnabled = enabled;
    }

    /// <summary>
    /// The caller keeps the returned template and passes it to `UpdateTimer` and `EndTimer`.
    /// `Reset` destroys any timers still under `m_timersRoot`.
    /// </summary>
    public GUITemplate ActivateTimer( Color color, Sprite icon )
    {
        GUITemplate timer = GameObject.Instantiate( m_timerPrefab );
        timer.transform.SetParent( m_timersRoot );
        timer.transform.localScale = Vector3.one;
        timer.OnUpdateGUI( FoMViews.InitTimerView( color, icon ));
        return timer;
    }

    public void UpdateTimer( GUITemplate timer, float fillValue )
    {
        timer.OnUpdateGUI( FoMViews.UpdateTimerView( fillValue ));
    }

    public void EndTimer( GUITemplate timer )
    {
        GameObject.Destroy( timer.gameObject );
    }

}
