using System.Collections;
using UnityEngine;

/// <summary>
/// The title screen. GUIManager.OpenStartMenu makes it from startMenuPrefab and calls Init; the
/// social states then drive it: InitPressStart while a controller is looked for, OnSignIn and
/// OnSignInComplete around a sign-in, InitMainMenuDelayed once a user and profile are in, and
/// UpdateUserName when the user changes.
///
/// The main menu offers Continue (the latest save), New Game, Load (a save slot), Settings, Comic
/// (the comic book) and Quit. Continue and Load are shown only when the profile has saves, Comic
/// only when the comic book DLC has enabled it, Quit only where the platform settings allow
/// quitting. Leaving the title for a game, or Close, calls the handler given to Init, with which
/// GUIManager destroys this menu.
///
/// The main menu and its three pages are GUIMenuControllers that take their own input
/// (handleInput); Init makes this object their event receiver, so their button messages come here.
/// The start slides, where the prefab holds them, come before the first press-start prompt.
/// </summary>
public class TitleMenu : MonoBehaviour
{
    private enum State
    {
        PressStart,
        MainMenu,
        SubMenu,
        Starting
    }

    /// <summary>
    /// Binds PressStart (the press-start prompt), SignIn (shown while signing in), Version, User
    /// (the user name) and UserButton (the change-user prompt).
    /// </summary>
    [SerializeField]
    private GUITemplate m_template;

    [SerializeField]
    private GUIMenuController m_mainMenu;
    [SerializeField]
    private RectTransform m_continueButton;
    [SerializeField]
    private RectTransform m_newGameButton;
    [SerializeField]
    private RectTransform m_loadButton;
    [SerializeField]
    private RectTransform m_settingsButton;
    [SerializeField]
    private RectTransform m_comicButton;
    [SerializeField]
    private RectTransform m_quitButton;

    /// <summary>
    /// The save slot page: a GUITemplate binding ItemList, the list of the profile's saves
    /// (FoMViews.GetSaveData without the empty slot), so button i loads save i.
    /// </summary>
    [SerializeField]
    private GUIMenuController m_loadMenu;

    /// <summary>
    /// The settings page (SettingsMenu and the option panels, which act on their own).
    /// </summary>
    [SerializeField]
    private GUIMenuController m_settingsMenu;

    /// <summary>
    /// The settings page's language panel: the page's clicks on its list go to it, as the party
    /// menu's language page does.
    /// </summary>
    [SerializeField]
    private LanguageMenu m_languageMenu;

    /// <summary>
    /// The comic book page: its ComicBookMenu turns the pages; Cancel goes back to the main menu.
    /// </summary>
    [SerializeField]
    private GUIMenuController m_comicMenu;

    /// <summary>
    /// Optional: the slides shown before this menu's first press-start prompt; the main menu waits
    /// until they end.
    /// </summary>
    [SerializeField]
    private StartMenuSlides m_startSlides;

    /// <summary>
    /// Seconds InitMainMenuDelayed waits, so the press that finished the sign-in does not also
    /// choose a menu entry.
    /// </summary>
    [SerializeField]
    private float m_mainMenuDelay = 0.5f;

    private System.Action m_finishedHandler;
    private State m_state = State.PressStart;
    private GUIMenuController m_currentSubMenu;
    private bool m_mainMenuOpen;
    private bool m_signingIn;
    private bool m_closed;
    private bool m_slidesShown;

