/*
 * Wraps platform social and session services behind one component: user identity, sign-in, pause,
 * focus and loading notifications, and the title/menu state machine. Platform-specific subclasses
 * override the virtual members, while the base class supplies defaults that treat the user as
 * already signed in. The protected On* methods and the public Pause, LevelLoading and Loading
 * methods raise the matching events, skipping any that have no subscribers. EnterNewState keeps
 * one SocialSystemState active at a time and destroys the previous one before the next is entered.
 */
using UnityEngine;

public class BaseSocialSystem : MonoBehaviour
{
    public delegate void SupendEvent();
    public delegate void ResumeEvent();
    public delegate void FocusedEvent();
    public delegate void LostFocus();
    public delegate void UserSignedInEvent(int userID);
    public delegate void UserSignInRequestCompleteEvent(int userID);
    public delegate void UserSignedInFailedEvent(int resultType);
    public delegate void UserSignedOutEvent(int userID);
    public delegate void SystemPauseEvent();
    public delegate void SystemUnPauseEvent();
    public delegate void LevelLoadingEvent();
    public delegate void LoadingEvent();
    public delegate void LevelLoadedEvent();
    /// <summary>
    /// All events start with no subscribers, so every raiser null-checks before invoking.
    /// </summary>
    public event SupendEvent m_onSuspend = null;
    public event ResumeEvent m_onResume = null;
    public event FocusedEvent m_onFocused = null;
    public event LostFocus m_onLostFocus = null;
    public event UserSignedInEvent m_onUserSignedIn = null;
    public event UserSignInRequestCompleteEvent m_onUserSignInRequestComplete = null;
    public event UserSignedInFailedEvent m_onUserSignInFailed = null;
    public event UserSignedOutEvent m_onUserSignedOut = null;
    public event SystemPauseEvent m_onSystemPause = null;
    public event SystemUnPauseEvent m_onSystemUnPause = null;
    public event LevelLoadingEvent m_onLevelLoading = null;
    public event LoadingEvent m_onLoading = null;
    /// <summary>
    /// Declared with LoadingEvent, the same delegate type as m_onLoading, and raised by
    /// LoadingComplete.
    /// </summary>
    public event LoadingEvent m_onLoaded = null;
    public event LevelLoadedEvent m_onLevelLoaded = null;
    /// <summary>
    /// Written only by OnUserSignIn and OnUserSignInRequestComplete; SetUser does not touch it.
    /// </summary>
    protected int m_recentSignedInUserID = 0;
    public int RecentSignedInUserID
    {
        get
        {
            return m_recentSignedInUserID;
        }
    }
    /// <summary>
    /// Written by SetUser and read through UserID, which IsActiveUser compares against.
    /// </summary>
    protected int m_userID = 0;
    public virtual int UserID
    {
        get
        {
            return m_userID;
        }
    }
    /// <summary>
    /// The base returns the fixed string "1" regardless of m_userID.
    /// </summary>
    public virtual string UserUID
    {
        get
        {
            return "1";
        }
    }
    /// <summary>
    /// Never assigned in this class, so IsUserInitialized stays false until a subclass sets a
    /// non-empty name.
    /// </summary>
    protected string m_userName;
    public virtual string UserName
    {
        get
        {
            return m_userName;
        }
    }

    /// <summary>
    /// Returns the same field as UserName unless overridden.
    /// </summary>
    public virtual string ProfileName
    {
        get
        {
            return m_userName;
        }
    }
    SocialSystemState m_currentState = null;

    public virtual void Init()
    {

    }

    public virtual bool IsUserInitialized()
    {
        return !string.IsNullOrEmpty(m_userName);
    }

    public virtual void SetUser(int userID)
    {
        m_userID = userID;
    }

    public virtual bool IsActiveUser(int userID)
    {
        return this.UserID == userID;
    }

    public virtual bool IsActiveUserSignedIn()
    {
        return true;
    }

    public virtual void OpenHelpManual()
    {

    }

    public virtual void Reset(bool loggedOut)
    {

    }

    /// <summary>
    /// The state must not be null: the old state is destroyed and the field replaced before
    /// EnterState is called on the new one.
    /// </summary>
    public void EnterNewState(SocialSystemState state)
    {
        if (m_currentState != null)
        {
            m_currentState.Destroy();
        }

        m_currentState = state;
        m_currentState.EnterState();
    }

