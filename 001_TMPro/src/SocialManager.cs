/*
 * Acts as the game-manager front for social services, forwarding user, sign-in, pause and load
 * calls to one BaseSocialSystem component. Build creates that component as SocialSystem_Steam when
 * none is set, so Build must run before PreInit or any forwarding call. Level loading is
 * reference-counted through m_loadingRequests: only the first Loading and the matching final
 * LoadingComplete reach the social system. The option queries read flags straight from
 * GameManager's platform settings rather than going through the social system.
 */
using UnityEngine;

public class SocialManager : BaseGameManager
{
    public BaseSocialSystem System
    {
        get
        {
            return m_socialSystem;
        }
    }

    /// <summary>
    /// Remains null until Build adds the component.
    /// </summary>
    BaseSocialSystem m_socialSystem = null;

    [SerializeField]
    bool m_debug = false;

    public override void Build()
    {
        base.Build();

        if(m_socialSystem == null)
        {
            m_socialSystem = this.gameObject.AddComponent<SocialSystem_Steam>();
        }
    }

    /// <summary>
    /// Calls Init on the component created in Build, then sets m_pauseLevel to
    /// PauseManager.PauseLevel.Time.
    /// </summary>
    public override void PreInit()
    {
        base.PreInit();

        m_socialSystem.Init();

        m_pauseLevel = PauseManager.PauseLevel.Time;
    }

    public override void LateInit()
    {
        base.LateInit();
    }

    protected override void Pause()
    {
        base.Pause();

        m_socialSystem.Pause();
    }

    protected override void UnPause()
    {
        base.UnPause();

        m_socialSystem.UnPause();
    }

    public void InitTitleMenu(bool loggedOut, bool loadProfile)
    {
        m_socialSystem.InitTitleMenu(loggedOut, loadProfile);
    }

    public int UserID
    {
        get
        {
            return m_socialSystem.UserID;
        }
    }

    public string UserUID
    {
        get
        {
            return m_socialSystem.UserUID;
        }
    }

    public virtual string UserName
    {
        get
        {
            return m_socialSystem.UserName;
        }
    }

    public virtual string ProfileName
    {
        get
        {
            return m_socialSystem.ProfileName;
        }
    }
    
    /// <summary>
    /// Zeroes the load count without calling LoadingComplete, so m_onLoaded is not raised for
    /// requests that were still pending.
    /// </summary>
    public void Reset(bool loggedOut)
    {
        m_loadingRequests = 0;
        m_socialSystem.Reset(loggedOut);
    }

    public void SetUser(int userID)
    {
        m_socialSystem.SetUser(userID);
    }

    public void RequestSignIn(bool grabFromController = false)
    {
        m_socialSystem.RequestSignIn(grabFromController);
    }

    public bool IsActiveUser(int userID)
    {
        return m_socialSystem.IsActiveUser(userID);
    }

    /// <summary>
    /// Replaces the current state, whichever it is, with a gameplay state built from two nulls.
    /// </summary>
    public void BeginGame()
    {
        this.System.EnterNewState(new SocialState_Gameplay(null,null));
    }

    public bool IsUserSignedIn()
    {
        return m_socialSystem.IsActiveUserSignedIn();
    }

    public bool ShouldShowUser()
    {
        return m_socialSystem.ShouldShowUser();
    }

    /// <summary>
    /// This and the other settings queries read GameManager directly and bypass the social system's
    /// overrides.
    /// </summary>
    public bool CanChangeUser()
    {
        return GameManager.Instance.PlatformSettings.m_canChangeUser;
    }

    public bool ShouldShowVersion()
    {
        return GameManager.Instance.PlatformSettings.m_displayVersion;
    }

    /// <summary>
    /// The social system's level event fires first, and then one load request is added; LevelLoaded
    /// removes it.
    /// </summary>
    public override void LevelLoading()
    {
        base.LevelLoading();

        m_socialSystem.LevelLoading();

        Loading();
    }

    public override void LevelLoaded()
    {
        base.LevelLoaded();

        m_socialSystem.LevelLoaded();

        LoadingComplete();
    }

    int m_loadingRequests = 0;

    public bool IsLoading
    {
        get { return m_loadingRequests > 0; }
    }

    /// <summary>
    /// Two calls leave the count at 2 but raise Loading only once, on the first call.
    /// </summary>
    public void Loading()
    {
        m_loadingRequests++;

        if(m_loadingRequests == 1)
        {
            m_socialSystem.Loading();
        }
    }

    /// <summary>
    /// A completion at zero is ignored. From 2, the first call leaves 1 and raises nothing, and the
    /// second reaches 0 and raises LoadingComplete.
    /// </summary>
    public void LoadingComplete()
    {
        if (m_loadingRequests > 0)
        {
            m_loadingRequests--;

            if (m_loadingRequests == 0)
            {
                m_socialSystem.LoadingComplete();
            }
        }
    }

    public void OpenHelp()
    {
        m_socialSystem.OpenHelpManual();
    }

    public void ActivateFullGameLink()
    {
        this.System.ActivateLinkToFullGame();
    }

    public bool HasHelp()
    {
        return GameManager.Instance.PlatformSettings.m_helpOptionEnabled;
    }

    public bool HasControlsOptions()
    {
        return GameManager.Instance.PlatformSettings.m_controlsOptionEnabled;
    }

    public bool HasGraphicsOptions()
    {
        return GameManager.Instance.PlatformSettings.m_graphicOptionEnabled;
    }

    public bool HasLanguageOptions()
    {
        return GameManager.Instance.PlatformSettings.m_languageOptionEnabled;
    }

    public bool ShouldForceAspectRatio()
    {
        return GameManager.Instance.PlatformSettings.m_forceAspectRatio;
    }

    public void Quit()
    {
        this.System.Quit();
    }

    public bool IsConsolePlatform()
    {
        return GameManager.Instance.PlatformSettings.m_usesConsoleControlMap;
    }
}