    public void Init(System.Action finishedHandler)
    {
        m_finishedHandler = finishedHandler;

        m_mainMenu.eventReceiver = transform;
        m_loadMenu.eventReceiver = transform;
        m_settingsMenu.eventReceiver = transform;
        m_comicMenu.eventReceiver = transform;

        if (GameManager.SocialManager.ShouldShowVersion())
        {
            m_template.OnUpdateGUI(GUIStrings.Version, new ViewData(ViewData.Action.SetActive, true, GameManager.GetVersionNumber()));
        }
        else
        {
            m_template.OnUpdateGUI(GUIStrings.Version, new ViewData(ViewData.Action.SetActive, false));
        }

        m_template.OnUpdateGUI(GUIStrings.User, new ViewData(ViewData.Action.SetActive, false));
        m_template.OnUpdateGUI(GUIStrings.UserButton, new ViewData(ViewData.Action.SetActive, false));
        m_template.OnUpdateGUI(GUIStrings.SignIn, new ViewData(ViewData.Action.SetActive, false));
        m_template.OnUpdateGUI(GUIStrings.PressStart, new ViewData(ViewData.Action.SetActive, false));

        m_mainMenu.gameObject.SetActive(false);
        m_loadMenu.gameObject.SetActive(false);
        m_settingsMenu.gameObject.SetActive(false);
        m_comicMenu.gameObject.SetActive(false);
        if (m_startSlides != null)
        {
            m_startSlides.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Back to the press-start prompt, with the menus closed.
    /// </summary>
    public void InitPressStart()
    {
        StopAllCoroutines();
        CloseSubMenu();
        CloseMainMenu();

        m_state = State.PressStart;
        m_signingIn = false;

        m_template.OnUpdateGUI(GUIStrings.SignIn, new ViewData(ViewData.Action.SetActive, false));

        if (m_startSlides != null && !m_slidesShown)
        {
            m_slidesShown = true;
            m_startSlides.gameObject.SetActive(true);
            m_startSlides.Init(OnSlidesFinished);
            return;
        }

        m_template.OnUpdateGUI(GUIStrings.PressStart, new ViewData(ViewData.Action.SetActive, true));
    }

    private void OnSlidesFinished()
    {
        m_startSlides.gameObject.SetActive(false);

        if (m_state == State.PressStart && !m_signingIn)
        {
            m_template.OnUpdateGUI(GUIStrings.PressStart, new ViewData(ViewData.Action.SetActive, true));
        }
    }

    public void InitMainMenuDelayed()
    {
        StopAllCoroutines();
        StartCoroutine(DoInitMainMenu());
    }

    private IEnumerator DoInitMainMenu()
    {
        yield return new WaitForSeconds(m_mainMenuDelay);
        while (m_startSlides != null && m_startSlides.gameObject.activeSelf)
        {
            yield return null;
        }
        InitMainMenu();
    }

    /// <summary>
    /// The main menu comes only once a user is signed in, so a sign-in still shown ends here.
    /// </summary>
    private void InitMainMenu()
    {
        m_state = State.MainMenu;
        m_signingIn = false;

        m_template.OnUpdateGUI(GUIStrings.PressStart, new ViewData(ViewData.Action.SetActive, false));
        m_template.OnUpdateGUI(GUIStrings.SignIn, new ViewData(ViewData.Action.SetActive, false));
        m_template.OnUpdateGUI(GUIStrings.User, new ViewData(ViewData.Action.SetActive, GameManager.SocialManager.ShouldShowUser()));
        m_template.OnUpdateGUI(GUIStrings.UserButton, new ViewData(ViewData.Action.SetActive, GameManager.SocialManager.CanChangeUser()));

        UpdateMainMenuButtons();

        if (!m_mainMenuOpen)
        {
            m_mainMenuOpen = true;
            m_mainMenu.gameObject.SetActive(true);
            m_mainMenu.Init();
        }

        m_mainMenu.UpdateMenu();
        m_mainMenu.OnFocus();
    }

    public void UpdateUserName(string userName)
    {
        m_template.OnUpdateGUI(GUIStrings.User, userName);
    }

    /// <summary>
    /// A sign-in has started: the menu stops taking input until OnSignInComplete.
    /// </summary>
    public void OnSignIn()
    {
        m_signingIn = true;

        m_template.OnUpdateGUI(GUIStrings.PressStart, new ViewData(ViewData.Action.SetActive, false));
        m_template.OnUpdateGUI(GUIStrings.SignIn, new ViewData(ViewData.Action.SetActive, true));

        if (m_mainMenuOpen)
        {
            m_mainMenu.OnFocusEnd();
        }
    }

    /// <summary>
    /// The sign-in has ended, completed or not. The profile may have changed, so the main menu
    /// buttons are checked again.
    /// </summary>
    public void OnSignInComplete()
    {
        m_signingIn = false;

        m_template.OnUpdateGUI(GUIStrings.SignIn, new ViewData(ViewData.Action.SetActive, false));

        if (m_mainMenuOpen && m_state == State.MainMenu)
        {
            UpdateMainMenuButtons();
            m_mainMenu.UpdateMenu();
            m_mainMenu.OnFocus();
        }
    }

    /// <summary>
    /// True while the main menu is up with nothing else going on: no page open, no sign-in and no
    /// game starting.
    /// </summary>
    public bool CanChangeUser()
    {
        return m_state == State.MainMenu && !m_signingIn;
    }

    /// <summary>
    /// Closes the menus and calls the finished handler; a second call does nothing.
    /// </summary>
    public void Close()
    {
        if (m_closed)
        {
            return;
        }
        m_closed = true;

        StopAllCoroutines();
        CloseSubMenu();
        CloseMainMenu();

        if (m_finishedHandler != null)
        {
            m_finishedHandler();
        }
    }

    public void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        if (m_signingIn)
        {
            return;
        }

        if (m_state == State.MainMenu && menuEvent.menu == m_mainMenu.transform)
        {
            OnMainMenuClicked(menuEvent);
        }
        else if (m_state == State.SubMenu && m_currentSubMenu == m_loadMenu && menuEvent.menu == m_loadMenu.transform)
        {
            LoadSave(menuEvent.buttonNumber);
        }
        else if (m_state == State.SubMenu && m_currentSubMenu == m_settingsMenu && menuEvent.menu == m_settingsMenu.transform)
        {
            if (m_languageMenu != null && menuEvent.button != null && menuEvent.button.IsChildOf(m_languageMenu.transform))
            {
                m_languageMenu.OnButtonClicked(menuEvent);
            }
            else
            {
                GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Confirm);
            }
        }
    }

