/*
 * Runs the main menu for a signed-in user. Failing the pairing or sign-in check resets the game,
 * the Menu button runs a user switch with a profile load, and a disconnect of the active
 * controller shows the disconnected prompt. Whether the switch succeeds or is canceled, it reports
 * to the menu and re-enters this state, which repeats the checks.
 */
using UnityEngine;

public class SocialState_MainMenu : SocialSystemState
{
    private TitleMenu m_menu;

    /// <summary>
    /// Opens a new start menu; the other constructor reuses a menu that is already open, as the
    /// title screen does.
    /// </summary>
    public SocialState_MainMenu() : this(GameManager.GUIManager.OpenStartMenu()) { }

    public SocialState_MainMenu(TitleMenu menu)
    {
        m_menu = menu;
        m_menu.InitMainMenuDelayed();
        m_menu.UpdateUserName(GameManager.SocialManager.UserName);
    }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        if (!GameManager.InputManager.GamePad.IsPairedToActiveUser())
        {
            ActiveUserSignedOut();
        }
        else if (!GameManager.SocialManager.IsUserSignedIn())
        {
            ActiveUserSignedOut();
        }
        else
        {
            RegisterToUserSignedOutEvent(UserSignedOut);
            RegisterToControllerDisconnectEvent(ControllerDisconnected);
            if (GameManager.SocialManager.CanChangeUser())
            {
                // Pushed only when the social manager allows changing user, so otherwise the Menu
                // button does nothing here.
                GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);
            }
        }
    }

    private void HandleInput()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Menu, InputManager.ButtonState.Down) && m_menu != null && m_menu.CanChangeUser())
        {
            // NewSubState exits this state first, which pops this handler, so no second switch can
            // start while one runs.
            NewSubState(new SocialState_EstablishUser_LoadProfile(ProfileLoaded, UserEstablishCancelled, true));
            m_menu.OnSignIn();
        }
    }

    private void UserEstablishCancelled()
    {
        m_menu.OnSignInComplete();
        EnterState();
    }

    private void ProfileLoaded()
    {
        m_menu.UpdateUserName(GameManager.SocialManager.UserName);
        m_menu.OnSignInComplete();
        EnterState();
    }

    private void ActiveUserSignedOut()
    {
        // Exiting first removes the handlers before the reset.
        ExitState();
        
        GameManager.Instance.ResetGame(true);
    }

    private void ControllerDisconnected(int controllerID)
    {
        if (GameManager.InputManager.GamePad.IsActiveController(controllerID))
        {
            ControllerDisconnected();
        }
    }

    private void ControllerDisconnected()
    {
        NewSubState(new SocialState_ControllerDisconnected(EnterState, null));
    }

    private void UserSignedOut(int userID)
    {
        if (GameManager.SocialManager.IsActiveUser(userID))
        {
            ActiveUserSignedOut();
        }
    }

    protected override void OnStateExit()
    {
        base.OnStateExit();

        GameManager.InputManager.PopHandler(HandleInput);
        UnRegisterToUserSignedOutEvent(UserSignedOut);
        UnRegisterToControllerDisconnectEvent(ControllerDisconnected);
    }
}
