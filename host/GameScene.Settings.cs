using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The settings family: the desktop platform's settings, Rewired's control mapper,
// the party menu's settings page with the controls, graphics and language pages it opens, and the
// title's settings page, comic book page and start slides.
public static partial class GameScene
{
    // What a desktop build's platform settings hold: quitting, the controls, audio, graphics and
    // language options, and the DLCs (the Steam system's).
    static void DesktopPlatform(FoMPlatformSettings.PlatformSettings platform)
    {
        platform.m_dlcsEnabled = true;
        platform.m_quitOptionEnabled = true;
        platform.m_controlsOptionEnabled = true;
        platform.m_audioOptionEnabled = true;
        platform.m_graphicOptionEnabled = true;
        platform.m_languageOptionEnabled = true;
    }

    // The GUI manager's control mapper, and the party menu's settings pages, saved inactive (their
    // scripts wake when a page is first shown): the settings page's buttons to the controls,
    // graphics and language pages before its help and quit buttons; the controls page; the
    // graphics page's options (vsync, anti-aliasing, full screen, the resolution slider) and its
    // apply button; the language page with the list of the languages.
    static void WireSettings(GUIManager gui)
    {
        gui.m_mapper = Child<Rewired.UI.ControlMapper.ControlMapper>(gui, "ControlMapper");
        PartyMenu menu = gui.GetPartyMenu();
        UnityAction<int> setMode = menu.SetMode;
        GUIMenuController settings = InactivePage(menu, MenuMode.Settings);
        var options = settings.gameObject.AddComponent<SettingsMenu>();
        options.m_controls = ModeButton(settings, 0, MenuMode.Controls, setMode);
        options.m_graphics = ModeButton(settings, 1, MenuMode.Graphics, setMode);
        options.m_language = ModeButton(settings, 2, MenuMode.Language, setMode);

        GUIMenuController controls = InactivePage(menu, MenuMode.Controls);
        menu.m_controlsMenu = controls.gameObject.AddComponent<ControlsMenu>();
        Set(menu.m_controlsMenu, "m_platformControls", Child<RectTransform>(controls, "PlatformControls").gameObject);
        Set(menu.m_controlsMenu, "m_tabHeader", Child<GUITemplate>(controls, "TabHeader"));

        GUIMenuController graphics = InactivePage(menu, MenuMode.Graphics);
        GraphicsOptions(graphics, graphics);

        GUIMenuController language = InactivePage(menu, MenuMode.Language);
        menu.m_languageMenu = LanguageOptions(language, language);
    }

    // The title's settings page, saved inactive: the option panels the platform may hide: the
    // controls (empty: the mapper is the party menu's), the language panel with the list of the
    // languages, the page's first buttons (button i chooses language i), and the graphics options.
    static void TitleSettings(TitleMenu title, GUIMenuController page)
    {
        page.gameObject.SetActive(false);
        var options = page.gameObject.AddComponent<SettingsMenu>();
        options.m_controls = Child<RectTransform>(page, "Controls");
        options.m_language = Child<RectTransform>(page, "Language");
        options.m_language.gameObject.AddComponent<GUITemplate>();
        Set(title, "m_languageMenu", LanguageOptions(page, options.m_language));
        options.m_graphics = Child<RectTransform>(page, "Graphics");
        GraphicsOptions(page, options.m_graphics);
    }

    // The language options on the panel (a template): the current language's name, and the list of
    // the languages in the menu.
    static LanguageMenu LanguageOptions(GUIMenuController menu, Component panel)
    {
        var language = panel.gameObject.AddComponent<LanguageMenu>();
        Set(language, "m_template", panel.GetComponent<GUITemplate>());
        Set(language, "m_controller", menu);
        Child<TextMeshProUGUI>(panel, "Language");
        menu.buttons.Add(TemplateList(panel, "LanguageList").GetComponent<RectTransform>());
        return language;
    }