    /// <summary>
    /// When loggedOut is false the main menu is entered and loadProfile is ignored.
    /// </summary>
    public void InitTitleMenu(bool loggedOut, bool loadProfile)
    {
        if (loggedOut)
        {
            this.EnterNewState(new SocialState_TitleScreen(loadProfile));
        }
        else
        {
            this.EnterNewState(new SocialState_MainMenu());
        }
    }

    protected virtual void OnResume()
    {
        if (this.m_onResume != null)
        {
            this.m_onResume();
        }
    }

    protected virtual void OnSuspend()
    {
        if (this.m_onSuspend != null)
        {
            this.m_onSuspend();
        }
    }

    protected virtual void OnFocused()
    {
        if (this.m_onFocused != null)
        {
            this.m_onFocused();
        }
    }
    protected virtual void OnLostFocus()
    {
        if (this.m_onLostFocus != null)
        {
            this.m_onLostFocus();
        }
    }
    /// <summary>
    /// Stores the id before raising the event, so handlers reading RecentSignedInUserID already see
    /// it.
    /// </summary>
    protected virtual void OnUserSignIn(int id)
    {
        m_recentSignedInUserID = id;

        if (this.m_onUserSignedIn != null)
        {
            this.m_onUserSignedIn(id);
        }
    }
    protected virtual void OnUserSignInRequestComplete(int id)
    {
        m_recentSignedInUserID = id;

        if(this.m_onUserSignInRequestComplete != null)
        {
            this.m_onUserSignInRequestComplete( id );
        }
    }
    protected virtual void OnUserSignInFailed(int resultType)
    {
        if (this.m_onUserSignInFailed != null)
        {
            this.m_onUserSignInFailed(resultType);
        }
    }

    protected virtual void OnUserSignOut(int id)
    {
        if (this.m_onUserSignedOut != null)
        {
            this.m_onUserSignedOut(id);
        }
    }

    /// <summary>
    /// SocialManager.Pause calls this after its own base pause, relaying the system pause to
    /// subscribers.
    /// </summary>
    public void Pause()
    {
        if (this.m_onSystemPause != null)
        {
            this.m_onSystemPause();
        }
    }

    public void UnPause()
    {
        if (this.m_onSystemUnPause != null)
        {
            this.m_onSystemUnPause();
        }
    }

    /// <summary>
    /// The base completes the request synchronously with id 1: RecentSignedInUserID becomes 1 and
    /// m_onUserSignInRequestComplete handlers run inside this call.
    /// </summary>
    public virtual void RequestSignIn(bool grabFromController = false)
    {
        //By default can't sign in, we're signed in.
        OnUserSignInRequestComplete(1);
    }

    public void LevelLoading()
    {
        if (this.m_onLevelLoading != null)
        {
            this.m_onLevelLoading();
        }
    }

    public void LevelLoaded()
    {
        if (this.m_onLevelLoaded != null)
        {
            this.m_onLevelLoaded();
        }
    }

    /// <summary>
    /// SocialManager calls this only when its loading count rises from 0 to 1.
    /// </summary>
    public void Loading()
    {
        if (this.m_onLoading != null)
        {
            this.m_onLoading();
        }
    }

    /// <summary>
    /// SocialManager calls this only when its loading count falls back to 0.
    /// </summary>
    public void LoadingComplete()
    {
        if (this.m_onLoaded != null)
        {
            this.m_onLoaded();
        }
    }

    public virtual void Quit()
    {

    }

    /// <summary>
    /// Maps Unity's reported system language through LocalizationManager.
    /// </summary>
    public virtual FoMLanguage GetSystemLanguage()
    {
        return LocalizationManager.ConvertUnityLanguage(Application.systemLanguage);
    }

    public virtual void HideSplashScreen()
    {
        
    }        

    /// <summary>
    /// Reads m_displayUser from the platform settings that GameManager holds.
    /// </summary>
    public virtual bool ShouldShowUser()
    {
        return GameManager.Instance.PlatformSettings.m_displayUser;
    }

    public virtual void ActivateLinkToFullGame()
    {
        
    }
}
