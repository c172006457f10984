/*
 * Stores one PlatformSettings block per Platforms value in a serialized enum-keyed dictionary, as
 * a ScriptableObject asset. Settings picks the block for the running platform by calling
 * GetPlatform on every read. GetPlatform maps Unity's RuntimePlatform to a Platforms value:
 * console players map to their own entries, desktop players map to Steam, and the editor and
 * unlisted runtimes fall back to Common. PlatformSettings holds the option, input, save, DLC and
 * debug flags that other managers read.
 */
using UnityEngine;
using TMPro;

public class FoMPlatformSettings : ScriptableObject
{
    /// <summary>
    /// Recomputed on each access, so no platform choice is cached.
    /// </summary>
    public FoMPlatformSettings.PlatformSettings Settings
    {
        get
        {
            return GetPlatformSettings(GetPlatform());
        }
    }

    /// <summary>
    /// The concrete subclass type lets the generic EnumDictionary be held in a serialized field.
    /// </summary>
    public PlatformSettingsDictionary m_platforms = new PlatformSettingsDictionary();

    public FoMPlatformSettings.PlatformSettings GetPlatformSettings(Platforms platform)
    {
        return m_platforms[platform];
    }

    /// <summary>
    /// In the editor, Common is returned whatever Application.platform reports, for example while
    /// the build target is PS4.
    /// </summary>
    public static Platforms GetPlatform()
    {
        if (!Application.isEditor)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.PS4:
                    {
                        return Platforms.PS4;
                    }
                case RuntimePlatform.WiiU:
                    {
                        return Platforms.WiiU;
                    }
                case RuntimePlatform.XboxOne:
                    {
                        return Platforms.XboxOne;
                    }
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                    {
                        return GetStandalone(Application.platform);
                    }
                default:
                    {
                        return Platforms.Common;
                    }
            }
        }

        return Platforms.Common;
    }

    /// <summary>
    /// The argument is ignored, so Linux, Windows and OSX players all resolve to Steam.
    /// </summary>
    static Platforms GetStandalone(RuntimePlatform platform)
    {
        return Platforms.Steam;
    }

    [System.Serializable]
    public class PlatformSettingsDictionary : EnumDictionary<Platforms, PlatformSettings> { }

    [System.Serializable]
    public class PlatformSettings
    {
        public bool m_includeStartMessage = false;
        public LocalizationSelection m_startMessage = new LocalizationSelection();

        public LocalizationSelection m_signInMessage = new LocalizationSelection();

        public bool m_graphicOptionEnabled;

        public bool m_enableDOF = true;

        public bool m_audioOptionEnabled;

        public bool m_controlsOptionEnabled;
        public bool m_usesConsoleControlMap = false;

        public bool m_quitOptionEnabled;
        public bool m_helpOptionEnabled;

        public bool m_languageOptionEnabled;
        public bool m_autoDetectPlatformLanguage;
        public bool m_languageBundlesIncluded = false;

        public bool m_requireUserLogin;
        public bool m_canChangeUser;
        public bool m_displayUser;
        public bool m_displayVersion;

        public bool m_forceAspectRatio = false;
        public bool m_canChangeInputPlatform;

        public bool m_unloadAssetsAtSceneLoad;

        public bool m_mouseEnabled;
        public string m_defaultJoystickGUID;

        public InputManager.InputSystem m_defaultInputPlatform = InputManager.InputSystem.Gamepad;
        public InputManager.DefaultPlatformInput m_defaultInput = new InputManager.DefaultPlatformInput();

        public bool m_dlcsEnabled;

        /// <summary>
        /// m_dlcCheckTimePeriod gives the interval for this periodic check.
        /// </summary>
        public bool m_periodicallyCheckDLCInstallation = false;
        public float m_dlcCheckTimePeriod;

        public TMP_SpriteAsset m_forceIconAtlas = null;

        public Texture2D m_splashScreen = null;
        public bool m_demoShowPlatformIcons;

        public bool m_doSaveDebugBattleLogFile = false;

        /// <summary>
        /// Chooses whether the save icon is hidden, shown for a default time, or shown while a save
        /// runs.
        /// </summary>
        public enum IconSaveType
        {
            DoNotDisplay,
            DisplayForDefaultTime,
            DisplayWhileSaving
        }

        public IconSaveType m_iconSaveType = IconSaveType.DisplayForDefaultTime;

        public bool m_skippablePlashScreens;

        public bool m_validateSaving = false;
        public int m_saveSlots;

        /// <summary>
        /// The KeyCode fields below are the bindings for navigating the debug menu.
        /// </summary>
        public bool m_canUseDebugConsole = false;
        public KeyCode m_activateDebugMenu;
        public KeyCode m_debugUp;
        public KeyCode m_debugDown;
        public KeyCode m_debugSelect;
        public KeyCode m_debugNextMenu;

        public KeyCode m_debugScrollHorizontalPositive;
        public KeyCode m_debugScrollHorizontalNegative;
    }

    /// <summary>
    /// The numbers are explicit and non-contiguous, and Unity stores enum fields as integers, so
    /// renumbering would change which entry existing data refers to.
    /// </summary>
    public enum Platforms
    {
        None = -1,
        Common = 0,
        XboxOne = 4,
        PS4 = 5,
        WiiU = 6,
        Steam = 7,
        GOG = 8,
        GameCenter = 9,
        Switch = 10,
    }
}