    // The graphics options on the panel, their buttons in the menu: vsync, anti-aliasing and full
    // screen (each flipping its toggle, beside the button), the resolution slider, and apply.
    static void GraphicsOptions(GUIMenuController menu, Component panel)
    {
        var graphics = Blank(panel.gameObject.AddComponent<GraphicsMenu>());
        graphics.m_vSyncToggle = Child<Toggle>(panel, "VSyncToggle");
        graphics.m_antiAliasingToggle = Child<Toggle>(panel, "AntiAliasingToggle");
        graphics.m_fullScreen = Child<Toggle>(panel, "FullScreenToggle");
        menu.buttons.Add(MenuButton(panel, "VSync", graphics.VSyncClicked));
        menu.buttons.Add(MenuButton(panel, "AntiAliasing", graphics.AntiAliasingClicked));
        menu.buttons.Add(MenuButton(panel, "FullScreen", graphics.FullScreenClicked));
        menu.buttons.Add(graphics.m_resolutionObject = Child<RectTransform>(panel, "Resolution"));
        graphics.m_resolutionSlider = Child<Slider>(graphics.m_resolutionObject, "Slider");
        graphics.m_resolutionSlider.wholeNumbers = true;
        graphics.m_resolutionText = Child<TextMeshProUGUI>(graphics.m_resolutionObject, "Text");
        menu.buttons.Add(MenuButton(panel, "Apply", graphics.ApplyChanges));
    }

    // A party menu page's menu, its object saved inactive.
    static GUIMenuController InactivePage(PartyMenu menu, MenuMode mode)
    {
        GUIMenuController page = menu.modeTemplates[(int)mode].GetComponent<GUIMenuController>();
        page.gameObject.SetActive(false);
        return page;
    }

    // A settings page button at index that opens the page of the mode given.
    static RectTransform ModeButton(GUIMenuController settings, int index, MenuMode mode, UnityAction<int> setMode)
    {
        RectTransform button = Child<RectTransform>(settings, mode.ToString());
        button.gameObject.AddComponent<Button>().onClick.AddIntPersistentListener(setMode, (int)mode);
        settings.buttons.Insert(index, button);
        return button;
    }

    // The title's comic book page, saved inactive: its ComicBookMenu with four pages from page 1,
    // windowed and full screen, a left and a right page each.
    static void ComicPage(TitleMenu title)
    {
        var page = Child<GUIMenuController>(title, "ComicMenu");
        page.gameObject.SetActive(false);
        page.handleInput = true;
        var comic = page.gameObject.AddComponent<ComicBookMenu>();
        Set(comic, "m_pages", 4);
        Set(comic, "m_startPage", 1);
        var windowed = Child<RectTransform>(page, "WindowedComic");
        var fullscreen = Child<RectTransform>(page, "FullscreenComic");
        Set(comic, "m_windowedComic", windowed);
        Set(comic, "m_fullscreenComic", fullscreen);
        Set(comic, "m_leftPage", Child<RawImage>(windowed, "LeftPage"));
        Set(comic, "m_rightPage", Child<RawImage>(windowed, "RightPage"));
        Set(comic, "m_leftPageFull", Child<RawImage>(fullscreen, "LeftPage"));
        Set(comic, "m_rightPageFull", Child<RawImage>(fullscreen, "RightPage"));
        Set(title, "m_comicMenu", page);
    }

    // What the title shows before its main menu: the start slides (one slide), and the press-start
    // prompt with its localized text.
    static void StartScreen(TitleMenu title)
    {
        var slides = Child<StartMenuSlides>(title, "StartSlides");
        slides.sprites = new[] { Child<RectTransform>(slides, "Slide").gameObject };
        Set(title, "m_startSlides", slides);
        var prompt = Child<TextLocalizer>(title, "PressStart");
        prompt.gameObject.AddComponent<TextMeshProUGUI>();
        prompt.type = LocalizationManager.UtilityType.GUI;
        prompt.id = 1;
        prompt.info = UtilityLocalizationData.BaseLocalization.Info.Text;
    }
}
