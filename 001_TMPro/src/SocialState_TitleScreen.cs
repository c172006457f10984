/*
 * Shows press start, establishes a controller, then signs a user in from that controller and loads
 * their profile when loadProfile is set. On success the whole state is replaced by the main menu,
 * which keeps the same title menu. A failed sign-in shows the login-required message, and its
 * completion re-enters this state and starts over.
 */
using UnityEngine;

public class SocialState_TitleScreen : SocialSystemState
{
    private TitleMenu m_titleMenu;
    private bool m_loadProfile;
    
    public SocialState_TitleScreen(bool loadProfile)
    {
        m_loadProfile = loadProfile;
        m_titleMenu = GameManager.GUIManager.OpenStartMenu();
        m_titleMenu.InitPressStart();
    }

    protected override void OnStateEnter()
    {
        base.OnStateEnter();

        NewSubState(new SocialState_EstablishController(ControllerEstablished, null));
    }

    private void ControllerEstablished()
    {
         GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Confirm);

         if (m_loadProfile)
         {
             m_titleMenu.OnSignIn();
         }

        // This runs even when loadProfile is false, and in that case it completes right after
        // sign-in.
        NewSubState(new SocialState_EstablishUser_LoadProfile(ProfileLoaded, SignInCanceled, m_loadProfile, true));
    }

    private void ProfileLoaded()
    {
        GameManager.SocialManager.System.EnterNewState(new SocialState_MainMenu(m_titleMenu));
    }

    private void SignInCanceled()
    {
        m_titleMenu.InitPressStart();

        NewSubState(new SocialState_SignInRequiredMessage(EnterState, null));
    }

    private void ProfileCanceled()
    {
        m_titleMenu.InitPressStart();
        EnterState();
    }
}