    /// <summary>
    /// Cancel on a page goes back to the main menu; leaving the settings page saves the settings.
    /// </summary>
    public void OnCancelClicked(MenuButtonEvent menuEvent)
    {
        if (m_state == State.SubMenu && m_currentSubMenu != null && menuEvent.menu == m_currentSubMenu.transform)
        {
            if (m_currentSubMenu == m_settingsMenu)
            {
                GameManager.SettingsManager.SaveSettings();
            }

            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Menu_Back);
            CloseSubMenu();

            m_state = State.MainMenu;
            m_mainMenu.OnFocus();
        }
    }

    private void OnMainMenuClicked(MenuButtonEvent menuEvent)
    {
        if (menuEvent.button == m_continueButton)
        {
            Continue();
        }
        else if (menuEvent.button == m_newGameButton)
        {
            NewGame();
        }
        else if (menuEvent.button == m_loadButton)
        {
            OpenSubMenu(m_loadMenu);
            m_loadMenu.GetComponent<GUITemplate>().OnUpdateGUI(FoMViews.GetSaveData(false));
            m_loadMenu.UpdateMenu();
        }
        else if (menuEvent.button == m_settingsButton)
        {
            OpenSubMenu(m_settingsMenu);
        }
        else if (menuEvent.button == m_comicButton)
        {
            OpenSubMenu(m_comicMenu);
        }
        else if (menuEvent.button == m_quitButton)
        {
            if (GameManager.CanQuit())
            {
                GameManager.Quit();
            }
        }
    }

    /// <summary>
    /// Continue and Load need saves in the profile; Comic the comic book enabled; Quit needs the
    /// platform to allow quitting.
    /// </summary>
    private void UpdateMainMenuButtons()
    {
        bool profileLoaded = GameManager.SaveGame.IsProfileLoaded;

        m_continueButton.gameObject.SetActive(profileLoaded && GameManager.SaveGame.CanContinue());
        m_loadButton.gameObject.SetActive(profileLoaded && GameManager.SaveGame.HasSaves());
        m_comicButton.gameObject.SetActive(GameManager.GUIManager.ComicEnabled);
        m_quitButton.gameObject.SetActive(GameManager.CanQuit());
    }

    private void NewGame()
    {
        m_state = State.Starting;
        GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Start_Game);

        Close();

        GameManager.Instance.NewGame(false);
    }

    private void Continue()
    {
        m_state = State.Starting;
        m_mainMenu.OnFocusEnd();

        if (GameManager.SaveGame.LoadLatestSave(LoadCompleted))
        {
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Start_Game);
        }
        else
        {
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Error);
            ReturnToMainMenu();
        }
    }

    /// <summary>
    /// A corrupted slot is refused by the save controller and the page stays open.
    /// </summary>
    private void LoadSave(int slot)
    {
        if (GameManager.SaveGame.LoadSave(slot, LoadCompleted))
        {
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Start_Game);

            m_state = State.Starting;
            CloseSubMenu();
        }
        else
        {
            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Error);
        }
    }

    /// <summary>
    /// On success the game goes on from the save (GameManager.LoadComplete) and the title is
    /// closed. A failed load leaves the game at the title: the loading canvas is closed and the main
    /// menu takes input again.
    /// </summary>
    private void LoadCompleted(bool success)
    {
        if (success)
        {
            Close();
        }
        else
        {
            GameManager.GUIManager.CloseLoadingCanvas(0.25f);
            ReturnToMainMenu();
        }
    }

    private void ReturnToMainMenu()
    {
        m_state = State.MainMenu;

        UpdateMainMenuButtons();
        m_mainMenu.UpdateMenu();
        m_mainMenu.OnFocus();
    }

    /// <summary>
    /// The page takes the input from the main menu, which stays on screen unfocused.
    /// </summary>
    private void OpenSubMenu(GUIMenuController subMenu)
    {
        GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Confirm);

        m_mainMenu.OnFocusEnd();

        m_state = State.SubMenu;
        m_currentSubMenu = subMenu;
        subMenu.gameObject.SetActive(true);
        subMenu.Init();
    }

    private void CloseSubMenu()
    {
        if (m_currentSubMenu != null)
        {
            m_currentSubMenu.OnFocusEnd();
            m_currentSubMenu.Close();
            m_currentSubMenu.gameObject.SetActive(false);
            m_currentSubMenu = null;
        }
    }

    private void CloseMainMenu()
    {
        if (m_mainMenuOpen)
        {
            m_mainMenuOpen = false;
            m_mainMenu.OnFocusEnd();
            m_mainMenu.Close();
            m_mainMenu.gameObject.SetActive(false);
        }
    }
}
